/*
 * Makes a room object act as an equip toggle: when a player stands in its trigger with no blocking
 * UI state active, an Interact press runs the private equip method for that player. Inspector
 * flags choose the effect. The method can toggle a per-player dash effect, equip a helmet piece,
 * or switch a cape between a named piece and the empty cape. Before a cape is chosen, it unlocks
 * the armor entries through the unlocker component on the room object.
 */
using PlayerItems;
using LannoDor;
using UI;
using UnityEngine;

public class KickstarterItemEquipperRoomObjects : MonoBehaviour
{
	public GameData Data;
	
	public GameObject kickstarterRoom;
	public bool equipsDashEffect;
	public bool equipsBackerCape;
	public bool equipsDefenderCape;
	public bool equipsDefenderHelmet;
	
	/// <summary>
	/// Public field used as Update's loop counter; while the equip method runs from inside that
	/// loop it still equals the interacting player's index, and the cape checks read
	/// EquippedArmorSet with it.
	/// </summary>
	public int playerNum;
	private PlayerController playerInteracting;
	private bool[] touchingPlayers = new bool[2];

	private void Start()
	{
		
	}
	private void Update()
	{
		// Bounded by both the array size and the current player count.
		for (playerNum = 0; playerNum < touchingPlayers.Length && playerNum < PlayersManagementSystem.instance.playerCount; ++playerNum)
		{
			// The player is skipped if not touching the trigger, if attacking, or while dialogue,
			// the station tutorial, or the rune, weapon swap, pause, options or guide book screen
			// is up.
			if (UI_Manager.instance.DialogueUp || !touchingPlayers [playerNum] || PlayersManagementSystem.instance.GetPlayerController (playerNum).GetIsAttacking () ||
			    UI_Manager.instance._StationTutorialManager.isActivated || UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap || 
			    UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options || 
			    UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
				continue;
			
			if (Game_InputManager.instance.CheckUIActionInput (InputData.UIActions.Interact, playerNum))
			{
				Game_InputManager.instance.ResetUIActionInput (InputData.UIActions.Interact, playerNum);
				playerInteracting = PlayersManagementSystem.instance.GetPlayerController (playerNum);
				// Called synchronously inside the loop, so playerNum still matches
				// playerInteracting.playerNum during the call.
				equipKickstarterItem();
			}
		}
	}
	
	private void equipKickstarterItem()
	{
		// Both dash branches return, so when equipsDashEffect is set the helmet and cape flags are
		// never reached.
		if (equipsDashEffect)
		{
			// Toggle: the controller flag and the saved per-player flag are flipped together, with
			// a buff sound on and a debuff sound off.
			if (!playerInteracting.KSDashActivated)
			{
				AudioHQ.instance.Play_SX_Shrine_Buff(gameObject);
				playerInteracting.KSDashActivated = true;
				PlayerData.PlayerDataManager.instance.Data.KickstarterDashEffectIsActivated[playerInteracting.playerNum] = true;
				return;
			}
			else if (playerInteracting.KSDashActivated)
			{
				AudioHQ.instance.Play_SX_Shrine_Debuff(gameObject);
				playerInteracting.KSDashActivated = false;
				PlayerData.PlayerDataManager.instance.Data.KickstarterDashEffectIsActivated[playerInteracting.playerNum] = false;
				return;
			}
		}
		// The helmet and cape branches are not exclusive; if several flags are set, each runs in
		// order on one press.
		if (equipsDefenderHelmet)
		{
			// Entry 66 is unlocked, if needed, before the Defender head piece is equipped by key.
			if (!Data.MASTER_ARMORPIECES_LIST [66].IsUnlocked)
			{
				Data.MASTER_ARMORPIECES_LIST [66].IsUnlocked = true;
				Debug.Log("test");
			}
			AudioHQ.instance.Play_SX_UI_Menu_Select ();
			PlayerItemManager.EquipArmorPiece ("Defender", PlayerArmorType.Head, playerInteracting.playerNum);
		}
		if (equipsDefenderCape)
		{
			// Entries 66 to 69 are unlocked on every press before the cape is chosen.
			kickstarterRoom.GetComponent<KickstarterArmorUnlocker>().unlockKickstarterItems();
			
			// Toggle: a player already wearing the Defender cape gets the empty cape; otherwise,
			// including when no cape is equipped, Defender is equipped. The null check keeps
			// Keycode from being read on an empty slot.
			if(Data.EquippedArmorSet [playerNum].CapePiece != null && Data.EquippedArmorSet[playerNum].CapePiece.Keycode == "Defender" )
			{	
				PlayerItemManager.EquipArmorPiece("Empty_Cape", PlayerArmorType.Cape, playerInteracting.playerNum);
			}
			else
			{
				PlayerItemManager.EquipArmorPiece("Defender", PlayerArmorType.Cape, playerInteracting.playerNum);
			}
			
			AudioHQ.instance.Play_SX_Zach_Endgame_Trophy_and_Banner_Spawn (gameObject);
			Debug.Log("test");
		}
		if (equipsBackerCape)
		{
			kickstarterRoom.GetComponent<KickstarterArmorUnlocker>().unlockKickstarterItems();
			
			// The same toggle for the Backer cape; a player wearing Defender switches straight to
			// Backer.
			if(Data.EquippedArmorSet [playerNum].CapePiece != null && Data.EquippedArmorSet[playerNum].CapePiece.Keycode == "Backer") 
			{	
				PlayerItemManager.EquipArmorPiece("Empty_Cape", PlayerArmorType.Cape, playerInteracting.playerNum);
			}
			else
			{
				PlayerItemManager.EquipArmorPiece("Backer", PlayerArmorType.Cape, playerInteracting.playerNum);
			}
			
			AudioHQ.instance.Play_SX_Zach_Endgame_Trophy_and_Banner_Spawn (gameObject);
			Debug.Log("test");
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			// Flag set on entry and cleared on exit, after the button is hidden.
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
}
