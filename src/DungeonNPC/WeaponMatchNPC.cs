/*
 * An NPC that rewards a player only when their equipped weapon type matches a weapon it shows at
 * random. Start picks that weapon and prepares the success and failure conversations from
 * PrereqLines. Update replaces the base class's interaction handling for this case: an Interact
 * press starts one of the two conversations. A match uses up a use and grants a reward; a mismatch
 * costs nothing, so the player can swap weapons and try again.
 */
using PlayerItems;
using UnityEngine;

namespace DungeonNPC
{
    public class WeaponMatchNPC : DungeonNPCBase
    {
        private int weapontype;
        private string weaponString;
        [Header("Weapons")]
        public GameObject LightWeapon;
        public GameObject MediumWeapon;
        public GameObject Medium2Weapon;
        public GameObject HeavyWeapon;
        public GameObject Heavy2Weapon;
        [Header("Prereq Convos")]
        public DialogueManager.ConversationLineData[] PrereqLines;
        public DialogueManager.ConversationLineData[] SuccessConvo;
        public DialogueManager.ConversationLineData[] FailureConvo;

        /// <summary>
        /// The shared lines are copied in first. Slot 0 of the failure conversation then gets the
        /// line for the chosen weapon.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            SuccessConvo[0] = PrereqLines[0];
            FailureConvo[1] = PrereqLines[1];
            // Integer Random.Range excludes 5, so each of the five weapons can appear. Exactly one
            // weapon model is activated.
            weapontype = Random.Range(0, 5);
            switch (weapontype)
            {
                case 0:
                    LightWeapon.SetActive(true);
                    FailureConvo[0] = PrereqLines[2];
                    // These strings are compared with the player's weapon type name in Update, so
                    // each must match an enum member name exactly.
                    weaponString = "Light";
                    break;
                case 1:
                    MediumWeapon.SetActive(true);
                    FailureConvo[0] = PrereqLines[3];
                    weaponString = "Medium";
                    break;
                case 2:
                    Medium2Weapon.SetActive(true);
                    FailureConvo[0] = PrereqLines[4];
                    weaponString = "Medium2H";
                    break;
                case 3:
                    HeavyWeapon.SetActive(true);
                    FailureConvo[0] = PrereqLines[5];
                    weaponString = "Heavy";
                    break;
                case 4:
                    Heavy2Weapon.SetActive(true);
                    FailureConvo[0] = PrereqLines[6];
                    weaponString = "Heavy2H";
                    break;
            }
        }

        public override void Update()
        {
            base.Update();
            // The loop stops at whichever is smaller, the touching array or the current player
            // count, so an absent player's slot is never read.
            for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (UI.UI_Manager.instance.DialogueUp)
                {
                    continue;
                }
                // The && binds before the ||s. A player is skipped when neither they nor anyone
                // else is interacting, or when a rune, weapon-swap, pause, options or guide-book
                // screen is open.
                if (!touchingPlayers[i] && !playerInteracting || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Rune || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.WeaponSwap || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Paused || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.Options || UI.UI_Manager.instance.currentState == UI.UI_Manager.UIState.GuideBook)
                {
                    continue;
                }
                // A new conversation starts only while uses remain and neither this NPC nor the
                // dialogue manager is already talking.
                if (Uses > 0 && !UI.UI_Manager.instance._DialogueManager.InConversation() && !inConversation)
                {
                    if (LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i))
                    {
                        // The flag is set before the conversation starts, so later frames see this
                        // NPC as busy and skip the start branch.
                        inConversation = true;
                        UI.UI_Manager.instance.ShowPlayerButton(false, i);
                        animator.SetTrigger(UseAnim);
                        // The check compares type names as strings. For example, a weapon whose
                        // type prints as "Heavy" matches only when weaponString is "Heavy", not
                        // "Heavy2H".
                        if (PlayerItemManager.GameData.CurWeapon[i].Base.Type.ToString() == weaponString)
                        {
                            UI.UI_Manager.instance._DialogueManager.StartConversation(SuccessConvo);
                            Uses--;
                            SelectObject();
                        }
                        else
                        {
                            // A mismatch leaves Uses unchanged, so the player can interact again
                            // after the conversation.
                            UI.UI_Manager.instance._DialogueManager.StartConversation(FailureConvo);
                        }
                    }
                }
                else if (inConversation && !UI.UI_Manager.instance._DialogueManager.InConversation())
                {
                    inConversation = false;
                    UI.UI_Manager.instance.ShowPlayerButton(true, i);
                }
            }
        }

        public override void SelectObject()
        {
            // With range 0-99, 0-19 gives a stat rune, 20-49 cores, 50-74 armor and 75-99 health.
            // For example, 60 grants armor.
            int random = Random.Range(0, 100);
            if (random < -5)
            {
                GrantBossCore();
            }
            else if (random < 20)
            {
                GrantStatRune(playerInteracting.playerNum);
            }
            else if (random < 50)
            {
                GrantCores();
            }
            else if (random < 75)
            {
                GrantArmor();
            }
            else
            {
                GrantHealth();
            }
        }
    }
}
