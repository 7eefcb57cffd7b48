/*
 * Lets a player standing in the trigger open a journal book and flip through page sprites with
 * horizontal input, while the camera moves to a fixed view and the player walks to a set spot.
 * Update watches each touching player for Interact; once the book is open, it routes player 0's
 * buttons to the overridable A, B, X and Y hooks while the camera is still. Axis events from
 * Game_InputManager change curSelection, wrapping within the unlocked pages, and ChangeShown swaps
 * the sprite. PlayerEnter and PlayerLeave set up and tear down the UI, camera and selection state.
 * A non-null playerInteracting marks the book as open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoDor;
using Rewired;

namespace Selector
{
    public class FinalJournalPageSelect : MonoBehaviour
    {
        public Collider triggerCollider;
        public CanvasGroup StatsCanvas;

        public Image bookPage;
        public Sprite[] pageSprites;
        public Transform camPos;
        public Transform playerPos;

        public float scrollSpeed = 0.3f;

        /// <summary>
        /// Update and both axis handlers test this to decide whether input belongs to the open
        /// book.
        /// </summary>
        protected PlayerController playerInteracting;
        protected int pagesUnlocked;
        protected int curSelection;
        /// <summary>
        /// When true, ButtonInput sends presses to the _Special hooks and HorizontalInput does not
        /// turn pages.
        /// </summary>
        protected bool specialInput;
        protected bool allowStickInput = true;
        /// <summary>
        /// Indexed by playerNum and set by the trigger callbacks; sized for two players.
        /// </summary>
        protected bool[] touchingPlayers = new bool[2];

        /// <summary>
        /// The axis events fire whether or not this book is open, which is why each handler checks
        /// playerInteracting first.
        /// </summary>
        void Awake()
        {
            curSelection = 0;
            bookPage.sprite = pageSprites[curSelection];
            Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
            Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);
            StatsCanvas.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any blocking UI state (dialogue, station tutorial, rune, weapon swap, pause, options or
        /// guide book) sends the frame into the empty first branch and skips it. Otherwise an open
        /// book handles buttons, and a closed book opens when a touching player presses Interact.
        /// The loop stops at the smaller of touchingPlayers.Length and playerCount.
        /// </summary>
        public virtual void Update()
        {
            for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (UI.UI_Manager.instance.DialogueUp
                || (!touchingPlayers[i] && !playerInteracting)
                || UI.UI_Manager.instance._StationTutorialManager.isActivated || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Rune || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.WeaponSwap
                || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Paused
                || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Options
                || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.GuideBook)
                {

                }
                else if (playerInteracting) //Controls when the player is in selection mode
                {
                    // Buttons wait until the camera has finished moving. This branch does not
                    // depend on i, so with two players ButtonInput is called once per slot each
                    // frame.
                    if (!CameraController.Get.movingCamera)
                    {
                        ButtonInput();
                    }
                }
                else 
                { 
                    if (!CameraController.Get.movingCamera
                    && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                    {
                        // PlayerEnter must come first because it sets playerInteracting; later
                        // passes, including the next slot in the same frame, then take the
                        // open-book branch.
                        PlayerEnter(i);
                        EnterSelect();
                    }
                }
            }
        }

        public void HorizontalInput(Rewired.InputActionEventData action)
        {
            if (!playerInteracting)
            {
                return;
            }

            // HorizontalEvent is called before the camera and specialInput guard, so a subclass
            // hook still receives the direction when the page will not turn.
            HorizontalEvent(action.GetAxis() > 0);
            
            if (!playerInteracting || CameraController.Get.movingCamera || specialInput)
            {
                return;
            }

            // Any axis value not above zero counts as left. With three unlocked pages, right from
            // page 2 wraps to 0, and left from page 0 wraps to 2.
            if (action.GetAxis() > 0)
            {
                if (curSelection < pagesUnlocked - 1)
                {
                    curSelection++;
                }
                else
                {
                    curSelection = 0;
                }
                ChangeShown();
            }
            else
            {
                if (curSelection > 0)
                {
                    curSelection--;
                }
                else
                {
                    curSelection = pagesUnlocked - 1;
                }
                ChangeShown();
            }
        }

        public void VerticalInput(Rewired.InputActionEventData action)
        {
            if (!playerInteracting)
            {
                return;
            }

            // Vertical input only reaches VerticalEvent; it never changes the page.
            VerticalEvent(action.GetAxis() > 0);

            if (!playerInteracting || CameraController.Get.movingCamera || specialInput)
            {
                return;
            }
        }
        
        private void StickInput()
        {
            Vector2 input = GetRawMovementInput();
            if (allowStickInput && input.x > 0.5f)
            {
                if (curSelection < pagesUnlocked - 1)
                {
                    curSelection++;
                }
                else
                {
                    curSelection = 0;
                }
                ChangeShown();
                StartCoroutine(IgnoreStickInput());
                return;
            }

            if (allowStickInput && input.x < -0.5f)
            {
                if (curSelection > 0)
                {
                    curSelection--;
                }
                else
                {
                    curSelection = pagesUnlocked - 1;
                }
                ChangeShown();
                StartCoroutine(IgnoreStickInput());
                return;
            }
        }

        private void ButtonInput()
        {
            // At most one button is handled per call, in the order Submit, Cancel, Dash, Recall,
            // all read for player 0. Dash and Recall are game actions that drive the X and Y
            // hooks, and each handled press is then cleared through its Reset method.
            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
            {
                if (!specialInput)
                {
                    AButton();
                }
                else
                {
                    AButton_Special();
                }
                ResetAInput();
            }
            else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
            {
                if (!specialInput)
                {
                    BButton();
                }
                else
                {
                    BButton_Special();
                }
                ResetBInput();
            }
            else if (Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Dash, 0))
            {
                if (!specialInput)
                {
                    XButton();
                }
                else
                {
                    XButton_Special();
                }
                ResetXInput();

            }
            else if (Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Recall, 0))
            {
                if (!specialInput)
                {
                    YButton();
                }
                else
                {
                    YButton_Special();
                }
                ResetYInput();
            }
        }

        private Vector2 GetRawMovementInput()
        {
            Vector2 inputDir = new Vector2(Game_InputManager.instance.GetPlayer(0).GetAxis(12),
            Game_InputManager.instance.GetPlayer(0).GetAxis(13));

            Vector2 returnInput = inputDir;

            if (inputDir.magnitude < 0.3f)
            {
                returnInput = Vector2.zero;
            }

            return returnInput;
        }

        IEnumerator IgnoreStickInput()
        {
            bool wentRight = GetRawMovementInput().x > 0;
            allowStickInput = false;
            float timeSofar = 0;
            while (timeSofar < scrollSpeed)
            {
                if (wentRight)
                {
                    if (GetRawMovementInput().x <= 0)
                    {
                        break;
                    }
                }
                else
                {
                    if (GetRawMovementInput().x >= 0)
                    {
                        break;
                    }
                }
                timeSofar += Time.deltaTime;
                yield return null;
            }
            allowStickInput = true;
        }

        public void PlayerEnter(int playerNum)
        {
            // Hides the HUD and player 0's boss currency, marks the UI as ObjectSelect, stores the
            // controller, walks it to playerPos and moves the camera; PlayerLeave reverses the UI,
            // camera and isSelectingWeapon changes.
            AudioHQ.instance.Play_SX_UI_Patch_Note();

            UI.UI_Manager.instance.PlayerUIHolder.alpha = 0;
            UI.UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
            UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.ObjectSelect;
            UI.UI_Manager.instance.ShowPlayerButton(false, playerNum);
            playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);
            // The facing target is one unit along playerPos's forward, so the player ends up
            // facing the way playerPos points.
            PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(playerPos.position,
            string.Empty, 0, playerPos.position + playerPos.transform.forward, false);
            CameraController.Get.ShopMode(camPos, transform);

            ResetAInput();

            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                // Every player is flagged, not only the one who opened the book.
                PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = true;
            }
        }

        public void PlayerLeave()
        {
            UI.UI_Manager.instance.PlayerUIHolder.alpha = 1;
            UI.UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);

            CameraController.Get.ExitShopMode(false);

            ResetBInput();
            PlayersManagementSystem.instance.EnableAllPlayersMovement();
            AudioHQ.instance.Play_SX_UI_Patch_Note();

            // playerInteracting is still set at this point and is only cleared at the end, so the
            // prompt reappears only if that player is still inside the trigger.
            if (touchingPlayers[playerInteracting.playerNum])
            {
                UI.UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
            }

            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = false;
            }

            UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.None;
            playerInteracting = null;
        }

        /// <summary>
        /// Each Reset clears Unity's legacy input axes as well as the one Game_InputManager action
        /// it names.
        /// </summary>
        public void ResetAInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
        }

        public void ResetBInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
        }

        public void ResetXInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Dash, 0);
        }

        public void ResetYInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Recall, 0);
        }

        void OnTriggerEnter(Collider other)
        {
            //The player entering the collider
            if (other.tag == "Player")
            {
                // Any collider tagged Player must carry a PlayerController whose playerNum is 0 or
                // 1, because touchingPlayers has two slots.
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
                UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
            }
        }

        void OnTriggerExit(Collider other)
        {            
            //The player leaving the collider
            if (other.tag == "Player")
            {
                // Runs even while the book is open; PlayerLeave then leaves the prompt hidden,
                // because touchingPlayers is false for that player.
                UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
            }
        }

        /// <summary>
        /// Empty hook for subclasses; in this class only A (SelectObject, itself empty) and B
        /// (close) have behaviour.
        /// </summary>
        public virtual void HorizontalEvent(bool dir)
        {

        }

        public virtual void VerticalEvent(bool dir)
        {

        }

        public virtual void AButton()
        {
            SelectObject();
        }

        public virtual void AButton_Special()
        {

        }

        public virtual void BButton()
        {
            // PlayerLeave restores the camera and UI first, then LeaveSelect hides the stats
            // canvas.
            PlayerLeave();
            LeaveSelect();
        }

        public virtual void BButton_Special()
        {

        }

        public virtual void XButton()
        {

        }

        public virtual void XButton_Special()
        {

        }

        public virtual void YButton()
        {

        }

        public virtual void YButton_Special()
        {

        }

        public virtual void RBButton()
        {

        }

        public virtual void LBButton()
        {

        }

        public virtual void RB_Special()
        {

        }

        public virtual void LB_Special()
        {

        }

        public virtual void ChangeShown()
        {
            // curSelection must be a valid index into pageSprites, so pagesUnlocked must not
            // exceed pageSprites.Length.
            bookPage.sprite = pageSprites[curSelection];
        }

        public virtual void SelectObject()
        {

        }

        public virtual void EnterSelect()
        {
            // Clearing lastselect leaves no UI element selected while the book is open.
            StatsCanvas.gameObject.SetActive(true);
            UI.UI_Manager.instance.lastselect = null;
        }

        public virtual void LeaveSelect()
        {
            StatsCanvas.gameObject.SetActive(false);
        }
    }
}
