/*
 * Runs an in-world journal that a player walks up to and pages through. The trigger callbacks mark
 * which of the two player slots stand in range. Update waits for one of them to press Interact,
 * then PlayerEnter hands over the camera and the player, and EnterSelect shows the stats canvas.
 * While a player is interacting, axis events flip pages with wrap-around over the unlocked count,
 * and ButtonInput polls player 0's buttons every frame and routes them to virtual hooks, or to
 * their _Special variants while specialInput is set. By default BButton undoes the setup with
 * PlayerLeave followed by LeaveSelect.
 */
using System.Collections;
using System.Collections.Generic;
using PlayerItems;
using UnityEngine;
using UnityEngine.UI;

namespace Selector
{
	public class JournalPageSelect : MonoBehaviour 
	{
		public Collider triggerCollider;
		public GameObject JournalModel;
		public CanvasGroup StatsCanvas;
		public Image bookPage;
		/// <summary>
		/// Indexed by curSelection, so it must hold at least pagesUnlocked entries, and at least
		/// one for the assignment in Awake.
		/// </summary>
		public Sprite[] pageSprites;

		/// <summary>
		/// Seconds that IgnoreStickInput blocks a repeat while the stick is held, so 0.3 gives
		/// roughly three page turns a second.
		/// </summary>
		public float scrollSpeed = 0.3f;
		protected bool allowStickInput = true;

		public Transform camPos;
		public Transform playerPos;

		/// <summary>
		/// Set by PlayerEnter and cleared by PlayerLeave, so a non-null value is the in-use flag
		/// that Update and both axis handlers test.
		/// </summary>
		protected PlayerController playerInteracting;

		/// <summary>
		/// Indexed by PlayerController.playerNum, so only players 0 and 1 fit, and Update's loop
		/// also stops at this length.
		/// </summary>
		protected bool[] touchingPlayers = new bool[2];

		protected int pagesUnlocked;
		protected int curSelection;

		/// <summary>
		/// When true, button presses go to the _Special hooks and axis input stops changing pages;
		/// nothing in this class sets it, so derived classes control it.
		/// </summary>
		protected bool specialInput;

		void Awake ()
		{
			// The count is read only here, so this component does not see pages unlocked later in
			// the same scene.
			pagesUnlocked = PlayerData.PlayerDataManager.instance.Data.JournalPages;

			// With no pages, hiding the model and disabling the trigger means no player can ever
			// be marked as touching, so the selector cannot be entered.
			if (pagesUnlocked == 0)
			{
				triggerCollider.enabled = false;
				JournalModel.gameObject.SetActive(false);
			}

			curSelection = 0;
			bookPage.sprite = pageSprites[curSelection];

			// Both handlers return at once unless a player is interacting, so the subscription can
			// stay in place for the component's whole life.
			LannoDor.Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
			LannoDor.Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);

			StatsCanvas.gameObject.SetActive(false);
		}

		public virtual void Update ()
		{
			for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
			{
				// A player slot is skipped while dialogue is up, while another UI mode owns input,
				// or when that player is out of range and nobody is interacting yet; ObjectSelect
				// is not in this list, so the state set by PlayerEnter does not block input.
				if (UI.UI_Manager.instance.DialogueUp || ((!(touchingPlayers[i]) && !playerInteracting) || (UI.UI_Manager.instance._StationTutorialManager.isActivated || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Rune || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.WeaponSwap || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Paused || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Options || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.GuideBook)))
				{}
				else if (playerInteracting)
				{
					// Button presses are ignored while the camera is still moving into or out of
					// shop mode.
					if (!(CameraController.Get.movingCamera))
						ButtonInput();
				}
				else
				{
					// The first in-range player whose Interact press is seen becomes the
					// interacting player, and later slots then take the interacting branch in the
					// same frame.
					if (!(CameraController.Get.movingCamera) && LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i))
					{
						PlayerEnter(i);
						EnterSelect();
					}
				}
			}
		}

		public void HorizontalInput (Rewired.InputActionEventData action)
		{
			if (!playerInteracting)
				return;
			
			// The hook runs before the camera and specialInput checks, so derived classes receive
			// axis input even when page turning is blocked.
			HorizontalEvent (action.GetAxis () > 0);

			// playerInteracting is checked again because the hook may have ended the interaction.
			if (!playerInteracting || CameraController.Get.movingCamera || specialInput)
				return;

			if (action.GetAxis () > 0)
			{
				// Wraps at both ends: with 3 pages, right from index 2 goes to 0, and left from 0
				// goes to 2.
				if (curSelection < pagesUnlocked - 1)
					curSelection++;
				else
					curSelection = 0;

				ChangeShown();
			}
			else
			{
				if (curSelection > 0)
					curSelection--;
				else
					curSelection = pagesUnlocked - 1;

				ChangeShown();
			}
		}

		/// <summary>
		/// Vertical input only feeds the hook; this class ties no page change to it.
		/// </summary>
		public void VerticalInput (Rewired.InputActionEventData action)
		{
			if (!playerInteracting)
				return;

			VerticalEvent (action.GetAxis () > 0);

			if (!playerInteracting || CameraController.Get.movingCamera || specialInput)
				return;
		}

		void StickInput ()
		{
			Vector2 direction = GetRawMovementInput();

			// The x threshold of 0.5 is stricter than the 0.3 dead zone, so a light diagonal push
			// does not turn pages.
			if (allowStickInput && direction.x > 0.5f)
			{
				if (curSelection < pagesUnlocked - 1)
					curSelection++;
				else
					curSelection = 0;

				ChangeShown();

				// Each turn locks further stick turns until IgnoreStickInput releases them.
				StartCoroutine(IgnoreStickInput());
			}
			else if (allowStickInput && direction.x < -0.5f)
			{
				if (curSelection > 0)
					curSelection--;
				else
					curSelection = pagesUnlocked - 1;

				ChangeShown();

				StartCoroutine(IgnoreStickInput());
			}
		}

		void ButtonInput ()
		{
			// Only the first matching action in Submit, Cancel, Dash (or the F key), Recall order
			// is handled in a frame, and each is read from player 0 whichever player entered.
			if (LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Submit, 0))
			{
				if (!specialInput)
					AButton();
				else
					AButton_Special();

				// The action is cleared after it is handled so the same press is not handled again
				// on the next frame.
				ResetAInput();
			}
			else if (LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Cancel, 0))
			{
				if (!specialInput)
					BButton();
				else
					BButton_Special();

				ResetBInput();
			}
			else if (LannoDor.Game_InputManager.instance.CheckGameActionInput(LannoDor.InputData.GameActions.Dash, 0) || Input.GetKeyDown(KeyCode.F))
			{
				if (!specialInput)
					XButton();
				else
					XButton_Special();

				ResetXInput();
			}
			else if (LannoDor.Game_InputManager.instance.CheckGameActionInput(LannoDor.InputData.GameActions.Recall, 0))
			{
				if (!specialInput)
					YButton();
				else
					YButton_Special();

				ResetYInput();
			}
		}

		Vector2 GetRawMovementInput ()
		{
			Vector2 rawInput = new Vector2(LannoDor.Game_InputManager.instance.GetPlayer(0).GetAxis(7), LannoDor.Game_InputManager.instance.GetPlayer(0).GetAxis(6));
			Vector2 direction = rawInput;

			// The dead zone applies to the vector's length, not per axis: (0.2, 0.2) has length
			// about 0.28 and is zeroed.
			if (rawInput.magnitude < 0.3f)
				direction = Vector2.zero;

			return direction;
		}

		IEnumerator IgnoreStickInput ()
		{
			// The direction is fixed at the start, so the lock ends early as soon as the stick
			// returns to centre or crosses to the other side, which lets quick taps turn pages
			// faster than scrollSpeed.
			bool wentRight = (GetRawMovementInput().x > 0);

			allowStickInput = false;

			float timeSofar = 0f;

			while (timeSofar < scrollSpeed)
			{
				if (wentRight && GetRawMovementInput().x <= 0)
					break;

				if (!wentRight && GetRawMovementInput().x >= 0)
					break;
				
				timeSofar += Time.deltaTime;

				yield return null;
			}

			allowStickInput = true;
		}

		public void PlayerEnter (int playerNum)
		{
			// Hides the player HUD for the duration; PlayerLeave restores both of these.
			UI.UI_Manager.instance.PlayerUIHolder.alpha = 0;
			UI.UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);

			AudioHQ.instance.Play_SX_UI_Patch_Note();

			UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.ObjectSelect;
			UI.UI_Manager.instance.ShowPlayerButton(false, playerNum);

			playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);
			// playerInteracting is assigned before the walk starts, so the input handlers treat
			// the player as engaged straight away.
			PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(playerPos.position, string.Empty, 0f, playerPos.position + playerPos.transform.forward, false, default(Vector3), null, false);

			CameraController.Get.ShopMode(camPos, transform);

			// Clears any pending Submit so ButtonInput does not act on it when it starts polling
			// next frame.
			ResetAInput();

			for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
			{
				// Every player is flagged, not only the one who entered.
				PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = true;
			}
		}

		public void PlayerLeave ()
		{
			UI.UI_Manager.instance.PlayerUIHolder.alpha = 1;
			UI.UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);

			CameraController.Get.ExitShopMode(false);

			ResetBInput();
			PlayersManagementSystem.instance.EnableAllPlayersMovement();
			AudioHQ.instance.Play_SX_UI_Patch_Note();

			// Requires playerInteracting to be non-null; the prompt returns only if that player is
			// still inside the trigger.
			if (touchingPlayers[playerInteracting.playerNum])
				UI.UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);

			for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
			{
				PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = false;
			}

			UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.None;

			// Cleared last because the lines above still read playerInteracting.playerNum.
			playerInteracting = null;
		}

		/// <summary>
		/// Resets the A input.
		/// </summary>
		public void ResetAInput ()
		{
			// Input.ResetInputAxes clears Unity's own input state for the frame as well as the
			// input manager's Submit action.
			Input.ResetInputAxes();
			LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Submit, 0);
		}

		/// <summary>
		/// Resets the B input.
		/// </summary>
		public void ResetBInput ()
		{
			Input.ResetInputAxes();
			LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Cancel, 0);
		}

		/// <summary>
		/// Resets the X input.
		/// </summary>
		public void ResetXInput ()
		{
			Input.ResetInputAxes();
			LannoDor.Game_InputManager.instance.ResetGameActionInput(LannoDor.InputData.GameActions.Dash, 0);
		}

		/// <summary>
		/// Resets the Y input.
		/// </summary>
		public void ResetYInput ()
		{
			Input.ResetInputAxes();
			LannoDor.Game_InputManager.instance.ResetGameActionInput(LannoDor.InputData.GameActions.Recall, 0);
		}

		void OnTriggerEnter (Collider other)
		{
			if (other.tag == "Player")
			{
				// The playerNum of the entering player must be 0 or 1, or this index falls outside
				// touchingPlayers.
				touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
				UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
			}
		}
		
		void OnTriggerExit (Collider other)
		{
			if (other.tag == "Player")
			{
				UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
				touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
			}
		}

		public virtual void HorizontalEvent (bool dir)
		{}

		public virtual void VerticalEvent (bool dir)
		{}
		
		public virtual void AButton ()
		{
			SelectObject ();
		}

		public virtual void AButton_Special ()
		{}

		public virtual void BButton ()
		{
			// PlayerLeave runs before LeaveSelect, so the UI state is already None when a derived
			// LeaveSelect runs.
			PlayerLeave();
			LeaveSelect();
		}
		
		public virtual void BButton_Special ()
		{}
		
		public virtual void XButton ()
		{}

		public virtual void XButton_Special ()
		{}
		
		public virtual void YButton ()
		{}

		public virtual void YButton_Special ()
		{}
		
		public virtual void RBButton ()
		{}
		
		public virtual void LBButton ()
		{}
		
		public virtual void RB_Special ()
		{}
		
		public virtual void LB_Special ()
		{}

		public virtual void ChangeShown ()
		{
			// Plays the page-turn sound on every page change, including a wrap-around.
			bookPage.sprite = pageSprites [curSelection];
			AudioHQ.instance.Play_SX_Milera_Journal_Page_Swapping_Page(null);
		}

		public virtual void SelectObject ()
		{}

		public virtual void EnterSelect ()
		{
			StatsCanvas.gameObject.SetActive(true);

			// Clears the UI manager's remembered selection while this view is open.
			UI.UI_Manager.instance.lastselect = null;
		}

		public virtual void LeaveSelect ()
		{
			StatsCanvas.gameObject.SetActive(false);
		}
	}
}
