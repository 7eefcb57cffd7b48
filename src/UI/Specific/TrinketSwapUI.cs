/*
 * Show fills both columns and opens the canvas. From then on, Update polls Submit and Cancel each
 * frame for player 0 only and passes the choice to the swap object. Leave then hides the screen
 * and hands control back to UI_Manager. Each input is reset once it has been handled, so one press
 * is acted on once.
 */
using LannoDor;
using PlayerItems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Specific
{
    // The trinket swap screen: the equipped trinket beside the offered one. Submit takes the offered trinket, Cancel leaves it.
    public class TrinketSwapUI : MonoBehaviour
    {
        public CanvasGroup Canvas;

        [Header("Equipped")]
        public Text CurrentDescription;
        public Text CurrentBonus;
        public Image CurrentIcon;

        [Header("Offered")]
        public Text SwapDescription;
        public Text SwapBonus;
        public Image SwapIcon;

        /// <summary>
        /// Show sets this and Leave clears it. The check in Update skips it when it is null or its
        /// object has been destroyed.
        /// </summary>
        TrinketSwapObj swapObj;
        bool isOpen;

        void Awake()
        {
            SetCanvas(false);
        }

        public void Show(TrinketBonus cur, TrinketBonus swap, TrinketSwapObj obj)
        {
            swapObj = obj;

            SetTrinket(cur, CurrentDescription, CurrentBonus, CurrentIcon);
            SetTrinket(swap, SwapDescription, SwapBonus, SwapIcon);

            SetCanvas(true);
            isOpen = true;
        }

        void Update()
        {
            // While the screen is closed, Update ignores all input.
            if (!isOpen)
            {
                return;
            }

            // Submit is checked before Cancel, so if both are pressed in the same frame, the swap
            // is taken.
            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
            {
                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
                if (swapObj)
                {
                    swapObj.Swap();
                }
                Leave();
            }
            else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
            {
                Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
                if (swapObj)
                {
                    swapObj.Cancel();
                }
                Leave();
            }
        }

        void Leave()
        {
            isOpen = false;
            swapObj = null;
            SetCanvas(false);
            // Clears the input axes and the UI selection so that a button still held does not
            // carry into the next screen.
            Input.ResetInputAxes();
            EventSystem.current.SetSelectedGameObject(null);
            UI_Manager.instance.ReturnFromTrinketSwap();
        }

        /// <summary>
        /// A null trinket, such as an empty equipped slot, blanks its column and clears its icon.
        /// </summary>
        void SetTrinket(TrinketBonus trinket, Text description, Text bonus, Image icon)
        {
            description.text = trinket != null ? trinket.Description : string.Empty;
            bonus.text = trinket != null ? trinket.Bonus : string.Empty;
            icon.sprite = trinket != null ? trinket.Icon : null;
        }

        void SetCanvas(bool on)
        {
            Canvas.alpha = on ? 1 : 0;
            // Alpha 0 alone would still let the hidden panel take clicks, so interactable and
            // blocksRaycasts are switched along with it.
            Canvas.interactable = on;
            Canvas.blocksRaycasts = on;
        }
    }
}
