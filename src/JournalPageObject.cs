/*
 * Runs a single journal-page altar interaction that can be used a set number of times. Awake
 * chooses one of four altars and the opening prompt based on how many pages have been collected
 * out of 20. Update polls each touching player's Interact input; PlayerEnter opens an option bark,
 * and accepting it runs DialogCallback. DialogCallback rolls a seeded outcome (a stat bonus is
 * granted, nothing happens, or a stat bonus is removed), counts the page and plays the matching
 * response. The end bark sets specialInput, so the next Submit stops the dialogue and releases the
 * player; StatBonuses is a static list shared by every instance.
 */
using System.Linq;
using System.Collections.Generic;
using UI;
using PlayerData;
using PlayerItems;
using UnityEngine;
using Rewired;
using LannoDor;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class JournalPageObject : MonoBehaviour
{
    /// <summary>
    /// Remaining accepted interactions; once it reaches 0, Interact plays returnConvo instead of
    /// offering the page.
    /// </summary>
    public int Uses = 1;
    [Header("Conversations")]
    public DialogueManager.ConversationLineData[] conversation;
    public DialogueManager.ConversationLineData[] responseConvo;
    public DialogueManager.ConversationLineData[] returnConvo;
    /// <summary>
    /// Indexed by the rollRatio band chosen in Awake, so four entries are required.
    /// </summary>
    [Tooltip("0: <25%; 1: <50%; 2: <75%; 3: >75%;")]
    public DialogueManager.ConversationLineData[] Prompts;
    public GameObject[] Altars;
    public ParticleSystem Beam;
    public GameObject Page;
    /// <summary>
    /// Set by SelectObject to responseConvo[RollBuff result], so responseConvo needs indices 0 to
    /// 2.
    /// </summary>
    protected DialogueManager.ConversationLineData endConvo;
    /// <summary>
    /// Set true by the end-bark completion callback; while true, Submit closes the interaction
    /// instead of skipping text.
    /// </summary>
    protected bool specialInput = false;
    protected bool inConversation;
    protected PlayerController playerInteracting;
    /// <summary>
    /// Indexed directly by playerNum, so only player numbers 0 and 1 fit.
    /// </summary>
    bool[] touchingPlayers = new bool[2];
    /// <summary>
    /// Collected pages as a percentage of 20, truncated, and not capped at 100 (for example, 7
    /// pages gives 35 and 30 pages gives 150).
    /// </summary>
    private int rollRatio;
    [Header("MapIcon")]
    public GameObject MapIcon;
    protected static List<PassiveBonus> PassiveRunes = new List<PassiveBonus>();
    protected static List<StatBonus> StatBonuses = new List<StatBonus>();
    static bool statRunesSet = false;

    protected void Awake()
    {
        Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
        Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);

        if (!statRunesSet)
        {
            PopulateRunes();
        }
        for (int i = 0; i < Altars.Length; i++)
        {
            Altars[i].SetActive(false);
        }
        int pages = PlayerItemManager.GameData.JournalPages;
        // Example: 13 pages gives 13 / 20 * 100 = 65, which falls in the "< 75" band and selects
        // Altars[2] and Prompts[2].
        rollRatio = (int)((float)pages / 20.0f * 100.0f);
        // Beam and Page are overwritten from the chosen altar's children, which must include a
        // SkinnedMeshRenderer or the lookup throws.
        if (rollRatio < 25)
        {
            conversation[0].Dialogue = Prompts[0].Dialogue;
            Altars[0].SetActive(true);
            Beam = Altars[0].GetComponentInChildren<ParticleSystem>();
            Page = Altars[0].GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        }
        else if (rollRatio < 50)
        {
            conversation[0].Dialogue = Prompts[1].Dialogue;
            Altars[1].SetActive(true);
            Beam = Altars[1].GetComponentInChildren<ParticleSystem>();
            Page = Altars[1].GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        }
        else if (rollRatio < 75)
        {
            conversation[0].Dialogue = Prompts[2].Dialogue;
            Altars[2].SetActive(true);
            Beam = Altars[2].GetComponentInChildren<ParticleSystem>();
            Page = Altars[2].GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        }
        else
        {
            conversation[0].Dialogue = Prompts[3].Dialogue;
            Altars[3].SetActive(true);
            Beam = Altars[3].GetComponentInChildren<ParticleSystem>();
            Page = Altars[3].GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        }
    }

    public void Update()
    {
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            // Because && binds tighter than ||, the player is skipped when it is neither touching
            // nor anyone interacting, or when it is recalling.
            if (!touchingPlayers[i] && !playerInteracting || PlayersManagementSystem.instance.GetPlayerController(i).GetIsRecalling())
            {
                continue;
            }
            // While any of these menus is open, no altar input is read.
            if (UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap || UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options || UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
            {
                continue;
            }
            // During an interaction, input is read from the interacting player's number, not from
            // i.
            if (playerInteracting)
            {
                ButtonInput();
                continue;
            }

            // With no uses left, inConversation tracks the returnConvo until the DialogueManager
            // reports it has finished, and then the button prompt is shown again.
            if (Uses <= 0 && !UI_Manager.instance.DialogueUp)
            {
                if (!inConversation)
                {
                    if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                    {
                        inConversation = true;
                        UI_Manager.instance.ShowPlayerButton(false, i);
                        UI_Manager.instance._DialogueManager.StartConversation(returnConvo);
                    }
                }
                else if (inConversation)
                {
                    if (UI_Manager.instance._DialogueManager.InConversation()) { continue; }
                    inConversation = false;
                    UI_Manager.instance.ShowPlayerButton(true, i);
                }
                continue;
            }

            // A press here opens the page offer for player i.
            if (Uses > 0 && !UI_Manager.instance.DialogueUp)
            {
                if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                {
                    PlayerEnter(i);
                }
            }
        }
    }

    public void HorizontalInput(InputActionEventData action)
    {
        if (!playerInteracting) { return; }
    }

    public void VerticalInput(InputActionEventData action)
    {
        if (!playerInteracting) { return; }
    }

    void ButtonInput()
    {
        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, playerInteracting.playerNum))
        {
            if (!specialInput)
            {
                AButton();
            }
            else
            {
                AButton_Special();
            }
            // Clears Submit so the same press is not handled again on a later frame.
            ResetAInput();
        }
        else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, playerInteracting.playerNum))
        {
            ResetBInput();
        }
    }

    /// <summary>
    /// Puts the UI into ObjectSelect, freezes every player and records the interacting player
    /// before the bark starts; DialogCallback receives the player's choice.
    /// </summary>
    void PlayerEnter(int playerNum)
    {
        UI_Manager.instance.lastselect = null;
        UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
        UI_Manager.instance.ShowPlayerButton(false, playerNum);
        PlayersManagementSystem.instance.DisableAllPlayersMovement();
        playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);
        ResetAInput();
        UI_Manager.instance._DialogueManager.StartOptionBark(conversation, CheckAble(), DialogCallback);
    }


    /// <summary>
    /// Undoes PlayerEnter; it reads playerInteracting.playerNum, so it must run before
    /// playerInteracting is cleared.
    /// </summary>
    public void PlayerLeave()
    {
        ResetBInput();
        PlayersManagementSystem.instance.EnableAllPlayersMovement();
        UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
        UI_Manager.instance.currentState = UI_Manager.UIState.None;
        EventSystem.current.SetSelectedGameObject(null);
        playerInteracting = null;
    }

    /// <summary>
    /// Copies the master list in order; GrantStatRune depends on these positions (indices 0, 2, 5
    /// and 6).
    /// </summary>
    public void PopulateRunes()
    {
        StatBonuses.Clear();
        for (int i = 0; i < PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST.Count; i++)
        {
            StatBonuses.Add(PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST[i]);
        }
    }

    /// <summary>
    /// A true choice means the offer was accepted and spends a use; any other choice simply
    /// releases the player.
    /// </summary>
    public void DialogCallback(bool choice)
    {
        if (choice)
        {
            Uses--;
            SelectObject();
            if (MapIcon != null)
            {
                MapIcon.SetActive(false);
            }
            // The end bark's completion delegate sets specialInput, which hands the next Submit to
            // AButton_Special.
            UI_Manager.instance._DialogueManager.StartOptionEndBark(endConvo, delegate { specialInput = true; });
        }
        else
        {
            PlayerLeave();
        }
    }

    public void SetSeed()
    {
        // The post-increment advances seedindex on every call, so the same dungeon seed and call
        // order give the same rolls.
        Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
    }
    /// <summary>
    /// When HealthMax is below 2 the pick may include index 0, otherwise index 0 is excluded. A
    /// pick of index 2 while Charges is at least 2 is replaced by index 5 or 6, because the int
    /// Range upper bound is exclusive, so at least seven entries are needed. Cooldown types are
    /// reported as "Decreased" because a lower cooldown is the gain.
    /// </summary>
    public void GrantStatRune(int playerNum, UnityEngine.Events.UnityAction<StatBonus, int> callback = null)
    {
        SetSeed();
        StatBonus r;
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum)._BonusStats.HealthMax < 2)
        {
            r = StatBonuses[Random.Range(0, StatBonuses.Count)];
        }
        else
        {
            r = StatBonuses[Random.Range(1, StatBonuses.Count)];
        }
        // This is a reference comparison against the list entry at index 2.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum)._BonusStats.Charges >= 2 && r == StatBonuses[2])
        {
            r = StatBonuses[Random.Range(5, 7)];
        }
        string name = r.DisplayName.ToString();
        if (r.Type == PlayerManager.BaseStatType.ChargeCooldown || r.Type == PlayerManager.BaseStatType.AoECooldown)
        {
            UI_Manager.instance._NotificationUI.Notification(name + " Decreased", playerInteracting.playerNum);
        }
        else
        {
            UI_Manager.instance._NotificationUI.Notification(name + " Increased", playerInteracting.playerNum);
        }

        PlayersManagementSystem.instance.GetPlayerManager(playerNum).AddStatBonus(r, true, true);
        Shrines.ShrineEffect effect = new Shrines.ShrineEffect();
        effect.r = r;
        effect.add = true;
        // Records the grant under the interacting player's number, which can differ from playerNum
        // if a caller passes another player.
        Shrines.ShrineManager.ShrineEffects[playerInteracting.playerNum].Add(effect);
        BuffSound();
        if (callback != null)
        {
            callback(r, playerNum);
        }
    }

    /// <summary>
    /// When charges available are 1 or fewer, the "Charge" entry is removed for the draw and then
    /// reinserted at its old index, so the positions GrantStatRune relies on are kept. If no such
    /// entry exists, chargeRune stays null and nothing is reinserted.
    /// </summary>
    public void RemoveStatRune(int playerNum)
    {
        SetSeed();
        StatBonus chargeRune = null;
        int chargeIndex = -1;
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).GetChargesAvailable() <= 1)
        {
            chargeRune = StatBonuses.Find(val => val.Keycode == "Charge");
            chargeIndex = StatBonuses.IndexOf(chargeRune);
            StatBonuses.Remove(chargeRune);
        }
        var r = StatBonuses[Random.Range(0, StatBonuses.Count)];
        string name = r.DisplayName.ToString();
        // The wording is the mirror of GrantStatRune: removing a cooldown bonus lengthens that
        // cooldown.
        if (r.Type == PlayerManager.BaseStatType.ChargeCooldown || r.Type == PlayerManager.BaseStatType.AoECooldown)
        {
            UI_Manager.instance._NotificationUI.Notification(name + " Increased", playerInteracting.playerNum);
        }
        else
        {
            UI_Manager.instance._NotificationUI.Notification(name + " Decreased", playerInteracting.playerNum);
        }

        // A false second argument applies the bonus as a removal instead of an addition.
        PlayersManagementSystem.instance.GetPlayerManager(playerNum).AddStatBonus(r, false, true);
        DebuffSound();
        if (chargeRune != null)
        {
            StatBonuses.Insert(chargeIndex, chargeRune);
        }
    }

    public void BuffSound()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Shrine_Buff(gameObject);
        }

    }
    public void DebuffSound()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Shrine_Debuff(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Assumes every collider tagged Player carries a PlayerController on the same object.
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }

    /// <summary>
    /// Clears Unity's legacy input axes and the Submit state for player index 0.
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

    public void AButton()
    {
        UI_Manager.instance._DialogueManager.ForceSkipText();
    }

    public void AButton_Special()
    {
        UI_Manager.instance._DialogueManager.StopDialogue();
        PlayerLeave();
        specialInput = false;
    }

    public void SelectObject()
    {
        // The roll happens before the page count is incremented; its result selects the response
        // conversation.
        int response = RollBuff();

        PlayerItemManager.GameData.JournalPages++;
        if (Beam != null)
        {
            Beam.Stop();
        }
        if (Page != null)
        {
            Page.SetActive(false);
        }
        UI_Manager.instance._NotificationUI.Notification("Journal Page Collected");
        endConvo = responseConvo[response];
    }

    /// <summary>
    /// Passed to StartOptionBark; it currently returns true unconditionally.
    /// </summary>
    public bool CheckAble()
    {
        return true;
    }

    /// <summary>
    /// The roll is 0 to 99. A roll above rollRatio grants a stat bonus (0), a roll within 25 at or
    /// below it does nothing (1), and anything lower removes a bonus (2). With rollRatio 35: rolls
    /// 36 to 99 grant, 11 to 35 are neutral and 0 to 10 remove. Below 25 no roll can remove, and at
    /// 99 or more no roll can grant.
    /// </summary>
    public int RollBuff()
    {
        int spawnresult = 0;
        Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        int roll = Random.Range(0, 100);
        if (roll > rollRatio)
        {
            GrantStatRune(playerInteracting.playerNum);
        }
        else if (roll > rollRatio - 25)
        {
            spawnresult = 1;
        }
        else
        {
            RemoveStatRune(playerInteracting.playerNum);
            spawnresult = 2;
        }
        return spawnresult;
    }

}
