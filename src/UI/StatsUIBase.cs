/*
 * Fills a weapon stats panel. Open stores the weapon and writes its name, rarity color and type
 * label. It then fills a simple view of fill bars and passive icons and a detail view of numeric
 * texts and passive descriptions, and shows the canvas. SimpleCompare and DetailCompare then mark
 * each stat against another weapon through ComparisonTest overloads that set an arrow image or a
 * text color. Open must run before either compare method, since both read the stored weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using static WeaponCreationManager;

namespace UI
{
    public class StatsUIBase : MonoBehaviour
    {
        public Color comparisonGreaterColor;
        public Color comparisonLessColor;
        public Color comparisonEqualColor;

        public CanvasGroup Canvas;

        [Header("Weapon UI")]
        public Text WeaponName;
        public Text Type;

        [Header("Simple UI")]
        public Image DamageSlider;
        /// <summary>
        /// Only the span y - x is used for the damage bar, which divides the DPS by it; for
        /// example, DPS 30 over a 0..60 span fills half.
        /// </summary>
        public Vector2 DamageValues;
        public Image DamageComparison;

        public Image MovementSlider;
        public Image MovementComparison;
        public Vector2 SpeedValues;

        public Image ChargeSlider;
        public Image ChargeComparison;
        public Vector2 ChargeDamageValues;
        /// <summary>
        /// The charge and AoE scores subtract each range's x from the stat and divide by the sum of
        /// the two ranges' y values.
        /// </summary>
        public Vector2 ChargeCooldownValues;

        public Image AoESlider;
        public Image AoEComparison;
        public Vector2 AoEDamageValues;
        public Vector2 AoECooldownValues;

        public Transform PassivesHolder;

        [Header("Detail UI")]
        public Text WeightText;
        public Text DPS;

        public Text Damage;
        public Text Speed;
        public Text Knockback;
        public Text AoEDamage;
        public Text AoECooldown;
        public Text Charges;
        public Text ChargeDamage;
        public Text ChargeCooldown;
        public Text Crit;

        public Transform DetailPassivesHolder;

        public Sprite ComparisonSprite;

        Weapon weapon;

        void Awake()
        {
            // The panel starts hidden; Open and Close toggle alpha, interactable and
            // blocksRaycasts together.
            Canvas.alpha = 0;
        }

        public virtual void Open(Weapon wep, int playerNum)
        {
            weapon = wep;

            WeaponName.text = weapon.Name;
            // The rarity color is picked by the core class's enum index into
            // UI_Manager.RarityColors, so that array needs an entry per class value.
            WeaponName.color = UI_Manager.instance.RarityColors[(int)weapon.Core.Class];

            // The two-handed types get a custom word prefix; every other type prints its enum name
            // followed by the descriptor, for example Light and the descriptor.
            if (weapon.Base.Type == WeaponType.Medium2H)
            {
                Type.text = "Medium " + weapon.descriptor.ToString();
            }
            else if (weapon.Base.Type == WeaponType.Heavy2H)
            {
                Type.text = "Heavy  " + weapon.descriptor.ToString();
            }
            else
            {
                Type.text = weapon.Base.Type.ToString() + " " + weapon.descriptor.ToString();
            }

            SimpleStats(playerNum);

            DetailStats(playerNum);

            Canvas.alpha = 1;
            Canvas.interactable = true;
            Canvas.blocksRaycasts = true;
        }

        public virtual void Close()
        {
            Canvas.alpha = 0;
            Canvas.interactable = false;
            Canvas.blocksRaycasts = false;
        }

        void SimpleStats(int playerNum)
        {
            // A weapon with any bonus crit is credited with an extra tenth of its total damage,
            // whatever the crit size; for example, damage 40 gives crit 4.
            float crit =(weapon.Bonus.Crit > 0 ? (weapon.Core.Damage + weapon.Bonus.Damage) * .1f : 0);
            float damageNorm = (weapon.Core.Damage + weapon.Bonus.Damage + crit - DamageValues.x) / (DamageValues.y - DamageValues.x);
            float moveNorm = (weapon.Base.Speed - SpeedValues.x) / (SpeedValues.y - SpeedValues.x);
            // The charge score adds damage above the range's x to the cooldown saved below the
            // cooldown range's x. For example, damage 12 with x 10 gives 2, and core cooldown 5
            // minus bonus 1 gives 4, which against x 6 gives another 2. That is 4 over
            // ChargeDamageValues.y + ChargeCooldownValues.y.
            float chargeNorm = (weapon.Core.ChargeDamage + weapon.Bonus.ChargeDamage - ChargeDamageValues.x + (ChargeCooldownValues.x - weapon.Core.ChargeCooldown + weapon.Bonus.ChargeCooldown)) / (ChargeDamageValues.y + ChargeCooldownValues.y);
            float aoeNorm = (weapon.Core.AoEDamage + weapon.Bonus.AoEDamage - AoEDamageValues.x + (AoECooldownValues.x - weapon.Core.AoECooldown + weapon.Bonus.AoECooldown)) / (AoEDamageValues.y + AoECooldownValues.y);

            // For the five listed types, the speed score is replaced by a weight class from 1 to
            // 9. Each type owns a band of three, and attack speed picks a step around a pivot: 0.9
            // for Light, 1.0 for Medium, 1.1 for Heavy. For example, Medium at 1.2 gives 4,
            // exactly 1.0 gives 5 and 0.8 gives 6. Other types keep the normalized base speed.
            switch(weapon.Base.Type)
            {
                case WeaponType.Light:
                    if (weapon.Base.AttackSpeed > 0.9f)
                    {
                        moveNorm = 1;
                    }
                    else if (weapon.Base.AttackSpeed < 0.9f)
                    {
                        moveNorm = 3;
                    }
                    else
                    {
                        moveNorm = 2;
                    }
                    break;
                case WeaponType.Medium:
                    if (weapon.Base.AttackSpeed > 1.0f)
                    {
                        moveNorm = 4;
                    }
                    else if (weapon.Base.AttackSpeed < 1.0f)
                    {
                        moveNorm = 6;
                    }
                    else
                    {
                        moveNorm = 5;
                    }
                    break;
                case WeaponType.Medium2H:
                    if (weapon.Base.AttackSpeed > 1.0f)
                    {
                        moveNorm = 4;
                    }
                    else if (weapon.Base.AttackSpeed < 1.0f)
                    {
                        moveNorm = 6;
                    }
                    else
                    {
                        moveNorm = 5;
                    }
                    break;
                case WeaponType.Heavy:
                    if (weapon.Base.AttackSpeed > 1.1f)
                    {
                        moveNorm = 7;
                    }
                    else if (weapon.Base.AttackSpeed < 1.1f)
                    {
                        moveNorm = 9;
                    }
                    else
                    {
                        moveNorm = 8;
                    }
                    break;
                case WeaponType.Heavy2H:
                    if (weapon.Base.AttackSpeed > 1.1f)
                    {
                        moveNorm = 7;
                    }
                    else if (weapon.Base.AttackSpeed < 1.1f)
                    {
                        moveNorm = 9;
                    }
                    else
                    {
                        moveNorm = 8;
                    }
                    break;
            }

            // The damage bar is filled from this player's DPS divided by the damage span. The
            // movement bar divides the weight or speed score by the speed span; for example,
            // weight 6 with SpeedValues 0..9 fills two thirds.
            DamageSlider.fillAmount = WeaponCreationManager.GetWeaponDPS(weapon, playerNum) / (DamageValues.y - DamageValues.x);
            MovementSlider.fillAmount = moveNorm / (SpeedValues.y - SpeedValues.x);
            // WeightText shows the raw score, so types outside the switch show a fractional speed
            // value.
            WeightText.text = moveNorm.ToString();
            ChargeSlider.fillAmount = chargeNorm;
            AoESlider.fillAmount = aoeNorm;

            // All icon slots are hidden first, so icons from a previously shown weapon don't
            // linger; passives beyond the child count are not shown.
            foreach(Transform t in PassivesHolder.transform)
            {
                t.gameObject.SetActive(false);
            }

            if (weapon.Passives != null && weapon.Passives.Count > 0)
            {
                for(int i =0; i < weapon.Passives.Count; i++)
                {
                    if (i >= PassivesHolder.childCount)
                    {
                        break;
                    }

                    GameObject obj = PassivesHolder.GetChild(i).gameObject;
                    obj.GetComponent<Image>().sprite = weapon.Passives[i].Icon;
                    obj.SetActive(true);
                }
            }
        }

        void DetailStats(int playerNum)
        {
            DPS.text = WeaponCreationManager.GetWeaponDPS(weapon, playerNum).ToString("F1");

            // WeaponMasteryCheck's result is read as a percentage bonus, so 20 gives a 1.2
            // multiplier; only the Damage text uses it.
            float masteryMult = 1 + PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(weapon, false) / 100f;

            Damage.text =((weapon.Core.Damage + weapon.Bonus.Damage) * masteryMult).ToString();
            // Base speed is shown times ten with one decimal, so 0.35 becomes 3.5.
            Speed.text = (weapon.Base.Speed * 10).ToString("F1");
            Knockback.text = weapon.Base.Knockback.ToString();
            AoEDamage.text = (weapon.Core.AoEDamage + weapon.Bonus.AoEDamage).ToString();
            // Bonus values are subtracted from cooldowns, so bonuses shorten them, while damage
            // bonuses are added.
            AoECooldown.text = (weapon.Core.AoECooldown - weapon.Bonus.AoECooldown).ToString();
            Charges.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeMax.ToString();
            ChargeCooldown.text = (weapon.Core.ChargeCooldown - weapon.Bonus.ChargeCooldown).ToString();
            ChargeDamage.text = (weapon.Core.ChargeDamage +weapon.Bonus.ChargeDamage).ToString();
           
            Crit.text = weapon.Bonus.Crit.ToString() + "%";




            // The same hide-then-fill pass as the icons, writing each passive's description text.
            foreach (Transform t in DetailPassivesHolder.transform)
            {
                t.gameObject.SetActive(false);
            }

            if (weapon.Passives != null && weapon.Passives.Count > 0)
            {
                for (int i = 0; i < weapon.Passives.Count; i++)
                {
                    if (i >= DetailPassivesHolder.childCount)
                    {
                        break;
                    }

                    GameObject obj = DetailPassivesHolder.GetChild(i).gameObject;
                    obj.GetComponent<Text>().text = weapon.Passives[i].Description;
                    obj.SetActive(true);
                }
            }
        }


        /// <summary>
        /// Only the four bar indicators are updated; the bars themselves keep the shown weapon's
        /// values.
        /// </summary>
        public void SimpleCompare(Weapon other, int playerNum)
        {
            //Weapon Stats-------------------------------------------------------------------------------
            float crit = (weapon.Bonus.Crit > 0 ? (weapon.Core.Damage + weapon.Bonus.Damage) * .1f : 0);
            // Damage is compared by DPS as in the bar, but the speed score is the plain normalized
            // base speed, without the weight-class override that SimpleStats applies.
            float damageNorm = WeaponCreationManager.GetWeaponDPS(weapon, playerNum) / (DamageValues.y - DamageValues.x);
            float moveNorm = (weapon.Base.Speed - SpeedValues.x) / (SpeedValues.y - SpeedValues.x);
            float chargeNorm = (weapon.Core.ChargeDamage + weapon.Bonus.ChargeDamage - ChargeDamageValues.x + (ChargeCooldownValues.x - weapon.Core.ChargeCooldown + weapon.Bonus.ChargeCooldown)) / (ChargeDamageValues.y + ChargeCooldownValues.y);
            float aoeNorm = (weapon.Core.AoEDamage + weapon.Bonus.AoEDamage - AoEDamageValues.x + (AoECooldownValues.x - weapon.Core.AoECooldown + weapon.Bonus.AoECooldown)) / (AoEDamageValues.y + AoECooldownValues.y);

            //Other Stats----------------------------------------------------------------------------------
            float dmgNormOtr = WeaponCreationManager.GetWeaponDPS(other, playerNum) / (DamageValues.y - DamageValues.x);
            float moveNormOtr = (other.Base.Speed - SpeedValues.x) / (SpeedValues.y - SpeedValues.x);
            float chargeNormOtr = (other.Core.ChargeDamage + other.Bonus.ChargeDamage - ChargeDamageValues.x + (ChargeCooldownValues.x - other.Core.ChargeCooldown + other.Bonus.ChargeCooldown)) / (ChargeDamageValues.y + ChargeCooldownValues.y);
            float aoeNormOtr = (other.Core.AoEDamage + other.Bonus.AoEDamage - AoEDamageValues.x + (AoECooldownValues.x - other.Core.AoECooldown + other.Bonus.AoECooldown)) / (AoEDamageValues.y + AoECooldownValues.y);

            // Each call passes the shown weapon first and the other weapon second, so an arrow
            // turns green when the shown weapon scores higher.
            ComparisonTest(damageNorm, dmgNormOtr, DamageComparison);
            ComparisonTest(moveNorm, moveNormOtr, MovementComparison);
            ComparisonTest(chargeNorm, chargeNormOtr, ChargeComparison);
            ComparisonTest(aoeNorm , aoeNormOtr, AoEComparison);
        }


        public void DetailCompare(Weapon other, int playerNum)
        {
            ComparisonTest(WeaponCreationManager.GetWeaponDPS(weapon, playerNum), WeaponCreationManager.GetWeaponDPS(other, playerNum), DPS);

            ComparisonTest(weapon.Core.Damage + weapon.Bonus.Damage, other.Core.Damage + other.Bonus.Damage, Damage);
            ComparisonTest(weapon.Base.Speed, other.Base.Speed, Speed);
            ComparisonTest(weapon.Base.Knockback, other.Base.Knockback, Knockback);
            ComparisonTest(weapon.Core.AoEDamage + weapon.Bonus.AoEDamage, other.Core.AoEDamage + other.Bonus.AoEDamage, AoEDamage);
            // The cooldown arguments are swapped, so a lower cooldown on the shown weapon counts
            // as greater and gets comparisonGreaterColor.
            ComparisonTest(other.Core.AoECooldown - other.Bonus.AoECooldown, weapon.Core.AoECooldown - weapon.Bonus.AoECooldown, AoECooldown);
            ComparisonTest(PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeMax, PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeMax, Charges);
            ComparisonTest(other.Core.ChargeCooldown - other.Bonus.ChargeCooldown, weapon.Core.ChargeCooldown - weapon.Bonus.ChargeCooldown, ChargeCooldown);
            ComparisonTest(weapon.Core.ChargeDamage + weapon.Bonus.ChargeDamage, other.Core.ChargeDamage + other.Bonus.ChargeDamage, ChargeDamage);
            ComparisonTest(weapon.Bonus.Crit, other.Bonus.Crit, Crit);
        }

        /// <summary>
        /// If the first argument is above the second, the arrow is green and flipped 180 degrees
        /// about x. If it is below, the arrow is red and unflipped. If they are equal, the image
        /// gets a blank new sprite, turns white and is squashed to a tenth of its height.
        /// </summary>
        void ComparisonTest(float other, float equipped, Image i)
        {
            if (other > equipped)
            {
                i.sprite = ComparisonSprite;
                i.color = Color.green;
                i.transform.localEulerAngles = new Vector3(180, 0, 0);
                i.transform.localScale = new Vector3(1, 1, 1);
            }
            else if (other < equipped)
            {
                i.sprite = ComparisonSprite;
                i.color = Color.red;
                i.transform.localEulerAngles = new Vector3(0, 0, 0);
                i.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                i.sprite = new Sprite();
                i.color = Color.white;
                i.transform.localEulerAngles = new Vector3(0, 0, 0);
                i.transform.localScale = new Vector3(1, .1f, 1);
            }
        }

        /// <summary>
        /// The same three-way test for texts, using the inspector colors instead of fixed green and
        /// red.
        /// </summary>
        void ComparisonTest(float other, float equipped, Text i)
        {
            if (other > equipped)
            {
                i.color = comparisonGreaterColor;
            }
            else if (other < equipped)
            {
                i.color = comparisonLessColor;
            }
            else
            {
                i.color = comparisonEqualColor;
            }
        }
    }
}
