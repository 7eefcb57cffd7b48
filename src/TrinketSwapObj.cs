/*
 * A pedestal showing one trinket that a player can trade for their equipped one. Awake picks the
 * trinket, either by DebugTrinket keycode or at random from the trinkets allowed in the build,
 * shows the matching child model and disables the trigger for a start delay. Update watches each
 * touching player for an Interact press outside blocking UI states and opens the swap UI, which
 * then calls Swap or Cancel. Trigger enter and exit track which player slots are touching.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerItems;

public class TrinketSwapObj : MonoBehaviour
{
    public TrinketBonus Trinket;
    public bool DebugMode;
    public string DebugTrinket;

    public Transform TrinketHolder;

    public List<TrinketBonus> TrinketList;

    private PlayerController playerInteracting;
    private Collider trigger;
    private float startDelay;
    private bool[] touchingPlayers = new bool[2];

    private void Awake()
    {
        // Entries are appended to whatever TrinketList already holds from the Inspector.
        for (int i = 0; i < PlayerItemManager.GameData.MASTER_TRINKET_LIST.Count; i++)
        {
            if (PlayerItemManager.GameData.MASTER_TRINKET_LIST[i].AllowInBuild)
                TrinketList.Add(PlayerItemManager.GameData.MASTER_TRINKET_LIST[i]);
        }

        if (DebugMode && DebugTrinket != null)
        {
            // Falls back to the first master trinket when no Keycode equals DebugTrinket.
            Trinket = PlayerItemManager.GameData.MASTER_TRINKET_LIST[0];
            for (int i = 0; i < PlayerItemManager.GameData.MASTER_TRINKET_LIST.Count; i++)
            {
                if (PlayerItemManager.GameData.MASTER_TRINKET_LIST[i].Keycode == DebugTrinket)
                {
                    Trinket = PlayerItemManager.GameData.MASTER_TRINKET_LIST[i];
                    break;
                }
            }
        }
        else
        {
            //This is to Random the trinket you start off with so you don't have to swap at the start
            int rand = Random.Range(0, TrinketList.Count);
            // Rerolls while the pick is either player's equipped trinket. After 100 rerolls it
            // keeps the last draw, for example when every allowed trinket is equipped.
            for (int i = 0; TrinketList[rand] == PlayerItemManager.GameData.EquippedTrinket[0] || TrinketList[rand] == PlayerItemManager.GameData.EquippedTrinket[1]; rand = Random.Range(0, TrinketList.Count), i++)
            {
                if (i >= 100)
                    break;
            }
            Trinket = TrinketList[rand];
        }

        SetPhysicalTrinket();

        trigger = GetComponent<Collider>();
        if (trigger != null)
            trigger.enabled = false;
        // Update counts this down and re-enables the trigger once it drops below zero.
        startDelay = 1.0f;
    }

    private void Update()
    {
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            if (!trigger.enabled)
            {
                // This runs once per player per frame, so with two players startDelay falls twice
                // as fast and 1.0 second lasts about 0.5 seconds.
                startDelay -= Time.deltaTime;
                if (startDelay < 0)
                {
                    trigger.enabled = true;
                }
            }

            if (touchingPlayers[i] && !PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking() && !UI.UI_Manager.instance._StationTutorialManager.isActivated)
            {
                // No swap prompt opens while the rune, weapon swap, pause, options, guide book or
                // dungeon-clear screens are up.
                if (UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.Rune &&
                    UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.WeaponSwap &&
                    UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.Paused &&
                    UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.Options &&
                    UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.GuideBook &&
                    UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.DungeonClear)
                {
                    if (LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i))
                    {
                        UI.UI_Manager.instance.ShowTrinketSwap(Trinket, this, i);
                        // Remembers who opened the prompt, so Swap and Cancel know whose trinket
                        // is involved.
                        playerInteracting = PlayersManagementSystem.instance.GetPlayerController(i);
                        LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Interact, i);
                    }
                }
            }
        }
    }

    public void Swap()
    {
        string v = PlayerItemManager.EquippedTrinket[playerInteracting.playerNum].Keycode;
        // Read before EquipTrinket, so the pedestal receives the player's previous trinket.
        TrinketBonus vs = PlayerItemManager.GameData.EquippedTrinket[playerInteracting.playerNum];

        //This will set the incoming trinket as the players current trinket of the player that interacted
        PlayerItemManager.EquipTrinket(Trinket.Keycode, playerInteracting.playerNum);

        Trinket = vs;
        SetPhysicalTrinket();

        // Clearing the interacting player ends the exchange; Cancel does the same without changing
        // any trinket.
        playerInteracting = null;
    }

    public void Cancel()
    {
        playerInteracting = null;
    }

    private void SetPhysicalTrinket()
    {
        for (int i = 0; i < TrinketHolder.childCount; i++)
        {
            // The child whose name equals the keycode is shown, and every other child is hidden.
            if (TrinketHolder.GetChild(i).name == Trinket.Keycode)
            {
                TrinketHolder.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                TrinketHolder.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // playerNum indexes the two-slot array, so only players 0 and 1 are tracked.
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }
}
