using UnityEngine;
using UnityEngine.UI;

namespace UI.Specific
{
    // The boss and mini-boss health bar: shown while the enemy lives, hidden once its health runs out.
    // Its Animation plays when the boss is upgraded (UI_Manager.UpgradeBoss).
    [RequireComponent(typeof(Animation))]
    public class EnemyHealthUI : MonoBehaviour
    {
        public CanvasGroup _Canvas;
        public Image HealthBar;

        void Awake()
        {
            _Canvas.alpha = 0;
        }

        public void SetHealth(float max, float current)
        {
            // A max of 0 or less shows an empty bar instead of dividing by it. At zero health the
            // bar hides.
            HealthBar.fillAmount = max > 0 ? current / max : 0;
            _Canvas.alpha = current > 0 ? 1 : 0;
        }
    }
}
