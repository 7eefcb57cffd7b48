/*
 * Drives one player's HUD: a health bar and text, currency counts, a respawn prompt, and three
 * rows of icons for shields, charges and AoE. The icons are built from Resources prefabs and
 * tracked in lists. Callers add or remove one icon at a time with the Add methods and clear a row
 * with the RemoveAll methods. Charge and AoE icons are addressed by their index in add order to
 * set their fill. Once four shield icons exist, a higher shield value read from
 * PlayersManagementSystem is shown as a slider with an n/6 label instead of more icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PlayerUI : MonoBehaviour
    {
        public CanvasGroup _Canvas;
        public Image HealthSlider;
        public Text HealthText;
        public GameObject ShieldSlider;
        public Text ShieldText;
        public Transform ShieldHolder;
        public Transform ChargeHolder;
        public Transform AoEHolder;
        public Text CurrencyText;
        public Text BossCurrencyText;
        public RectTransform BossCurrencyHolder;
        public RectTransform CurrencyHolder;
        public GameObject RespawnText;
        /// <summary>
        /// Icons are removed from the front, so the oldest one goes first.
        /// </summary>
        private List<GameObject> ShieldPieces = new List<GameObject>();
        private List<ChargeUI> ChargePieces = new List<ChargeUI>();
        private List<ChargeUI> AoEPieces = new List<ChargeUI>();

        public void SetHealth(int health, int maxhealth)
        {
            // Fill is the health ratio, e.g. 30 of 120 gives 0.25; casting to float keeps integer
            // division from rounding it to 0.
            HealthSlider.fillAmount = (float)health / (float)maxhealth;
            HealthText.text = health.ToString() + "/" + maxhealth.ToString();
        }

        public void RechargeCharge(int chargeNum, float amount)
        {
            // chargeNum indexes ChargePieces in the order AddCharge created them; an index past
            // the end of the list throws.
            ChargePieces[chargeNum].SetFill(amount);
        }

        public void UseCharge(int chargeNum)
        {
            ChargePieces[chargeNum].SetFill(0);
        }

        public void RechargeAoE(int aoeNum, float amount)
        {
            AoEPieces[aoeNum].SetFill(amount);
        }

        public void UseAoE(int aoeNum)
        {
            AoEPieces[aoeNum].SetFill(0);
        }

        public void UpdateCurrency(int num)
        {
            CurrencyText.text = num.ToString();
        }

        public void UpdateBossCurrency(int num)
        {
            BossCurrencyText.text = num.ToString();
        }

        public void CoopMode()
        {
            // Sets the anchored x of both holders to -891; the y for both is taken from
            // CurrencyHolder.
            CurrencyHolder.anchoredPosition = new Vector2(-891.0f, CurrencyHolder.anchoredPosition.y);
            BossCurrencyHolder.anchoredPosition = new Vector2(-891.0f, CurrencyHolder.anchoredPosition.y);
        }

        public void AddShield(bool add, int playerNum)
        {

            if (add == true)
            {
                // Reads the shield value the caller has already updated: with 5 shield and four
                // icons showing, the slider reads 5/6 and no fifth icon is added.
                if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Shield > 4 && ShieldHolder.childCount == 4){
                    
                    ShieldSlider.SetActive(true);
                    ShieldText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Shield.ToString() + "/6";
                }
                else{
                    ShieldSlider.SetActive(false);
                    GameObject i = Instantiate(Resources.Load("UI/PlayerUI/ShieldUIPiece")) as GameObject;
                    i.transform.SetParent(ShieldHolder);
                    // SetParent keeps the world transform by default, which can alter local scale
                    // under a scaled canvas; resetting it to 1 sizes the icon by the holder alone.
                    i.transform.localScale = new	Vector3(1.0f,1.0f,1.0f);
                    ShieldPieces.Add(i);
                }
				
            }
            else
            {
                if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Shield > 4){
                    
                    ShieldSlider.SetActive(true);
                    ShieldText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Shield.ToString() + "/6";
                }
                else if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).Shield == 4){
                    ShieldSlider.SetActive(false);
                }
                else{
                    ShieldSlider.SetActive(false);
                    // The guard makes removing from an empty row do nothing.
                    if (ShieldPieces.Count > 0)
                    {
                        Destroy(ShieldPieces[0]);
                        ShieldPieces.RemoveAt(0);
                    }
                }
            }
        }

        public void RemoveAllShield()
        {
            ShieldSlider.SetActive(false);
            // Destroy takes effect at the end of the frame, so the list can be walked and then
            // cleared in one pass.
            for (int i = 0; i < ShieldPieces.Count; i++)
            {
                Destroy(ShieldPieces[i]);
            }
            ShieldPieces.Clear();
        }

        public void AddCharge(bool add)
        {
            if (add == true)
            {
                GameObject i = Instantiate(Resources.Load("UI/PlayerUI/ChargeUIPiece")) as GameObject;
                i.transform.SetParent(ChargeHolder);
                i.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The ChargeUI component is stored, so the prefab must carry one for
                // RechargeCharge and UseCharge to work.
                ChargePieces.Add(i.GetComponent<ChargeUI>());
            }
            else
            {
                if (ChargePieces.Count > 0)
                {
                    Destroy(ChargePieces[0].gameObject);
                    ChargePieces.RemoveAt(0);
                }
            }
        }

        public void RemoveAllCharges()
        {
            for (int i = 0; i < ChargePieces.Count; i++)
            {
                Destroy(ChargePieces[i].gameObject);
            }
            ChargePieces.Clear();
        }


        public void AddAoE(bool add)
        {
            if (add == true)
            {
                GameObject i = Instantiate(Resources.Load("UI/PlayerUI/AoEUIPiece")) as GameObject;
                i.transform.SetParent(AoEHolder);
                i.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // AoE icons reuse ChargeUI, so RechargeAoE and UseAoE set fill the same way
                // charges do.
                AoEPieces.Add(i.GetComponent<ChargeUI>());
            }
            else
            {
                if (AoEPieces.Count > 0)
                {
                    Destroy(AoEPieces[0].gameObject);
                    AoEPieces.RemoveAt(0);
                }
            }
        }

        public void RemoveAllAoE()
        {
            for (int i = 0; i < AoEPieces.Count; i++)
            {
                Destroy(AoEPieces[i].gameObject);
            }
            AoEPieces.Clear();
        }

        public void RespawnPrompt(bool on)
        {
            // Shows or hides the respawn prompt object directly.
            RespawnText.SetActive(on);
        }
    }
}
