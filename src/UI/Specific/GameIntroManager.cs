/*
 * Shows the intro canvas for introDuration seconds, ending early when a skip button is pressed,
 * then hides it.
 */
using System.Collections;
using LannoDor;
using UnityEngine;

namespace UI.Specific
{
    // The intro cutscene played before the title screen (Submit or Interact skips it), and the hub's fog colour.
    public class GameIntroManager : MonoBehaviour
    {
        public Color hubFogColor;
        public CanvasGroup IntroCanvas;
        public float introDuration = 5f;

        public IEnumerator StartIntroCutscene()
        {
            IntroCanvas.alpha = 1;

            float time = 0;
            while (time < introDuration)
            {
                // Submit is read only for player 0, while Interact is read for both players.
                if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0)
                    || Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, 0)
                    || Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, 1))
                {
                    // The inputs are reset so the skipping press is not read again after the
                    // intro.
                    Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
                    Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Interact, 0);
                    Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Interact, 1);
                    break;
                }

                // Unscaled time keeps the intro's timer running even when the game's time scale is
                // zero.
                time += Time.unscaledDeltaTime;
                yield return null;
            }

            IntroCanvas.alpha = 0;
        }
    }
}
