using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    // One beam charge or AoE piece of the HUD: its fill shows how far it has recharged (0 used, 1 ready).
    public class ChargeUI : MonoBehaviour
    {
        public Image Fill;

        public void SetFill(float amount)
        {
            Fill.fillAmount = amount;
        }
    }
}
