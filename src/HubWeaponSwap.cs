/*
 * Lets a player inside a trigger volume press Interact to open the weapon swap screen for a preset
 * starting weapon, then equips it on confirmation. Trigger enter and exit keep a per-player
 * touching flag and toggle the on-screen button. Update polls input for each touching player while
 * no blocking UI state is active. ShowWeaponSwap is handed this component, and Swap or Cancel end
 * the interaction by clearing the stored player.
 */
using UI;
using UnityEngine;

public class HubWeaponSwap : MonoBehaviour
{
	/// <summary>
	/// The inspector Skin and Base.Type only choose the weapon; Awake replaces the whole value with
	/// the manager's starting weapon for that pair.
	/// </summary>
	public WeaponCreationManager.Weapon Weapon;

	private PlayerController playerInteracting;
	/// <summary>
	/// One slot per player number, for players 0 and 1.
	/// </summary>
	private bool[] touchingPlayers = new bool[2];

	#region Unity Methods
	private void Awake ()
	{
		Weapon = WeaponCreationManager.instance.GetStartingWeapon (Weapon.Skin, Weapon.Base.Type);
	}

	private void Update ()
	{
		// The loop is bounded by both the array size and the current player count, so an absent
		// second player is never queried.
		for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; ++i)
		{
			// A player is skipped if not touching the trigger, if attacking, or while dialogue,
			// the station tutorial, or the rune, weapon swap, pause, options or guide book screen
			// is up.
			if (UI_Manager.instance.DialogueUp || !touchingPlayers [i] || PlayersManagementSystem.instance.GetPlayerController (i).GetIsAttacking () || UI_Manager.instance._StationTutorialManager.isActivated||
				UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap || 
				UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options || 
				UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
				continue;
			
			if (LannoDor.Game_InputManager.instance.CheckUIActionInput (LannoDor.InputData.UIActions.Interact, i))
			{
				// The press is consumed before the swap screen opens.
				LannoDor.Game_InputManager.instance.ResetUIActionInput (LannoDor.InputData.UIActions.Interact, i);
				UI_Manager.instance.ShowWeaponSwap (Weapon, null, i, this);
				// Swap reads playerInteracting, so it has to be set before the swap screen
				// confirms.
				playerInteracting = PlayersManagementSystem.instance.GetPlayerController (i);
			}
		}
	}
	#endregion

	#region Public Methods
	public void Swap ()
	{
		// The chosen skin is saved as this player's previous starting weapon before it is
		// equipped.
		PlayerItems.PlayerItemManager.GameData.PreviousStartingWeapon [playerInteracting.playerNum] = Weapon.Skin;

		//Equip weapon
		PlayerItems.PlayerItemManager.EquipWeapon (Weapon, playerInteracting.playerNum);
		PlayersManagementSystem.instance.GetPlayerManager (playerInteracting.playerNum).WeaponMasteryCheck(Weapon, true);

		// Cleared so that a later Swap needs a new Interact press to name a player.
		playerInteracting = null;
	}

	public void Cancel ()
	{
		playerInteracting = null;
	}
	#endregion

	#region Gameobject Events
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			touchingPlayers[other.GetComponent<PlayerController> ().playerNum] = true;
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
