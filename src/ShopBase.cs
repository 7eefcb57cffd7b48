/*
 * Base for NPC vendors. A player standing in the trigger presses Interact; the shop then freezes
 * movement, walks that player to playerPos and opens a yes/no bark. A yes decrements Stock, calls
 * SelectObject to charge for and apply the item, and shows boughtConvo. When that bark ends,
 * specialInput is set, so the next Submit closes the session through AButton_Special. Cost is
 * adjusted once in Awake, before the subclass Setup hook, and subclasses override the virtual
 * hooks to supply the item effect, availability checks and extra input.
 */
using UnityEngine;
using UI;
using DungeonData;
using DralaVia.Pooling;
using Rewired;
using UnityEngine.Events;
using LannoDor;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopBase : MonoBehaviour {
    /// <summary>
    /// Selects which price scaling Awake applies.
    /// </summary>
    public enum VendorType
    {
        Map,
        HealthShield,
        Tonic
    }

    public VendorType vendorType = VendorType.Map;
    public Transform playerPos;

    public int Stock = 1;
    public int Cost;
    public string itemName;

    [Header("Animations")]
    public Animator animator;
    public string IdleAnim;
    public string TalkingAnim;
    public string BoughtAnim;
    public string OutStockAnim;

    [Header("Conversations")]
    public DialogueManager.ConversationLineData[] conversation;
    public DialogueManager.ConversationLineData boughtConvo;
    public DialogueManager.ConversationLineData[] outOfStockConvo;
    /// <summary>
    /// Set once the bought bark finishes; it routes the next Submit or Cancel to the _Special
    /// handlers, and AButton_Special clears it again.
    /// </summary>
    protected bool specialInput = false;
    /// <summary>
    /// Non-null only from a PlayerEnter with stock until PlayerLeave. While set, Update sends
    /// button input to ButtonInput and the axis listeners forward to the direction hooks.
    /// </summary>
    protected PlayerController playerInteracting;

    /// <summary>
    /// Per-purchase price increase for subclasses to apply; Awake sets it to zero when a guard seal
    /// is present.
    /// </summary>
    protected int addCost = 2;

    /// <summary>
    /// One flag per player index, 0 and 1, kept up to date by the trigger callbacks.
    /// </summary>
    private bool[] touchingPlayers = new bool[2] { false, false };

    protected virtual void Awake()
    {
        LannoDor.Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
        LannoDor.Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);
        // The seal counts if player 0 has it, or if player 1 has it in co-op. The 20% discount is
        // rounded: Cost 10 becomes 8, and Cost 3 becomes 2.4, which rounds to 2.
        if (PlayersManagementSystem.instance.GetPlayerManager(0).hasGuardSeal ||
            (PlayerData.PlayerDataManager.coopMode && PlayersManagementSystem.instance.GetPlayerManager(1).hasGuardSeal))
        {
            this.Cost = Mathf.RoundToInt(Cost * 0.8f);
            addCost = 0;
        }
        if(vendorType == VendorType.HealthShield)
        {
            // The discount is applied first, so scaling works on the discounted price: Cost 10 at
            // difficulty 3 becomes 10 + (int)(10*3*0.2) = 16.
            Cost += (int)(Cost * ((int)PlayerData.PlayerDataManager._CurrentDifficulty) * 0.2f);
        }
        else if (vendorType == VendorType.Tonic)
        {
            // Scales by tonics already bought this run: Cost 10 after 2 tonics becomes 10 +
            // (int)(10*2*0.3) = 16.
            Cost += (int)(Cost * (PlayerData.PlayerDataManager.TonicsThisRun) * 0.3f);
        }
        else if(vendorType == 0)
        {
            Cost += (int)(Cost * ((int)PlayerData.PlayerDataManager._CurrentDifficulty) * 0.2f);
        }
        Setup();
    }

    protected void Start()
    {
        this.animator.SetBool(IdleAnim, true);
    }

    public virtual void Update()
    {
        // Bounded both by the two touch flags and by the current player count.
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; ++i)
        {
            // && binds tighter than ||, so a player is skipped when it is neither touching the
            // shop nor is any interaction underway, or when player i is recalling or attacking, or
            // when a blocking UI state or conversation is active.
            if (!touchingPlayers[i] && playerInteracting == null
                || PlayersManagementSystem.instance.GetPlayerController(i).GetIsRecalling()
                || PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking()
                || UI_Manager.instance.currentState == UI_Manager.UIState.Rune
                || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap
                || UI_Manager.instance.currentState == UI_Manager.UIState.Paused
                || UI_Manager.instance.currentState == UI_Manager.UIState.Options
                || UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook
                || UI_Manager.instance._DialogueManager.InConversation())
            {
                continue;
            }
            else if (playerInteracting != null)
            {
                ButtonInput();
            }
            else if ((!UI_Manager.instance.DialogueUp && Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i)))
            {
                PlayerEnter(i);
                if (Stock > 0)
                {
                    EnterSelect(i);
                }
            }
        }
    }

    public void HorizontalInput(Rewired.InputActionEventData action)
    {
        if (playerInteracting == null)
        {
            return;
        }

        // A positive axis maps to true; zero or negative maps to false.
        HorizontalEvent(action.GetAxis() > 0);
    }

    public virtual void HorizontalEvent(bool dir)
    {
    }

    public void VerticalInput(Rewired.InputActionEventData action)
    {
        if (playerInteracting == null)
        {
            return;
        }

        VerticalEvent(action.GetAxis() > 0);
    }

    public virtual void VerticalEvent(bool dir)
    {
    }

    private void ButtonInput()
    {
        // Both buttons are read for the interacting player's number, and Submit wins if both fire
        // in the same frame.
        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, playerInteracting.playerNum))
        {
            if(!specialInput)
            {
                AButton();
            }
            else
            {
                //Fix for dialogue coming up before animation is over
                AButton_Special();
            }
            // ResetAInput clears Unity's input axes and the Submit action of player 0.
            ResetAInput();
        }
        else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, playerInteracting.playerNum))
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
    }

    private void PlayerEnter(int playerNum)
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_UI_NPC_Dialogue_Open();
        }
        if (Stock <= 0)
        {
            // Clears this player's Submit state before the out-of-stock conversation starts.
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, playerNum);
            UI_Manager.instance._DialogueManager.StartConversation(outOfStockConvo, null, 0);
            animator.SetTrigger(OutStockAnim);
        }
        else
        {
            UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
            UI_Manager.instance.ShowPlayerButton(false, playerNum);
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            // Assigned before the walk so the next line can read playerNum. The player walks to
            // playerPos and faces along its forward direction.
            playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);
            PlayersManagementSystem.instance.GetPlayerController(playerInteracting.playerNum).WalkToPosition(playerPos.position, string.Empty, 0, playerPos.position + playerPos.transform.forward);
            ResetAInput();
            // Passing CheckAble's result tells the bark whether buying is possible; the answer
            // comes back through DialogCallback.
            UI_Manager.instance._DialogueManager.StartOptionBark(conversation, CheckAble(), DialogCallback);
            animator.SetTrigger(TalkingAnim);
        }
    }

    /// <summary>
    /// Reads playerInteracting.playerNum, so it must run before the field is cleared at the end.
    /// </summary>
    public void PlayerLeave()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_UI_NPC_Dialogue_Close();
        }
        ResetBInput();
        PlayersManagementSystem.instance.EnableAllPlayersMovement();
        UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
        EventSystem.current.SetSelectedGameObject(null);
        UI_Manager.instance.currentState = UI_Manager.UIState.None;
        EventSystem.current.SetSelectedGameObject(null);
        playerInteracting = null;
    }

    public void DialogCallback(bool choice)
    {
        if (choice)
        {
            // Decremented before SelectObject, so overrides see the stock left after this sale, as
            // ShieldShop's dialogue does.
            Stock--;
            SelectObject();
            // The callback runs when the bought bark finishes and switches button handling to the
            // _Special path.
            UI_Manager.instance._DialogueManager.StartOptionEndBark(boughtConvo, () => {
                specialInput = true;
            });
            animator.SetTrigger(BoughtAnim); 
        }
        else
        {
            PlayerLeave();
            LeaveSelect();
        }
    }

    public void SetSeed()
    {
        // Uses seed plus the current index, then increments the index, so consecutive calls get
        // consecutive seeds.
        UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Indexes by PlayerController.playerNum, so any object tagged Player must carry a
            // PlayerController.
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

    public void ResetAInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Submit, 0);
    }

    public void ResetBInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Cancel, 0);
    }

    public virtual void Setup()
    {
    }

    public virtual void AButton()
    {
        UI_Manager.instance._DialogueManager.ForceSkipText();
    }

    public virtual void AButton_Special()
    {
        //Only used if all done
        UI_Manager.instance._DialogueManager.StopDialogue();
        this.PlayerLeave();
        this.LeaveSelect();
        specialInput = false;
    }

    public virtual void BButton()
    {
       
    }

    public virtual void BButton_Special()
    {
    }

    public virtual void EnterSelect(int playerNum)
    {
    }

    public virtual void LeaveSelect()
    {
    }

    public virtual void SelectObject()
    {
        // Deducts the price by passing a negative amount to player 0's CurrencyPickup; CheckAble
        // also reads player 0's currency.
        PlayersManagementSystem.instance.GetPlayerManager(0).CurrencyPickup(-Cost);
    }

    public virtual bool CheckAble()
    {
        // An equal amount is affordable: Currency 8 against Cost 8 returns true.
        if(PlayersManagementSystem.instance.GetPlayerManager(0).Currency >= this.Cost)
        {
            return true;
        }
        return false;
    }
}
