/*
 * Show records who to notify and which player's input to read. It then fills the base panel with
 * the offered weapon and compares it with the equipped one. From then on, Update polls that
 * player's Submit and Cancel, tells each swap object that was given (dungeon, hub or both) the
 * result, and Leave closes the panel and returns control to UI_Manager.
 */
using LannoDor;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Specific
{
    // The weapon swap screen: the offered weapon's stats compared with the equipped one's. Submit takes the weapon, Cancel leaves it.
    public class WeaponSwapUI : StatsUIBase
    {
        WeaponSwapObj swapObj;
        HubWeaponSwap hubSwapObj;
        /// <summary>
        /// The player whose input is read. It comes from Show, unlike the trinket screen, which
        /// always reads player 0.
        /// </summary>
        int playerNum;
        bool isOpen;

        public void Show(WeaponCreationManager.Weapon cur, WeaponCreationManager.Weapon swap, WeaponSwapObj obj, HubWeaponSwap hubObj, int playerNum)
        {
            swapObj = obj;
            hubSwapObj = hubObj;
            this.playerNum = playerNum;

            // The offered weapon is opened first, and the equipped weapon is passed to both
            // compare calls.
            Open(swap, playerNum);
            SimpleCompare(cur, playerNum);
            DetailCompare(cur, playerNum);

            isOpen = true;
        }

        void Update()
        {
            if (!isOpen)
            {
                return;
            }

            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, playerNum))
            {
                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, playerNum);
                // The two swap objects are checked separately, so each non-null one is told. Null
                // ones are skipped, whether they were never given or were destroyed.
                if (swapObj)
                {
                    swapObj.Swap();
                }
                if (hubSwapObj)
                {
                    hubSwapObj.Swap();
                }
                Leave();
            }
            else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, playerNum))
            {
                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, playerNum);
                if (swapObj)
                {
                    swapObj.Cancel();
                }
                if (hubSwapObj)
                {
                    hubSwapObj.Cancel();
                }
                Leave();
            }
        }

        void Leave()
        {
            isOpen = false;
            swapObj = null;
            hubSwapObj = null;
            // Close comes from StatsUIBase and hides the panel that Open filled.
            Close();
            Input.ResetInputAxes();
            EventSystem.current.SetSelectedGameObject(null);
            UI_Manager.instance.ReturnFromWeaponSwap();
        }
    }
}
