using UI;
using UnityEngine;
using PlayerItems;

//A weapon lying in the dungeon (in a chest, or guarded by the Reaper): the player may swap it with the one they hold.
public class WeaponSwapObj : MonoBehaviour
{
	//Made at run time, when first reached for (not a scene value)
	[System.NonSerialized]
	public WeaponCreationManager.Weapon Weapon;
	//Children named after the weapon skins; the one of the weapon shown is active
	public Transform WeaponHolder;

	[HideInInspector]
	public bool isBoss;
	//While the Reaper guards it, reaching for the weapon wakes the Reaper instead
	public bool isReaper;
	public Reaper reaper;
	public GameObject[] armors = new GameObject[0];

	private PlayerController playerInteracting;
	/// <summary>
	/// One flag per player slot, set while that player's collider is inside the trigger.
	/// </summary>
	private bool[] touchingPlayers = new bool[PlayersManagementSystem.MAXPLAYERCOUNT];
	private Loot.ItemBox chest;

	#region Unity Methods
	private void Awake ()
	{
		chest = GetComponentInParent<Loot.ItemBox> ();
	}

	private void Update ()
	{
		// Only joined players' slots are checked, never more than the array holds.
		for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; ++i)
		{
			// Nothing is offered while dialogue or another menu is up, or while this player is
			// attacking.
			if (UI_Manager.instance.DialogueUp || !touchingPlayers [i] || PlayersManagementSystem.instance.GetPlayerController (i).GetIsAttacking () ||
				UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap ||
				UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options ||
				UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
				continue;
			//A weapon in a chest is reached once the chest is open
			if (chest != null && !chest.opened)
				continue;

			if (LannoDor.Game_InputManager.instance.CheckUIActionInput (LannoDor.InputData.UIActions.Interact, i))
			{
				LannoDor.Game_InputManager.instance.ResetUIActionInput (LannoDor.InputData.UIActions.Interact, i);
				if (isReaper && reaper != null)
				{
					// Reaching for a guarded weapon hides the prompt and wakes the Reaper. The
					// weapon stays, and no swap screen opens.
					UI_Manager.instance.ShowPlayerButton (false, i);
					touchingPlayers [i] = false;
					reaper.Activate (i);
					return;
				}

				//The weapon is made when first reached for, once the chest has said whether it is a boss's
				if (Weapon == null)
					SetWeapon (WeaponCreationManager.instance.CreateWeapon (isBoss));

				UI_Manager.instance.ShowWeaponSwap (Weapon, this, i);
				// The last player to open the swap is the one Swap equips.
				playerInteracting = PlayersManagementSystem.instance.GetPlayerController (i);
			}
		}
	}
	#endregion

	#region Public Methods
	public void Swap ()
	{
		// Must follow an Interact that set playerInteracting.
		WeaponCreationManager.Weapon old = PlayerItemManager.GameData.CurWeapon [playerInteracting.playerNum];

		PlayerItemManager.EquipWeapon (Weapon, playerInteracting.playerNum);

		//The weapon put down lies here instead
		SetWeapon (old);
		playerInteracting = null;
	}

	public void Cancel ()
	{
		playerInteracting = null;
	}
	#endregion

	private void SetWeapon (WeaponCreationManager.Weapon weapon)
	{
		Weapon = weapon;
		// A null weapon or holder leaves the shown skin unchanged. Otherwise only the child named
		// as the skin stays active.
		if (WeaponHolder == null || Weapon == null)
			return;
		for (int i = 0; i < WeaponHolder.childCount; i++)
			WeaponHolder.GetChild (i).gameObject.SetActive (WeaponHolder.GetChild (i).name == Weapon.Skin);
	}

	#region Gameobject Events
	void OnTriggerEnter (Collider other)
	{
		// Every collider tagged Player must carry a PlayerController.
		if (other.tag == "Player")
		{
			touchingPlayers [other.GetComponent<PlayerController> ().playerNum] = true;
			UI_Manager.instance.ShowPlayerButton (true, other.GetComponent<PlayerController> ().playerNum);
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player")
		{
			UI_Manager.instance.ShowPlayerButton (false, other.GetComponent<PlayerController> ().playerNum);
			touchingPlayers [other.GetComponent<PlayerController> ().playerNum] = false;
		}
	}
	#endregion
}
