/*
 * Base behaviour for an interactable dungeon character that players walk up to and talk to, plus
 * reward and penalty helpers. Trigger callbacks record which of up to two players is in range.
 * Update then checks each player and either plays a one-time introduction, plays a return line
 * once Uses is spent, or opens an option dialogue that locks movement and stores the interacting
 * player. While someone is interacting, Submit and Cancel go to virtual A/B handlers and axis
 * events go to HorizontalEvent/VerticalEvent, which subclasses override. A true dialogue choice
 * spends a use and calls SelectObject. The stat-rune helpers draw from static lists shared by
 * every instance, after reseeding from the dungeon seed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LannoDor;

namespace DungeonNPC
{
    public class DungeonNPCBase : MonoBehaviour
    {
        #region Public Variables 
        /// <summary>
        /// Only the Hub value changes behaviour here: it makes the entering player walk to
        /// playerPos.
        /// </summary>
        public NPCType Type;

        /// <summary>
        /// Each true dialogue choice subtracts one; at zero or below the NPC plays only returnConvo
        /// and its map icon is hidden.
        /// </summary>
        public int Uses = 1;
        /// <summary>
        /// Stand point for Hub NPCs; the player walks here and faces along its forward axis.
        /// </summary>
        public Transform playerPos;

        /// <summary>
        /// When Initial is set and SaveKey is not yet in PlayerPrefs, the first interaction plays
        /// initialConvo and writes the key, so later interactions skip it while the key stays
        /// stored.
        /// </summary>
        public bool Initial;
        public string SaveKey;

        [Header("Animations")]
        public Animator animator;

        /// <summary>
        /// Animator parameter names: IdleAnim is a bool set in Start, while AskingAnim and UseAnim
        /// are fired as triggers.
        /// </summary>
        public string IdleAnim;
        public string AskingAnim;
        public string UseAnim;

        [Header("Conversations")]
        public DialogueManager.ConversationLineData[] conversation;
        public DialogueManager.ConversationLineData[] responseConvo;
        public DialogueManager.ConversationLineData[] returnConvo;
        public DialogueManager.ConversationLineData[] initialConvo;
        

        [Header("MapIcon")]
        public GameObject MapIcon;
        #endregion Public Variables 

        #region Private Variables 
        /// <summary>
        /// Closing line shown after a true choice; this class only assigns its Picture, copied from
        /// conversation[0].
        /// </summary>
        protected DialogueManager.ConversationLineData endConvo;
        /// <summary>
        /// Set by the end bark's completion callback; while true, Submit and Cancel go to the
        /// _Special handlers, which close the interaction.
        /// </summary>
        protected bool specialInput;
        /// <summary>
        /// Tracks the short non-option conversations (initial and return) so the prompt button is
        /// shown again once the dialogue manager reports they ended.
        /// </summary>
        protected bool inConversation;
        /// <summary>
        /// Indexed by PlayerController.playerNum, so only players 0 and 1 fit.
        /// </summary>
        protected bool[] touchingPlayers = new bool[2];
       
        /// <summary>
        /// Null when nobody is interacting; Unity's object-to-bool conversion lets it act as the
        /// interaction flag in Update and the axis handlers.
        /// </summary>
        protected PlayerController playerInteracting;
        /// <summary>
        /// Static, so every NPC instance reads and changes the same lists; RemoveStatRune briefly
        /// edits StatBonuses.
        /// </summary>
        protected static List<PlayerItems.PassiveBonus> PassiveRunes = new List<PlayerItems.PassiveBonus>();
        protected static List<PlayerItems.StatBonus> StatBonuses = new List<PlayerItems.StatBonus>();
        
        private static bool statRunesSet = false;
        #endregion Private Variables 

        protected virtual void Awake()
        {
            // Axis events stay subscribed for the object's lifetime and are filtered later by
            // playerInteracting.
            Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
            Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);
         
            // PopulateRunes refills the shared lists before Setup runs, so an override of Setup
            // sees them filled.
            if (!statRunesSet)
            {
                PopulateRunes();
            }

            Setup();
        }

        protected virtual void Start()
        {
            animator.SetBool(IdleAnim, true);
        }
      
        public virtual void Update()
        {
            // The bound is the smaller of the array size (2) and the active player count.
            for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (touchingPlayers[i] || playerInteracting)
                {
                    // If a player is recalling or attacking, or any of these menus is open, the
                    // NPC ignores that player this frame.
                    if (PlayersManagementSystem.instance.GetPlayerController(i).GetIsRecalling() || PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking()
                    || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Rune || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.WeaponSwap
                    || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Paused || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Options
                    || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.GuideBook)
                    {
                        continue;
                    }


                    // Once someone is interacting, Submit and Cancel from player 0 drive the
                    // dialogue, whichever player index passed the checks.
                    if (playerInteracting)
                    {
                        ButtonInput();
                    }
                    else if (UI.UI_Manager.instance.DialogueUp == false && Initial && !PlayerPrefs.HasKey(SaveKey))
                    {
                        // The first Interact press starts initialConvo and saves the key at once,
                        // so leaving mid-dialogue still counts as seen.
                        if (!inConversation)
                        {
                            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                            {
                                inConversation = true;
                                UI.UI_Manager.instance.ShowPlayerButton(false, i);
                                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, i);
                                UI.UI_Manager.instance._DialogueManager.StartConversation(this.initialConvo);
                                this.animator.SetTrigger(this.UseAnim);
                                PlayerPrefs.SetInt(SaveKey, 1);
                            }
                        }
                        else if (inConversation == true && UI.UI_Manager.instance._DialogueManager.InConversation() == false)
                        {
                            inConversation = false;
                            UI.UI_Manager.instance.ShowPlayerButton(true, i);
                        }
                    }
                    else if (UI.UI_Manager.instance.DialogueUp == false && Uses <= 0)
                    {
                        if (!inConversation)
                        {
                            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                            {
                                inConversation = true;
                                UI.UI_Manager.instance.ShowPlayerButton(false, i);
                                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
                                UI.UI_Manager.instance._DialogueManager.StartConversation(this.returnConvo);
                                this.animator.SetTrigger(this.UseAnim);
                            }
                        }
                        else if (inConversation == true && UI.UI_Manager.instance._DialogueManager.InConversation() == false)
                        {
                            inConversation = false;
                            UI.UI_Manager.instance.ShowPlayerButton(true, i);
                        }
                    }
                    else if (UI.UI_Manager.instance.DialogueUp == false && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                    {
                        PlayerEnter(i);
                        EnterSelect(i);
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

            // Any positive axis value passes true; zero and negative values pass false, e.g. 0.3
            // gives true and -0.7 gives false.
            HorizontalEvent(action.GetAxis() > 0);
        }

        public void VerticalInput(Rewired.InputActionEventData action)
        {
            if (!playerInteracting)
            {
                return;
            }

            VerticalEvent(action.GetAxis() > 0);
        }

        private void ButtonInput()
        {
            // Submit is tested first, so if Submit and Cancel both register in one frame only the
            // Submit handler runs; the handled input is then cleared so it is not read again next
            // frame.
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
        }

        private void PlayerEnter(int playerNum)
        {
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_UI_NPC_Dialogue_Open();
            }

            UI.UI_Manager.instance.lastselect = null;
            // The ObjectSelect state and the disabled movement hold until PlayerLeave restores
            // them.
            UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.ObjectSelect;
            UI.UI_Manager.instance.ShowPlayerButton(false, playerNum);

            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            this.playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);

            if (Type == NPCType.Hub)
            {
                // Hub NPCs walk the player to playerPos, aiming one unit along its forward
                // direction.
                PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(this.playerPos.position, string.Empty, 0, this.playerPos.position + this.playerPos.forward, false, new Vector3(), null, false);
            }

            ResetAInput();
            // CheckAble's result goes to the option bark, and DialogCallback receives the player's
            // answer.
            UI.UI_Manager.instance._DialogueManager.StartOptionBark(this.conversation, CheckAble(), DialogCallback);
            this.animator.SetTrigger(this.AskingAnim);
        }

        /// <summary>
        /// Requires playerInteracting to be set, because its playerNum picks which prompt button to
        /// show; the field is cleared last.
        /// </summary>
        public void PlayerLeave()
        {
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_UI_NPC_Dialogue_Close();
            }

            ResetBInput();

            PlayersManagementSystem.instance.EnableAllPlayersMovement();
            UI.UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
            UI.UI_Manager.instance.currentState = UI.UI_Manager.UIState.None;
            EventSystem.current.SetSelectedGameObject(null);

            playerInteracting = null;
        }

        public void PopulateRunes()
        {
            // StatBonuses is a separate list filled element by element, so removing and
            // reinserting entries later leaves the master list unchanged.
            DungeonNPCBase.StatBonuses.Clear();

            for (int i = 0; i < PlayerItems.PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST.Count; i++)
            {
                DungeonNPCBase.StatBonuses.Add(PlayerItems.PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST[i]);
            }

            // FindAll returns a new list holding only the entries with AllowInBuild set.
            DungeonNPCBase.PassiveRunes = PlayerItems.PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(obj => obj.AllowInBuild);
        }

        public void DialogCallback(bool choice)
        {
            if (choice)
            {
                // A true answer spends one use, runs SelectObject, then shows endConvo; its
                // completion callback sets specialInput so the next Submit or Cancel closes the
                // interaction.
                Uses--;

                SelectObject();

                if(Uses <= 0 && MapIcon != null)
                {
                    MapIcon.SetActive(false);
                }

                this.endConvo.Picture = this.conversation[0].Picture;
                UI.UI_Manager.instance._DialogueManager.StartOptionEndBark(endConvo, () => specialInput = true);
            }
            else
            {
                PlayerLeave();
                LeaveSelect();
            }
        }

        public void SetSeed()
        {
            // The post-increment gives each call the next seed in sequence: with seed 100 and
            // seedindex 3 this sets 103 and leaves seedindex at 4.
            Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        }

        public void GrantCores()
        {
            // The int overload excludes the upper bound, so payment is 4 to 7.
            int payment = Random.Range(4, 8);
            UI.UI_Manager.instance._NotificationUI.Notification("+" + payment + " Cores", 0);
            StartCoroutine(PayCores(payment));
        }

        /// <summary>
        /// Spawns one currency pickup every 0.25 seconds for i from 0 through payment, at this
        /// object's local x and z and a height of 1.5.
        /// </summary>
        private IEnumerator PayCores(int payment)
        {
            for (int i = 0; i <= payment; i++)
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Currency"), new Vector3(this.transform.localPosition.x, 1.5f, this.transform.localPosition.z), Quaternion.identity);

                yield return new WaitForSeconds(.25f);
            }
        }


        public void GrantBossCore()
        {
            DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Currency_Boss"), new Vector3(this.transform.localPosition.x, 1.5f, this.transform.localPosition.z), Quaternion.identity);
            UI.UI_Manager.instance._NotificationUI.Notification("+1 Ultra Core", 0);
        }

        public void GrantArmor()
        {
            // Gives a value from 0 to 99; below 10 is a 10% chance of two shields placed
            // forward-right and forward-left, otherwise one shield forward-right.
            int random = Random.Range(0, 100);

            if (random < 10)
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(this.transform.localPosition.x, 1.75f, this.transform.localPosition.z) + this.transform.forward + this.transform.right, Quaternion.identity);
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(this.transform.localPosition.x, 1.75f, this.transform.localPosition.z) + this.transform.forward - this.transform.right, Quaternion.identity);
            }
            else
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(this.transform.localPosition.x, 1.75f, this.transform.localPosition.z) + this.transform.forward + this.transform.right, Quaternion.identity);
            }
        }

        public void GrantHealth()
        {
            DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"), new Vector3(this.transform.localPosition.x, 1.75f, this.transform.localPosition.z) + this.transform.forward + this.transform.right, Quaternion.identity);
        }

        /// <summary>
        /// Reseeds first, so the rune drawn depends on the dungeon seed and on how many seeded
        /// draws came before.
        /// </summary>
        public void GrantStatRune(int playerNum, UnityEngine.Events.UnityAction<PlayerItems.StatBonus, int> callback = null)
        {
            SetSeed();

            PlayerItems.StatBonus bonus;

            // With a health bonus below 2, any index can be drawn; otherwise index 0 is excluded,
            // e.g. Count 8 gives Range(1, 8), indexes 1 to 7.
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum)._BonusStats.HealthMax < 2)
            {
                bonus = StatBonuses[Random.Range(0, StatBonuses.Count)];
            }
            else
            {
                bonus = StatBonuses[Random.Range(1, StatBonuses.Count)];
            }

            // With 2 or more charge bonuses, drawing the element at index 2 is replaced by index 5
            // or 6 (upper bound excluded), so the list needs at least 7 entries.
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum)._BonusStats.Charges >= 2)
            {
                if (bonus == StatBonuses[2])
                {
                    bonus = StatBonuses[Random.Range(5, 7)];
                }
            }

            string stat;
            stat = bonus.DisplayName.ToString();

            // The notice reads Decreased for the two cooldown types and Increased for every other
            // stat.
            if (bonus.Type == PlayerData.PlayerManager.BaseStatType.ChargeCooldown || bonus.Type == PlayerData.PlayerManager.BaseStatType.AoECooldown)
            {
                // The notice and the shrine record use playerInteracting's number rather than
                // playerNum, so playerInteracting must be set when this runs.
                UI.UI_Manager.instance._NotificationUI.Notification(stat + " Decreased", playerInteracting.playerNum);
            }
            else
            {
                UI.UI_Manager.instance._NotificationUI.Notification(stat + " Increased", playerInteracting.playerNum);
            }

            PlayersManagementSystem.instance.GetPlayerManager(playerNum).AddStatBonus(bonus, true, true);

            // The grant is recorded in ShrineManager's per-player effect list with add set to
            // true.
            Shrines.ShrineEffect shrineEffect = new Shrines.ShrineEffect() { r = bonus, add = true };
            Shrines.ShrineManager.ShrineEffects[playerInteracting.playerNum].Add(shrineEffect);

            BuffSound();

            if (callback != null)
            {
                callback.Invoke(bonus, playerNum);
            }
        }

        public void RemoveStatRune(int playerNum)
        {
            SetSeed();

            PlayerItems.StatBonus chargeRune = null;
            int chargeIndex = -1;

            // With one or fewer charges available, the Charge rune is taken out of the shared list
            // so it cannot be drawn, then put back at the same index at the end, which keeps the
            // fixed indexes used by GrantStatRune stable.
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).GetChargesAvailable() <= 1)
            {
                // If there is no Charge entry, Find gives null and IndexOf gives -1; chargeRune
                // stays null, so nothing is reinserted.
                chargeRune = StatBonuses.Find(val => val.Keycode == "Charge");
                chargeIndex = StatBonuses.IndexOf(chargeRune);
                StatBonuses.Remove(chargeRune);
            }

            PlayerItems.StatBonus bonus = StatBonuses[Random.Range(0, StatBonuses.Count)];
            string stat = bonus.DisplayName.ToString();

            // The wording is the reverse of GrantStatRune because this applies the bonus with add
            // set to false.
            if (bonus.Type == PlayerData.PlayerManager.BaseStatType.ChargeCooldown || bonus.Type == PlayerData.PlayerManager.BaseStatType.AoECooldown)
            {
                UI.UI_Manager.instance._NotificationUI.Notification(stat + " Increased", playerInteracting.playerNum);
            }
            else
            {
                UI.UI_Manager.instance._NotificationUI.Notification(stat + " Decreased", playerInteracting.playerNum);
            }

            PlayersManagementSystem.instance.GetPlayerManager(playerNum).AddStatBonus(bonus, false, true);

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
            // If the Player has entered the trigger area
            if (other.tag == "Player")
            {
                // playerNum must be 0 or 1 to index touchingPlayers.
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
                UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
            }
        }

        void OnTriggerExit(Collider other)
        {
            // If the Player has left the trigger area
            if (other.tag == "Player")
            {
                UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
            }
        }

        public void ResetAInput()
        {
            // Clears Unity's legacy input axes as well as the Submit action for player 0.
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
        }

        public void ResetBInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
        }

        /// <summary>
        /// Hook for subclasses; it runs at the end of Awake, after the shared rune lists are
        /// filled.
        /// </summary>
        public virtual void Setup()
        {
        }

        public virtual void HorizontalEvent(bool dir)
        {
        }

        public virtual void VerticalEvent(bool dir)
        {
        }

        /// <summary>
        /// The default A press skips ahead in the current dialogue text.
        /// </summary>
        public virtual void AButton()
        {
            UI.UI_Manager.instance._DialogueManager.ForceSkipText();
        }

        /// <summary>
        /// After the end bark, A stops the dialogue, releases the player and runs LeaveSelect, then
        /// clears specialInput so the next visit starts with the normal handlers.
        /// </summary>
        public virtual void AButton_Special()
        {
            UI.UI_Manager.instance._DialogueManager.StopDialogue();
            PlayerLeave();
            LeaveSelect();
            specialInput = false;
        }

        public virtual void BButton()
        {
            return;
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
        }

        /// <summary>
        /// Passed to StartOptionBark when the dialogue opens; the base NPC always returns true.
        /// </summary>
        public virtual bool CheckAble()
        {
            return true;
        }
    }
}
