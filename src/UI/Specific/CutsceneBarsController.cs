using UnityEngine;

namespace UI.Specific
{
    // The black letterbox bars shown during cutscenes (portal entries, boss intros).
    public class CutsceneBarsController : MonoBehaviour
    {
        public CanvasGroup Bars;

        bool showing;
        public bool isShowing { get { return showing; } }

        /// <summary>
        /// Hidden from the start, so the bars only appear through Show.
        /// </summary>
        void Awake()
        {
            Bars.alpha = 0;
        }

        public void Show()
        {
            showing = true;
            Bars.alpha = 1;
        }

        public void Hide()
        {
            showing = false;
            Bars.alpha = 0;
        }
    }
}
