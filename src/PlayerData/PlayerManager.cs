/*
 * Holds one player's stats, health, shield, currency, beam charges and area (AoE) charges, and
 * pushes stat changes out to the player controller, the UI and audio. Stats live in three groups
 * (base, bonus, weapon), and the public properties combine them on every read, so percentage
 * bonuses scale the weapon value instead of being stored as results. Writes go through
 * Set_BaseStat, which overwrites a group value, or Change_BaseStat, which adds to it; both then
 * copy derived values into the controller and the debug fields. Damage enters through LoseHealth,
 * which filters blocked hits, drains shield before health, starts the flash timer and fires
 * thorns, while Change_BaseStat decides death when health plus shield reaches zero. Beam and AoE
 * charges are spent by the Lose methods and refilled by one self-chaining coroutine each. Awake
 * must run first because it registers the player number that most other methods use to find the
 * controller.
 */
using PlayerData;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace PlayerData
{
    //This manages all the player data (stats,attacks,persistant bonuses)
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// Serializable so the values show in the Inspector. These are only starting values:
        /// BaseStatSetup overwrites them with its own numbers (health 4, dash cooldown 0.75, one
        /// charge, luck 1).
        /// </summary>
        [System.Serializable]
        public class PlayerBaseStats
        {
            public int HealthMax = 4;
            public int Charges = 1;
            public float DashCooldown = 1f;
            public float Luck = 1f;
        }
        /// <summary>
        /// Adjustments from items and shrines. Most fields are percentages applied to the matching
        /// weapon stat by the properties below, so Damage 25 turns weapon damage 8 into 10.
        /// HealthMax, Charges, Crit and Luck are added as flat amounts instead.
        /// </summary>
        [System.Serializable]
        public class PlayerBonusStats
        {
            public int HealthMax;
            public float Damage;
            public float Crit;
            public float Speed;
            public float AoEDamage;
            public float AoECooldown;
            public int Charges;
            public float ChargeDamage;
            public float ChargeCooldown;
            public float Luck;
        }
        /// <summary>
        /// Values of the equipped weapon, written by WeaponStatSetup. These are the base figures
        /// the bonus percentages scale, and the knockback and attack speed items add to them
        /// directly.
        /// </summary>
        [System.Serializable]
        public class WeaponStats
        {
            public float AttackSpeed;
            public float Speed;
            public float Knockback;
            public float Damage;
            public float Crit;
            public float AoEDamage;
            public float AoECooldown;
            public float ChargeDamage;
            public float ChargeCooldown;
        }
        //Beam Charging
        public class ChargeObj
        {
            /// <summary>
            /// Position of this slot in the charge list and the slot number the UI redraws. Charge
            /// runs from 0 to 100, where 100 means ready to fire.
            /// </summary>
            public int index;
            public float Charge;

            /// <summary>
            /// A charge is usable only when full. A slot at 99.9 still counts as unavailable, so a
            /// partly drained or partly refilled slot cannot be fired.
            /// </summary>
            public bool IsAvailable
            {
                get
                {
                    if (Charge >= 100)
                        return true;
                    return false;
                }
            }
        }

        /// <summary>
        /// Static flags shared by every PlayerManager instance and by other systems. Awake clears
        /// DoubleBoss, BossActivated and GameOver, so creating any player resets them for all
        /// players.
        /// </summary>
        public static bool DoubleBoss;
        public static bool BossActivated;
        public static bool ChallengeShrineActivated;
        /// <summary>
        /// Set by LoseHealth when a hit lands while a challenge shrine is active; no method in this
        /// class clears it.
        /// </summary>
        public static bool ChallengeDamagetaken;
        /// <summary>
        /// Set by LoseHealth during a boss fight; BossDeadDelay shows the Perfect notification only
        /// while it is still false.
        /// </summary>
        public static bool BossDamageTaken;
        public static bool GameOver;
        /// <summary>
        /// Set at the end of LoseHealth for hits that pass every filter; NugBuddy hits and respawn
        /// transfers return before reaching that line.
        /// </summary>
        public static bool HasTakenDamageDuringARun;
        public static bool KickstarterRoomTeleporterIsActivated;

        /// <summary>
        /// Passive flags set from outside through the matching public properties. LoseHealth,
        /// DashShield, Regen, SuperThorns and WeaponMasteryCheck read them to change how hits and
        /// bonuses resolve.
        /// </summary>
        private bool _hasSlowPassive, _hasStunPassive, _hasBurnPassive, _hasShockPassive;
        private bool _hasWeaknessPassive, _hasInfectPassive, _hasExplodingPassive;
        private bool _hasChargerPassive, _hasJellyPassive, _hasSlimePassive, _hasNugPassive;
        private bool _hasDashDamage, _hasDashShield, _hasDashFire;
        /// <summary>
        /// Single use: DeathPause clears it, so the lethal-hit save fires once until something sets
        /// it again.
        /// </summary>
        private bool _hasDeathPause;
        private bool _hasShieldPassive;
        private bool _hasThorns, _hasBurnThorns, _hasSlowThorns, _hasStunThorns, _hasShockThorns, _hasSuperThorns;
        private bool _hasMetalBoots, _hasFireShield;
        private bool _hasAoEDamage = false;

        /// <summary>
        /// Counts calls to Regen. When it reaches KILLSTOREGEN it wraps to zero and the regen
        /// pickups are granted.
        /// </summary>
        private int KILLSCOUNTER = 0;
        private readonly static int KILLSTOREGEN = 20;

        /// <summary>
        /// Read by Regen: health regen heals through HealthPickup and shield regen through
        /// ShieldPickup on every twentieth call.
        /// </summary>
        private bool _hasHPRegen, _hasShieldRegen;
        private bool _hasAoEStun, _hasAoESlow, _hasAoEBurn, _hasAoEShock, _hasAoESize;
        private bool _hasDashStun, _hasDashSlow, _hasDashBurn, _hasDashShock;
        private bool _hasBlastStun, _hasBlastSlow, _hasBlastBurn, _hasBlastShock, _hasBlastSize;
        private bool _hasBigSword, _hasCritOil, _hasGuardSeal;
        /// <summary>
        /// Set-bonus flags. Of these, Basic enables health regen in Regen, Knightmare scales attack
        /// speed in Set_BaseStat, and Buccaneer, Ronin, Vanguard, Celtic, Horned and Amphibious
        /// feed WeaponMasteryCheck.
        /// </summary>
        private bool _hasBasicEffect;
        private bool _hasAmphibiousEffect;
        private bool _hasBiongonEffect;
        private bool _hasRamshackleEffect;
        private bool _hasKnightmareEffect;
        private bool _hasCrusaderEffect;
        private bool _hasBuccaneerEffect;
        private bool _hasSeaPlateEffect;
        private bool _hasVanguardEffect;
        private bool _hasCelticEffect;
        private bool _hasHornedEffect;
        private bool _hasCommonerEffect;
        private bool _hasRoninEffect;

        /// <summary>
        /// Plain pass-through accessors. Setting one only changes the flag and triggers no
        /// recalculation, so a value that depends on a flag, such as Knightmare attack speed,
        /// changes only on the next matching Set_BaseStat call (KnightmareSpeedSet makes that
        /// call).
        /// </summary>
        public bool hasSlowPassive { get { return _hasSlowPassive; } set { _hasSlowPassive = value; } }
        public bool hasStunPassive { get { return _hasStunPassive; } set { _hasStunPassive = value; } }
        public bool hasBurnPassive { get { return _hasBurnPassive; } set { _hasBurnPassive = value; } }
        public bool hasShockPassive { get { return _hasShockPassive; } set { _hasShockPassive = value; } }

        public bool hasWeaknessPassive { get { return _hasWeaknessPassive; } set { _hasWeaknessPassive = value; } }
        public bool hasInfectPassive { get { return _hasInfectPassive; } set { _hasInfectPassive = value; } }
        public bool hasExplodingPassive { get { return _hasExplodingPassive; } set { _hasExplodingPassive = value; } }

        public bool hasChargerPassive { get { return _hasChargerPassive; } set { _hasChargerPassive = value; } }
        public bool hasJellyPassive { get { return _hasJellyPassive; } set { _hasJellyPassive = value; } }
        public bool hasSlimePassive { get { return _hasSlimePassive; } set { _hasSlimePassive = value; } }
        public bool hasNugPassive { get { return _hasNugPassive; } set { _hasNugPassive = value; } }

        public bool hasDashDamage { get { return _hasDashDamage; } set { _hasDashDamage = value; } }
        public bool hasDashShield { get { return _hasDashShield; } set { _hasDashShield = value; } }
        public bool hasDashFire { get { return _hasDashFire; } set { _hasDashFire = value; } }

        public bool hasDeathPause { get { return _hasDeathPause; } set { _hasDeathPause = value; } }

        public bool hasShieldPassive { get { return _hasShieldPassive; } set { _hasShieldPassive = value; } }

        public bool hasThorns { get { return _hasThorns; } set { _hasThorns = value; } }
        public bool hasBurnThorns { get { return _hasBurnThorns; } set { _hasBurnThorns = value; } }
        public bool hasSlowThorns { get { return _hasSlowThorns; } set { _hasSlowThorns = value; } }
        public bool hasStunThorns { get { return _hasStunThorns; } set { _hasStunThorns = value; } }
        public bool hasShockThorns { get { return _hasShockThorns; } set { _hasShockThorns = value; } }
        public bool hasSuperThorns { get { return _hasSuperThorns; } set { _hasSuperThorns = value; } }

        public bool hasMetalBoots { get { return _hasMetalBoots; } set { _hasMetalBoots = value; } }
        public bool hasFireShield { get { return _hasFireShield; } set { _hasFireShield = value; } }

        public bool hasAoEDamage { get { return _hasAoEDamage; } set { _hasAoEDamage = value; } }

        public bool hasHPRegen { get { return _hasHPRegen; } set { _hasHPRegen = value; } }
        public bool hasShieldRegen { get { return _hasShieldRegen; } set { _hasShieldRegen = value; } }

        public bool hasAoEStun { get { return _hasAoEStun; } set { _hasAoEStun = value; } }
        public bool hasAoESlow { get { return _hasAoESlow; } set { _hasAoESlow = value; } }
        public bool hasAoEBurn { get { return _hasAoEBurn; } set { _hasAoEBurn = value; } }
        public bool hasAoEShock { get { return _hasAoEShock; } set { _hasAoEShock = value; } }
        public bool hasAoESize { get { return _hasAoESize; } set { _hasAoESize = value; } }

        public bool hasDashStun { get { return _hasDashStun; } set { _hasDashStun = value; } }
        public bool hasDashSlow { get { return _hasDashSlow; } set { _hasDashSlow = value; } }
        public bool hasDashBurn { get { return _hasDashBurn; } set { _hasDashBurn = value; } }
        public bool hasDashShock { get { return _hasDashShock; } set { _hasDashShock = value; } }

        public bool hasBlastStun { get { return _hasBlastStun; } set { _hasBlastStun = value; } }
        public bool hasBlastSlow { get { return _hasBlastSlow; } set { _hasBlastSlow = value; } }
        public bool hasBlastBurn { get { return _hasBlastBurn; } set { _hasBlastBurn = value; } }
        public bool hasBlastShock { get { return _hasBlastShock; } set { _hasBlastShock = value; } }
        public bool hasBlastSize { get { return _hasBlastSize; } set { _hasBlastSize = value; } }

        public bool hasBigSword { get { return _hasBigSword; } set { _hasBigSword = value; } }
        public bool hasCritOil { get { return _hasCritOil; } set { _hasCritOil = value; } }
        public bool hasGuardSeal { get { return _hasGuardSeal; } set { _hasGuardSeal = value; } }

        public bool hasBasicEffect { get { return _hasBasicEffect; } set { _hasBasicEffect = value; } }
        public bool hasAmphibiousEffect { get { return _hasAmphibiousEffect; } set { _hasAmphibiousEffect = value; } }
        public bool hasBiongonEffect { get { return _hasBiongonEffect; } set { _hasBiongonEffect = value; } }
        public bool hasRamshackleEffect { get { return _hasRamshackleEffect; } set { _hasRamshackleEffect = value; } }
        public bool hasKnightmareEffect { get { return _hasKnightmareEffect; } set { _hasKnightmareEffect = value; } }
        public bool hasCrusaderEffect { get { return _hasCrusaderEffect; } set { _hasCrusaderEffect = value; } }
        public bool hasBuccaneerEffect { get { return _hasBuccaneerEffect; } set { _hasBuccaneerEffect = value; } }
        public bool hasSeaPlateEffect { get { return _hasSeaPlateEffect; } set { _hasSeaPlateEffect = value; } }
        public bool hasVanguardEffect { get { return _hasVanguardEffect; } set { _hasVanguardEffect = value; } }
        public bool hasCelticEffect { get { return _hasCelticEffect; } set { _hasCelticEffect = value; } }
        public bool hasHornedEffect { get { return _hasHornedEffect; } set { _hasHornedEffect = value; } }
        public bool hasCommonerEffect { get { return _hasCommonerEffect; } set { _hasCommonerEffect = value; } }
        public bool hasRoninEffect { get { return _hasRoninEffect; } set { _hasRoninEffect = value; } }



        /// <summary>
        /// Hidden in the Inspector because Awake assigns it. It indexes the per-player arrays in
        /// PlayerDataManager and selects the player in every UI call.
        /// </summary>
        [HideInInspector]
        public int playerNum;

        /// <summary>
        /// Renderers that flash on a hit. Start builds the list and AddMesh extends it, and it
        /// stays parallel to meshMats, so entry i of one belongs to entry i of the other.
        /// </summary>
        private List<Renderer> meshes;
        /// <summary>
        /// Swapped onto every mesh by HitMatChanger: red for flash type 0, white for 1, transparent
        /// for 2.
        /// </summary>
        public Material hitRedMaterial;
        public Material hitWhiteMaterial;
        public Material hitTransMaterial;
        public GameObject bigSwordModel;
        /// <summary>
        /// The visible shield doubles as state. LoseHealth treats an active shieldModel as a block
        /// that absorbs one whole hit when the shield passive or the dash shield is owned.
        /// </summary>
        public GameObject shieldModel;
        public GameObject swordParent;
        public GameObject swordParent2H;
        public GameObject HelperLight;
        /// <summary>
        /// Both are looked up by name in Start, which replaces any Inspector value; Death needs
        /// audioListener to carry a Follow component.
        /// </summary>
        public GameObject audioListener;
        public GameObject overlayMap;
        public List<Transform> headparent;
        public List<Transform> chestParent;
        public List<Transform> capeParent;
        public List<Transform> armsParents;
        public List<Transform> shouldersParents;
        public List<Transform> legsParents;

        /// <summary>
        /// Length of the post-hit invincibility and flashing. With 0.5 seconds and 6 flashes, each
        /// flash phase lasts 0.5 / 12, about 0.042 seconds.
        /// </summary>
        public float invincibleTime = 0.5f;
        public int flashesWhenHit = 6;
        public float shakeFalloffDist = 10f;

        private IEnumerator _DamageRampTimer;
        private bool _ItemCheck;
        /// <summary>
        /// Set only by CritOil: 50 and -20 while the oil is active, 0 and 0 otherwise.
        /// </summary>
        private int CritOilBonus;
        private int CritOilDebuff;
        /// <summary>
        /// Percent damage bonus stored by WeaponMasteryCheck when setMastery is true; Damage adds
        /// it to the bonus percentage.
        /// </summary>
        private int WeaponMastery;

        /// <summary>
        /// The three stat groups the properties below read on every access; serialized so they can
        /// be watched live.
        /// </summary>
        public PlayerBaseStats _BaseStats = new PlayerBaseStats();
        public PlayerBonusStats _BonusStats = new PlayerBonusStats();
        public WeaponStats _WeaponStats = new WeaponStats();


        /// <summary>
        /// Selects which value the Set, Change and AddStatBonus switches touch. Health, Shield and
        /// AoECharge are not stored in any group but in their own fields.
        /// </summary>
        public enum BaseStatType
        {
            HealthMax, Health, Shield, Damage, AttackSpeed, Speed, AoECooldown, Luck, Knockback, DashCooldown,
            Charges, ChargeCooldown, ChargeDamage, AoEDamage, Crit, AoECharge
        }
        /// <summary>
        /// The group Set_BaseStat overwrites. Each stat case accepts only some groups and ignores
        /// the rest: AttackSpeed and Knockback take only Weapon, DashCooldown only Base, HealthMax
        /// and Charges Base or Bonus.
        /// </summary>
        public enum StatGroup
        {
            Base, Bonus, Weapon
        }


        private int _HealthMax;

        #region Stats
        /// <summary>
        /// Flat sum of base and bonus: base 4 with a +2 item gives 6.
        /// </summary>
        public int HealthMax
        {
            get
            {
                return _BaseStats.HealthMax + _BonusStats.HealthMax;
            }
        }

        public int m_TempHealth = 0; //temp variable for removing Upgrade of Healthmax.
        private int _Health;
        /// <summary>
        /// Private setter, so health changes only through Set_BaseStat, Change_BaseStat and
        /// RecheckHealth; the clamps to HealthMax live in those methods.
        /// </summary>
        public int Health
        {
            get { return _Health; }
            private set { _Health = value; }
        }

        private int _Currency;
        /// <summary>
        /// Only player 0 holds the shared currency; CurrencyPickup on any other player forwards the
        /// amount to player 0.
        /// </summary>
        public int Currency
        {
            get { return _Currency; }
            private set { _Currency = value; }
        }

        private int _BossCurrency;
        /// <summary>
        /// Loaded from PlayerDataManager in SetStats and not changed anywhere else in this class.
        /// </summary>
        public int BossCurrency
        {
            get { return _BossCurrency; }
            private set { _BossCurrency = value; }
        }

        public int m_TempShield = 0;
        private int _Shield;
        /// <summary>
        /// Change_BaseStat adds to the shield with no cap of its own; ShieldPickup holds it at 6 or
        /// below. The death check sums it with health, so shield points keep a player alive at 0
        /// health.
        /// </summary>
        public int Shield
        {
            get { return _Shield; }
            private set { _Shield = value; }
        }

        //Charge Beam
        public bool canUseBeam = false;
        private int _ChargeMax;
        /// <summary>
        /// Number of beam charge slots, base plus bonus; the Charges case of Set_BaseStat rebuilds
        /// the slot list to this length.
        /// </summary>
        public int ChargeMax
        {
            get
            {
                return _BaseStats.Charges + _BonusStats.Charges;
            }
        }

        private List<ChargeObj> _Charges = new List<ChargeObj>();
        /// <summary>
        /// One ChargeObj per slot, created with index equal to its position. Removals take slots
        /// off the end, so the index of every remaining slot still matches its position.
        /// </summary>
        public List<ChargeObj> Charges
        {
            get { return _Charges; }
            private set { _Charges = value; }
        }

        /// <summary>
        /// The slot drained by a held beam. Chosen on the first LosePartialBeamCharge call and
        /// cleared by EndLosePartialBeamCharge.
        /// </summary>
        ChargeObj partialCharge;
        /// <summary>
        /// Seconds accumulated toward ChargeCooldown for the slot currently refilling.
        /// RechargeCharge rebuilds it from the slot's charge on each start, and the reset methods
        /// zero it.
        /// </summary>
        float chargeRechargeTime;
        private int chargeRechargingNum;

        //Combat Values
        private float _ChargeCooldown = 20;
        /// <summary>
        /// Weapon cooldown scaled by the bonus percentage and floored at 0.5 seconds.
        /// Change_BaseStat stores the bonus negated, so a reduction of 25 turns 20 into 20 + 20 *
        /// (-0.25) = 15; a bonus of -100 or lower lands on the 0.5 floor.
        /// </summary>
        public float ChargeCooldown
        {
            get
            {
                return Mathf.Max(0.5f, _WeaponStats.ChargeCooldown + (_WeaponStats.ChargeCooldown * (_BonusStats.ChargeCooldown / 100)));
            }
        }

        /// <summary>
        /// Handle to the running refill so it can be stopped before a new one starts. Stopping it
        /// leaves isChargeRecharging true, which StartChargeRecharge reads as an interrupted
        /// refill.
        /// </summary>
        private IEnumerator ChargeRecharge;
        private bool isChargeRecharging = false;
        private float _ChargeShotSize = 0.5f;
        /// <summary>
        /// WeaponStatSetup multiplies it by 3 for the beam shot's minimum and maximum sizes; the
        /// default 0.5 gives 1.5 for both.
        /// </summary>
        public float ChargeShotSize
        {
            get { return _ChargeShotSize; }
            set { _ChargeShotSize = value; }
        }

        // Aura/Area Of Effect(AoE) Charge
        public bool canUseAoE = false;
        private int _AoEChargeMax;
        /// <summary>
        /// Unlike ChargeMax this is a stored count, set outright by Set_BaseStat and shifted by
        /// Change_BaseStat.
        /// </summary>
        public int AoEChargeMax
        {
            get { return _AoEChargeMax; }
            private set { _AoEChargeMax = value; }
        }
        public int m_TempAoECharge = 0; //temp variable for removing Upgrade of AoE Charge.
        private int _AoECharges;
        /// <summary>
        /// AoE charges are a plain count, not per-slot progress like beam charges; one timer in
        /// RechargeAoECharge refills them one at a time.
        /// </summary>
        public int AoECharges
        {
            get { return _AoECharges; }
            private set { _AoECharges = value; }
        }
        /// <summary>
        /// Progress in seconds toward AoECooldown. It is not reset when RechargeAoECharge restarts,
        /// so an interrupted refill resumes where it stopped.
        /// </summary>
        private float aoeRechargeTime;
        private int aoeRechargingNum;
        private IEnumerator AoERecharge;
        private bool isAoERecharging = false;

        //Combat Values
        private float _AoECooldown;
        /// <summary>
        /// Same scaling and 0.5 floor as ChargeCooldown: weapon 10 with bonus -30 gives 10 - 3 = 7
        /// seconds. Change_BaseStat subtracts its input, so a positive item value shortens it.
        /// </summary>
        public float AoECooldown
        {
            get
            {
                return Mathf.Max(0.5f, _WeaponStats.AoECooldown + (_WeaponStats.AoECooldown * (_BonusStats.AoECooldown / 100)));
            }
        }

        private float _AoEDamage;
        public float AoEDamage
        {
            get
            {
                // Weapon AoE damage plus a percentage: 12 with a bonus of 50 gives 18.
                return _WeaponStats.AoEDamage + (_WeaponStats.AoEDamage * (_BonusStats.AoEDamage / 100));
            }
        }

        private float _Damage;
        /// <summary>
        /// Bonus damage, the crit oil penalty and weapon mastery are summed into one percentage
        /// before scaling: weapon 10 with bonus 20, oil -20 and mastery 15 gives 10 + 10 * 0.15 =
        /// 11.5.
        /// </summary>
        public float Damage
        {
            get
            {
                return _WeaponStats.Damage +
                    (_WeaponStats.Damage * ((_BonusStats.Damage + CritOilDebuff + WeaponMastery) / 100));
            }
        }

        private float _Crit;
        /// <summary>
        /// Flat chance in percent, not scaled: weapon 5, bonus 10 and active crit oil 50 give 65,
        /// which CheckCrit compares against a roll of 0 to 99.
        /// </summary>
        public float Crit
        {
            get
            {
                return _WeaponStats.Crit + _BonusStats.Crit + CritOilBonus;
            }
        }

        private float _ChargeDamage;
        /// <summary>
        /// Weapon charge damage plus a percentage, scaled the same way as AoEDamage.
        /// </summary>
        public float ChargeDamage
        {
            get
            {
                return _WeaponStats.ChargeDamage + (_WeaponStats.ChargeDamage * (_BonusStats.ChargeDamage / 100));
            }
        }

        /// <summary>
        /// Value CheckCrit returns on a crit, against 1 for a normal hit.
        /// </summary>
        private float CritDamageMultiplier = 2;

        private float _AttackSpeed;
        public float AttackSpeed
        {
            // No bonus percentage here: attack speed items are added straight to the weapon value
            // by Change_BaseStat, and the Knightmare effect multiplies it when it is set.
            get { return _WeaponStats.AttackSpeed; }
        }

        private float _Speed;
        /// <summary>
        /// Percentage-scaled like Damage; both Set_BaseStat and Change_BaseStat pass this value and
        /// 9 percent of it to ChangeSpeed.
        /// </summary>
        public float Speed
        {
            get
            {
                return _WeaponStats.Speed + (_WeaponStats.Speed * (_BonusStats.Speed / 100));
            }
        }

        public bool hax { get; set; }

        private float baseDashCooldown;
        private float _DashCooldown;
        /// <summary>
        /// Only the base value counts. Change_BaseStat subtracts its input, so an item of 0.25
        /// takes 0.75 down to 0.5.
        /// </summary>
        public float DashCooldown
        {
            get { return _BaseStats.DashCooldown; }
        }

        private float _Luck;
        /// <summary>
        /// Flat sum of base and bonus luck.
        /// </summary>
        public float Luck
        {
            get { return _BaseStats.Luck + _BonusStats.Luck; }
        }

        private float _Knockback;
        public float Knockback
        {
            get { return _WeaponStats.Knockback; }
        }
        #endregion

        #region Debug
        /// <summary>
        /// Mirrors refreshed at the end of each Set and Change call so current values can be
        /// watched in the Inspector; this class never reads them back.
        /// </summary>
        public int DebugHealthMax;
        public int DebugHealth;
        public int DebugShieldMax;
        public int DebugShield;
        public float DebugDamage;
        public float DebugSpeed;
        public float DebugCooldown;
        public float DebugLuck;
        public float DebugKnockback;
        #endregion
        #region Functions

        /// <summary>
        /// Registers this player: takes the next player number, gives it to the PlayerController on
        /// the same object, and stores this manager so GetPlayerManager and GetPlayerController can
        /// find it. It also clears run-wide static flags, so spawning a player resets them for
        /// everyone.
        /// </summary>
        void Awake()
        {
            playerNum = PlayersManagementSystem.instance.ReceivePlayerNumber();
            GetComponent<PlayerController>().playerNum = playerNum;
            PlayersManagementSystem.instance.SetPlayerManager(this, playerNum);
            DoubleBoss = false;
            BossActivated = false;
            GameOver = false;
            canUseBeam = false;
        }

        void Start()
        {
            // Includes inactive children so parts hidden at spawn still flash later.
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            meshes = new List<Renderer>();
            foreach (Renderer rend in renderers)
            {
                // Exact type match, so only mesh and skinned mesh renderers get hit materials.
                // Objects named Shield are skipped so the shield model keeps its own look while
                // flashing.
                if (rend.GetType() == typeof(MeshRenderer) || rend.GetType() == typeof(SkinnedMeshRenderer))
                {
                    if (rend.gameObject.name != "Shield")
                    {
                        meshes.Add(rend);
                    }
                }
            }
            // Caches each mesh's own material before any flash replaces it; HitMatChanger restores
            // from this array. Reading .material gives each renderer its own material instance.
            meshMats = new Material[meshes.Count];
            for (int i = 0; i < meshes.Count; i++)
            {
                meshMats[i] = meshes[i].material;
            }
            Color playerColor;
            // Player color comes from a saved hex string keyed by player number, with #666666 as
            // the default; if parsing fails the model keeps its current color.
            if (ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("PlayerColor" + playerNum, "#666666"), out playerColor))
            {
                PlayersManagementSystem.instance.GetPlayerController(playerNum)._SkinnedMeshRenderer.material.color = playerColor;
            }
            audioListener = GameObject.Find("Listener");
            overlayMap = GameObject.Find("OverlayMap");
        }

        #region GetMyValues
        /// <summary>
        /// Scans from the last slot down and stops at index 1, so it returns the highest-index full
        /// slot; index 0 is returned unchecked when no higher slot is full. With charges [100, 100,
        /// 40] it returns slot 1.
        /// </summary>
        public PlayerManager.ChargeObj GetFirstAvailableCharge()
        {
            for (int i = _Charges.Count - 1; i > 0; i--)
            {
                if (_Charges[i].IsAvailable)
                {
                    return _Charges[i];
                }
            }
            return _Charges[0];
        }
        /// <summary>
        /// Lowest-index slot below 100. When every slot is full it falls back to slot 0;
        /// StartChargeRecharge returns early in that case, so RechargeCharge never starts then.
        /// </summary>
        public PlayerManager.ChargeObj GetFirstUnavailableCharge()
        {
            for (int i = 0; i < _Charges.Count; i++)
            {
                if (!_Charges[i].IsAvailable)
                {
                    return _Charges[i];
                }
            }
            return _Charges[0];
        }
        /// <summary>
        /// Counts full slots only; a slot refilling at 99 does not count.
        /// </summary>
        public int GetChargesAvailable()
        {
            int num = 0;
            for (int i = 0; i < _Charges.Count; i++)
            {
                if (_Charges[i].IsAvailable)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Charge points gained per second of refill: a 20 second cooldown gives 100 / 20 = 5 per
        /// second.
        /// </summary>
        public float GetChargePerSecond()
        {
            return 100 / ChargeCooldown;
        }
        #endregion

        #region ChangeMyValues
        /// <summary>
        /// Integer overload that overwrites a value and refreshes the UI that depends on it. Each
        /// case picks the groups it accepts; for any other group it writes nothing but still
        /// refreshes.
        /// </summary>
        void Set_BaseStat(StatGroup group, BaseStatType type, int num)
        {
            switch (type)
            {
                case BaseStatType.HealthMax:
                    switch (group)
                    {
                        case StatGroup.Base:
                            _BaseStats.HealthMax = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.HealthMax = num;
                            break;
                        default:
                            break;
                    }
                    // Lowering the maximum pulls health down to it; raising it leaves health where
                    // it was.
                    if (Health > HealthMax)
                    {
                        Health = HealthMax;
                    }
                    UI_Manager.instance.UpdateHealth(playerNum);
                    break;
                case BaseStatType.Health:
                    // Sets health with no clamp to HealthMax and no death check; BaseStatSetup
                    // calls this before setting HealthMax.
                    Health = num;
                    UI_Manager.instance.UpdateHealth(playerNum);
                    break;
                case BaseStatType.Shield:
                    // Replaces the shield outright, so the UI is cleared and redrawn with num pips
                    // instead of being adjusted.
                    Shield = num;
                    UI_Manager.instance.RemoveAllShield(playerNum);
                    UI_Manager.instance.UpdateShield(true, num, playerNum);
                    break;
                case BaseStatType.Charges:
                    // Rebuilds charges from scratch: every old slot and its progress is dropped
                    // and ChargeMax new full slots are created, so changing either group's count
                    // also refills the beam.
                    UI_Manager.instance.RemoveAllCharges(playerNum);
                    _Charges.Clear();
                    switch (group)
                    {
                        case StatGroup.Base:
                            _BaseStats.Charges = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.Charges = num;
                            break;
                        default:
                            break;
                    }
                    for (int i = 0; i < ChargeMax; i++)
                    {
                        _Charges.Add(new ChargeObj { Charge = 100, index = i });
                    }
                    // The UI receives the combined count, which equals ChargeMax.
                    UI_Manager.instance.AddCharge(true, playerNum, (_BaseStats.Charges + _BonusStats.Charges));

                    // Only switches canUseBeam on; with zero slots the previous value stays.
                    if (GetChargesAvailable() > 0)
                        canUseBeam = true;
                    break;
                case BaseStatType.AoECharge:
                    // AoE charges are refilled to the new maximum and the UI redrawn with that
                    // many.
                    UI_Manager.instance.RemoveAllAoE(playerNum);
                    AoEChargeMax = num;
                    AoECharges = AoEChargeMax;
                    UI_Manager.instance.AddAoE(true, playerNum, num);
                    if (AoEChargeMax > 0)
                        canUseAoE = true;
                    break;
                default:
                    break;
            }
            DebugHealthMax = HealthMax;
            DebugHealth = Health;
            DebugShield = Shield;
        }
        /// <summary>
        /// Float overload for the scaled stats. After writing the group value it copies the
        /// recomputed property into the controller or its hit detector where one holds a copy;
        /// Crit, Luck, ChargeCooldown, ChargeDamage and AoEDamage are only stored because they are
        /// read when needed.
        /// </summary>
        void Set_BaseStat(StatGroup group, BaseStatType type, float num)
        {
            switch (type)
            {
                case BaseStatType.Damage:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.Damage = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.Damage = num;
                            break;
                        default:
                            break;
                    }
                    // The hit detector keeps its own copy of damage, so it must be refreshed
                    // whenever any input to Damage changes.
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).swordHitDetector.baseDamage = Damage;
                    break;
                case BaseStatType.Crit:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.Crit = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.Crit = num;
                            break;
                        default:
                            break;
                    }
                    break;
                case BaseStatType.AttackSpeed:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.AttackSpeed = num;
                            break;
                        default:
                            break;
                    }
                    // Applied after the write, so it multiplies whatever was just stored: 1.0
                    // becomes 1.1. If the flag is set later, KnightmareSpeedSet rewrites the
                    // weapon value to pick it up.
                    if (hasKnightmareEffect)
                    {
                        _WeaponStats.AttackSpeed *= 1.1f;
                    }
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).PlayerAnimator.SetFloat("AttackSpeed", AttackSpeed);
                    break;
                case BaseStatType.Speed:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.Speed = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.Speed = num;
                            break;
                        default:
                            break;
                    }
                    // Passes 9 percent of the final speed along with the speed itself, so speed 10
                    // passes 0.9 and 10; Change_BaseStat makes the same call without the third
                    // argument.
                    float s = (Speed * 0.09f);
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).ChangeSpeed(s, Speed, true);
                    break;
                case BaseStatType.AoECooldown:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.AoECooldown = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.AoECooldown = num;
                            break;
                        default:
                            break;
                    }
                    // The controller keeps its own copy of the AoE cooldown, refreshed from the
                    // scaled property.
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).AoeCoolDown = AoECooldown;
                    break;
                case BaseStatType.DashCooldown:
                    switch (group)
                    {
                        case StatGroup.Base:
                            _BaseStats.DashCooldown = num;
                            break;
                        default:
                            break;
                    }
                    // The controller's dash cooldown is copied from the base value on each write.
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).dashCooldown = DashCooldown;
                    break;
                case BaseStatType.Luck:
                    switch (group)
                    {
                        case StatGroup.Base:
                            _BaseStats.Luck = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.Luck = num;
                            break;
                        default:
                            break;
                    }
                    break;
                case BaseStatType.Knockback:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.Knockback = num;
                            break;
                        default:
                            break;
                    }
                    // The hit detector's knockback copy is refreshed from the weapon value.
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).swordHitDetector.knockbackForce = Knockback;
                    break;
                case BaseStatType.ChargeCooldown:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.ChargeCooldown = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.ChargeCooldown = num;
                            break;
                        default:
                            break;
                    }
                    break;
                case BaseStatType.ChargeDamage:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.ChargeDamage = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.ChargeDamage = num;
                            break;
                        default:
                            break;
                    }
                    break;
                case BaseStatType.AoEDamage:
                    switch (group)
                    {
                        case StatGroup.Weapon:
                            _WeaponStats.AoEDamage = num;
                            break;
                        case StatGroup.Bonus:
                            _BonusStats.AoEDamage = num;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            DebugDamage = Damage;
            DebugSpeed = Speed;
            DebugCooldown = AoECooldown;
            DebugLuck = Luck;
            DebugKnockback = Knockback;
        }

        /// <summary>
        /// Integer overload that adds to a value where Set_BaseStat replaces it. Health and shield
        /// changes also refresh the audio health parameter and run the death check, so every path
        /// that removes health or shield ends here.
        /// </summary>
        void Change_BaseStat(BaseStatType type, int num)
        {
            switch (type)
            {
                case BaseStatType.HealthMax:
                    // Item health goes to the bonus group only; base maximum health changes only
                    // through Set_BaseStat.
                    _BonusStats.HealthMax += num;
                    if (Health > HealthMax)
                    {
                        Health = HealthMax;
                    }
                    UI_Manager.instance.UpdateHealth(playerNum);
                    if (AudioHQ.instance)
                    {
                        AudioHQ.instance.Set_Player_Health_RTPC();
                    }
                    break;
                case BaseStatType.Health:
                    // Health is capped at HealthMax but not floored at 0, so a large hit can leave
                    // it negative: health 1, shield 0 and num -2 leave health -1 and trigger
                    // death.
                    Health += num;

                    if (Health > HealthMax)
                    {
                        Health = HealthMax;
                    }

                    UI_Manager.instance.UpdateHealth(playerNum);
                    if (AudioHQ.instance)
                    {
                        AudioHQ.instance.Set_Player_Health_RTPC();
                    }

                    // The death pause is checked first and returns at once, skipping the debug
                    // refresh at the end; DeathPause then adds 8 health through this same method,
                    // where the cap applies.
                    if (Health + Shield <= 0)
                    {
                        if (hasDeathPause)
                        {
                            DeathPause();
                            return;
                        }
                        Death();
                    }
                    break;
                case BaseStatType.Shield:
                    // No cap here; the UI is told how many pips to add or remove, so num -2
                    // removes two pips.
                    Shield += num;
                    if (num >= 0)
                    {
                        UI_Manager.instance.UpdateShield(true, num, playerNum);
                    }
                    else
                    {
                        UI_Manager.instance.UpdateShield(false, (num * -1), playerNum);
                    }
                    if (AudioHQ.instance)
                    {
                        AudioHQ.instance.Set_Player_Health_RTPC();
                    }
                    // Losing shield can also kill when health is already 0 or below.
                    if (Health + Shield <= 0)
                    {
                        if (hasDeathPause)
                        {
                            DeathPause();
                            return;
                        }
                        Death();
                    }
                    break;
                case BaseStatType.Charges:
                    // Adding appends full slots, then refills every slot and stops any refill
                    // through ResetChargeCooldowns. Removing takes slots off the end and discards
                    // their progress without stopping a running refill.
                    _BonusStats.Charges += num;
                    if (num >= 0)
                    {
                        for (int i = 0; i < num; i++)
                        {
                            PlayerManager.ChargeObj charge = new ChargeObj();
                            charge.Charge = 100;
                            charge.index = _Charges.Count;
                            _Charges.Add(charge);
                        }
                        UI_Manager.instance.AddCharge(true, playerNum, num);
                        ResetChargeCooldowns();
                    }
                    else
                    {
                        for (int i = 0; i < Mathf.Abs(num); i++)
                        {
                            _Charges.RemoveAt(_Charges.Count - 1);
                        }
                        UI_Manager.instance.AddCharge(false, playerNum, (num * -1));
                    }
                    break;
                case BaseStatType.AoECharge:
                    // The maximum moves by num. A gain also grants num ready charges, while a loss
                    // only clamps the current count into 0..max: max 3, charges 3 and num -2 give
                    // max 1 and charges 1.
                    AoEChargeMax += num;
                    if (num >= 0)
                    {
                        AoECharges += num;
                        UI_Manager.instance.AddAoE(true, playerNum, num);
                    }
                    else
                    {
                        AoECharges = Mathf.Clamp(AoECharges, 0, Mathf.Max(0, AoEChargeMax));
                        UI_Manager.instance.AddAoE(false, playerNum, (num * -1));
                    }
                    // Follows the current count in both directions, unlike the beam flag in
                    // Set_BaseStat.
                    canUseAoE = AoECharges > 0;
                    break;
                default:
                    break;
            }
            DebugHealthMax = HealthMax;
            DebugHealth = Health;
            DebugShield = Shield;
        }
        /// <summary>
        /// Float overload for the scaled stats. The three cooldown inputs are subtracted, so a
        /// positive amount shortens a cooldown, while every other input is added.
        /// </summary>
        void Change_BaseStat(BaseStatType type, float num)
        {
            switch (type)
            {
                case BaseStatType.Damage:
                    _BonusStats.Damage += num;
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).swordHitDetector.baseDamage = Damage;
                    break;
                case BaseStatType.Crit:
                    // When total crit is negative the bonus is zeroed before adding: weapon 5 and
                    // bonus -10 (total -5) followed by +3 end with bonus 3 and total 8.
                    if (Crit < 0)
                    {
                        _BonusStats.Crit = 0;
                    }
                    _BonusStats.Crit += num;
                    break;
                case BaseStatType.Speed:
                    _BonusStats.Speed += num;
                    // The speed passed on is the recomputed total, with 9 percent of it as the
                    // first argument.
                    float s = (Speed * 0.09f);
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).ChangeSpeed(s, Speed);
                    break;
                case BaseStatType.AoECooldown:
                    _BonusStats.AoECooldown -= num;
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).AoeCoolDown = AoECooldown;
                    break;
                case BaseStatType.Luck:
                    _BonusStats.Luck += num;
                    break;
                case BaseStatType.Knockback:
                    // Knockback and attack speed items change the weapon group directly, so the
                    // next WeaponStatSetup or KnightmareSpeedSet overwrites them.
                    _WeaponStats.Knockback += num;
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).swordHitDetector.knockbackForce = Knockback;
                    break;
                case BaseStatType.DashCooldown:
                    _BaseStats.DashCooldown -= num;
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).dashCooldown = DashCooldown;
                    break;
                case BaseStatType.AttackSpeed:
                    _WeaponStats.AttackSpeed += num;
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).PlayerAnimator.SetFloat("AttackSpeed", AttackSpeed);
                    break;
                case BaseStatType.ChargeCooldown:
                    _BonusStats.ChargeCooldown -= num;
                    break;
                case BaseStatType.ChargeDamage:
                    _BonusStats.ChargeDamage += num;
                    break;
                case BaseStatType.AoEDamage:
                    _BonusStats.AoEDamage += num;
                    break;
                default:
                    break;
            }
            DebugDamage = Damage;
            DebugSpeed = Speed;
            DebugCooldown = AoECooldown;
            DebugLuck = Luck;
            DebugKnockback = Knockback;
        }

        /// <summary>
        /// Toggled by Invincible. While true, LoseHealth drops every hit except NugBuddy hits and
        /// respawn transfers, which are handled before the check.
        /// </summary>
        public bool Invulnerable;
        public void Invincible()
        {
            if (Invulnerable)
            {
                Invulnerable = false;
            }
            else
            {
                Invulnerable = true;
            }
        }
        public bool OneHitKill;
        /// <summary>
        /// Replaces weapon damage with 1000 through Set_BaseStat, so the hit detector picks it up
        /// at once; the next WeaponStatSetup overwrites it.
        /// </summary>
        public void SuperPowered()
        {
            Set_BaseStat(StatGroup.Weapon, BaseStatType.Damage, 1000f);
            OneHitKill = true;
        }
        /// <summary>
        /// Each call adds 1 to the bonus speed percentage and recomputes the controller's speed.
        /// </summary>
        public void SuperSpeed()
        {
            Change_BaseStat(BaseStatType.Speed, 1f);
            hax = true;
        }

        #endregion

        #region HealthStuff

        /// <summary>
        /// Health is set first with no clamp, then HealthMax clamps it to base plus bonus, so with
        /// no bonus the player starts on 4 of 4. The charge and AoE calls rebuild and refill their
        /// slots.
        /// </summary>
        public void BaseStatSetup()
        {
            Set_BaseStat(StatGroup.Base, BaseStatType.Health, 4);
            Set_BaseStat(StatGroup.Base, BaseStatType.HealthMax, 4);
            Set_BaseStat(StatGroup.Base, BaseStatType.DashCooldown, 0.75f);
            Set_BaseStat(StatGroup.Base, BaseStatType.Charges, 1);
            Set_BaseStat(StatGroup.Base, BaseStatType.AoECharge, 1);
            Set_BaseStat(StatGroup.Base, BaseStatType.Luck, 1f);
        }
        /// <summary>
        /// Zeroes every bonus through Set_BaseStat so each controller copy is recomputed, then sets
        /// health to 4. Zeroing the bonus charges rebuilds the slot list at the base count, full.
        /// </summary>
        public void BonusStatReset()
        {
            Set_BaseStat(StatGroup.Bonus, BaseStatType.HealthMax, 0);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.Damage, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.Crit, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.Speed, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.AoEDamage, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.AoECooldown, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.Charges, 0);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.ChargeDamage, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.ChargeCooldown, 0f);
            Set_BaseStat(StatGroup.Bonus, BaseStatType.Luck, 0f);
            Set_BaseStat(StatGroup.Base, BaseStatType.Health, 4);
        }
        /// <summary>
        /// Writes all weapon stats for a newly equipped weapon. Damage, speed, knockback, AoE
        /// cooldown and attack speed are pushed into the controller as they are set, and attack
        /// speed comes last, where the Knightmare multiplier applies. The beam sizes use the
        /// current ChargeShotSize.
        /// </summary>
        public void WeaponStatSetup(float damage, float speed, float knockback, float aoeDamage, float aoeCooldown, float chargeCooldown, float chargeDamage, float crit, float attackSpeed)
        {
            PlayersManagementSystem.instance.GetPlayerController(playerNum).abilityManager.AimAbility(false);

            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMin = (3f * ChargeShotSize);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMax = (3f * ChargeShotSize);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMin = (3f * ChargeShotSize);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMax = (3f * ChargeShotSize);

            Set_BaseStat(StatGroup.Weapon, BaseStatType.Damage, damage);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.Speed, speed);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.Knockback, knockback);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.AoEDamage, aoeDamage);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.AoECooldown, aoeCooldown);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.ChargeCooldown, chargeCooldown);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.ChargeDamage, chargeDamage);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.Crit, crit);
            Set_BaseStat(StatGroup.Weapon, BaseStatType.AttackSpeed, attackSpeed);
        }
        #endregion

        #region BossBattle
        //reduce health of player by num
        public void LoseHealth(int num, GameObject obj = null, bool respawnOtherPlayerHealth = false)
        {
            // Hits from a NugBuddy skip every filter, the flash and thorns, and go straight to
            // shield then health.
            if (obj != null && obj.GetComponent<NugBuddy>())
            {
                // Splits damage across shield and health: shield 1 and num 3 set the shield to 0
                // and send the remaining 2 to health. With shield 3 and num 2 the shield simply
                // drops to 1. A single point never splits.
                if (num > 1 && Shield > 0)
                {
                    if ((Shield - num) < 0)
                    {
                        num -= Shield;
                        // base shield is lost. num is now the damage left over.
                        Set_BaseStat(StatGroup.Base, BaseStatType.Shield, 0);
                    }
                }

                if (Shield > 0)
                {
                    Change_BaseStat(BaseStatType.Shield, -num);
                }
                else
                {
                    Change_BaseStat(BaseStatType.Health, -num);
                }

                return;
            }

            // A respawn transfer, which gives health to the other player, bypasses every block,
            // skips the shield and thorns, and always comes out of health.
            if (!respawnOtherPlayerHealth)
            {
                // Dashing, jumping, post-hit invincibility, being dead, the debug toggle and the
                // death-pause shield each cancel the hit with no effect at all.
                if (PlayersManagementSystem.instance.GetPlayerController(playerNum).GetIsDashing() == true || PlayersManagementSystem.instance.GetPlayerController(playerNum).GetIsJumping() == true)
                    return;

                if (isInvincible == true)
                {
                    return;
                }
                if (PlayersManagementSystem.instance.GetPlayerController(playerNum).isAlive == false)
                {
                    return;
                }
                //disable all hits while invulnerable
                if (Invulnerable)
                {
                    return;
                }

                // Set by DeathPause for five seconds after a saved death.
                if (deathPauseShield)
                {
                    return;
                }

                // Trap immunities need the source object; a hit with no obj is never filtered by
                // them.
                if (hasMetalBoots && obj != null)
                {
                    if (obj.GetComponent<Traps.SpikeTrapController>())
                    {
                        return;
                    }
                }
                if (hasFireShield && obj != null)
                {
                    if (obj.GetComponent<Traps.FireTrapController>()
                        || (obj.GetComponent<BossSlamHitDetector>() && obj.GetComponent<BossSlamHitDetector>().isFire))
                    {
                        return;
                    }
                }

                // An active shield model absorbs the whole hit: it is hidden, a running
                // dash-shield timer is stopped because the shield is already down, and
                // invincibility starts without the white flash.
                if (hasShieldPassive || hasDashShield)
                {
                    if (shieldModel.activeInHierarchy)
                    {
                        if (hasDashShield)
                        {
                            if (_DashShieldTimer != null)
                            {
                                StopCoroutine(_DashShieldTimer);
                                _DashShieldTimer = null;
                            }
                        }
                        isInvincible = true;
                        shieldModel.SetActive(false);
                        StartCoroutine(InvincibleTimer(true));
                        return;
                    }
                }

                //damage during challenge shrine causes failure
                if (ChallengeShrineActivated)
                {
                    ChallengeDamagetaken = true;
                }

                if (BossActivated == true)
                {
                    BossDamageTaken = true;
                }

            }
            // From here the hit is accepted. isInvincible is set before shield or health change,
            // so further hits are dropped until InvincibleTimer clears it.
            isInvincible = true;

            AudioHQ.instance.Play_SX_Player_Hurt();

            // Hit pause, the analytics count, rumble and screen shake run for every accepted hit,
            // respawn transfers included.
            HitFramesController.Get.PauseHit();
            PlayerDataManager.instance.Analytics.DamageTaken();
            ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f), 0f, 0f);
            CameraController.Get.ShakeScreenFalloff(0.1f, 0.5f, 0.5f, 0);


            // Same split as the NugBuddy branch, skipped for respawn transfers so those come only
            // out of health.
            if (!respawnOtherPlayerHealth && num > 1 && Shield > 0)
            {
                if ((Shield - num) < 0)
                {
                    num -= Shield;
                    // base shield is lost. num is now the damage left over.
                    Set_BaseStat(StatGroup.Base, BaseStatType.Shield, 0);
                }
            }
            if (!respawnOtherPlayerHealth && Shield > 0)
            {
                Change_BaseStat(BaseStatType.Shield, -num);
            }
            else
            {
                Change_BaseStat(BaseStatType.Health, -num);
            }

            // A hit that leaves health at 0 or below starts no flash timer, so isInvincible stays
            // true.
            if (Health > 0)
            {
                StartCoroutine(InvincibleTimer(false));
            }
            if (respawnOtherPlayerHealth)
            {
                return;
            }

            // Super thorns replaces plain thorns: it hits every tagged enemy and, with plain
            // thorns also owned, at double damage. Plain thorns strikes only the attacker and
            // never a boss.
            if (hasSuperThorns)
            {
                SuperThorns();
            }
            else if (hasThorns)
            {
                if (obj != null)
                {
                    if (obj.GetComponent<EnemyData>() && !obj.GetComponent<EnemyData>().isBoss)
                    {
                        obj.GetComponent<EnemyData>().DoDamage(Damage, playerNum, "Thorns", new Vector3());
                    }
                }
            }
            // Elemental thorns hit the attacker on top of either thorns mode and do not need the
            // plain thorns flag.
            if (hasBurnThorns || hasStunThorns || hasSlowThorns || hasShockThorns)
            {
                if (obj != null)
                {
                    if ((obj.GetComponent<EnemyData>()))
                    {
                        PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>().DoPassive_Thorns(obj.GetComponent<EnemyData>(), obj.GetComponent<EnemyMover>());
                    }
                }
            }

            HasTakenDamageDuringARun = true;
        }
        /// <summary>
        /// Flashes the meshes for invincibleTime and then clears isInvincible. The first phase is
        /// white, skipped for shield blocks, then it alternates normal and transparent roughly
        /// every flashTimer seconds, and it always ends on the normal materials.
        /// </summary>
        public IEnumerator InvincibleTimer(bool isShield)
        {
            float flashTimer = invincibleTime / (flashesWhenHit * 2);
            bool currentlyFlashed = true;
            float timer = 0;
            if (!isShield)
            {
                HitMatChanger(1);
            }
            yield return new WaitForSeconds(flashTimer);
            float t = flashTimer;
            while (t < invincibleTime)
            {
                if (timer >= flashTimer && currentlyFlashed == false)
                {
                    HitMatChanger(2);
                    currentlyFlashed = true;
                    timer = 0;
                }
                else if (timer >= flashTimer)
                {
                    HitMatChanger(3);
                    currentlyFlashed = false;
                    timer = 0;
                }
                // timer counts toward the next swap and t toward the end; both gain the frame
                // time, so the loop lasts about invincibleTime in total.
                timer += Time.deltaTime;
                yield return null;
                t += Time.deltaTime;
            }
            HitMatChanger(3);
            isInvincible = false;
        }
        public bool allowRespawn = false;

        /// <summary>
        /// Blocks respawn until the sinking finishes, clears an active challenge shrine, tells the
        /// controller to die, switches the audio listener's follow target and reports the death to
        /// PlayersManagementSystem.
        /// </summary>
        public void Death()
        {
            allowRespawn = false;
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Player_Death();
            }
            // Prevent strange behaviour if challenge shrine pick up causes death before reaching boss room
            if (ChallengeShrineActivated)
            {
                ChallengeShrineActivated = false;
            }
            StartCoroutine(SinkIntoFloor());
            PlayersManagementSystem.instance.GetPlayerController(playerNum).Die();

            audioListener.GetComponent<Follow>().switchFollowTarget();
            PlayersManagementSystem.instance.Death();
        }
        /// <summary>
        /// Waits one second, then lowers the model 0.3 units per second for three seconds, about
        /// 0.9 units, and only then allows respawn. In co-op the prompt appears only if the other
        /// player (index 1 for player 0, else 0) has more than 1 health.
        /// </summary>
        IEnumerator SinkIntoFloor()
        {
            yield return new WaitForSeconds(1f);
            float t = 0;
            while (t < 3)
            {
                PlayersManagementSystem.instance.GetPlayerController(playerNum).playerModel.transform.Translate(new Vector3(0, -Time.deltaTime * 0.3f, 0));
                yield return null;
                t += Time.deltaTime;
            }
            allowRespawn = true;
            if (PlayerDataManager.coopMode)
            {
                if (PlayersManagementSystem.instance.GetPlayerManager((playerNum == 0 ? 1 : 0)).Health > 1)
                {
                    UI_Manager.instance.ShowPlayerRespawnPrompt(playerNum, true);
                }
            }
        }
        #endregion

        #region Charges

        /// <summary>
        /// Instantly fills the lowest empty slot, one per call, and returns true. When every slot
        /// is full it returns false and only updates canUseBeam. A running refill re-picks its slot
        /// each frame, so it moves on to the next empty slot with its accumulated time.
        /// </summary>
        public bool ChargeBeam()
        {
            for (int i = 0; i < _Charges.Count; i++)
            {
                if (!_Charges[i].IsAvailable)
                {
                    _Charges[i].Charge = 100;
                    canUseBeam = true;
                    return true;
                }
            }
            if (GetChargesAvailable() > 0)
                canUseBeam = true;
            else
                canUseBeam = false;
            return false;
        }

        /// <summary>
        /// Drains a held beam from one slot, picked on the first call as the highest full slot and
        /// kept until EndLosePartialBeamCharge. The UI gets Charge / 100, so 100 minus 30 shows as
        /// 0.7.
        /// </summary>
        public void LosePartialBeamCharge(float num)
        {
            if (partialCharge == null)
            {
                partialCharge = GetFirstAvailableCharge();
            }
            partialCharge.Charge -= num;
            UI_Manager.instance.RechargeBeamCharge(partialCharge.index, (partialCharge.Charge / 100), playerNum);
        }

        /// <summary>
        /// Clears the remembered slot so the next beam picks again, then starts a refill; the
        /// drained slot is now below 100 and counts as empty.
        /// </summary>
        public void EndLosePartialBeamCharge()
        {
            if (GetChargesAvailable() <= 0)
                canUseBeam = false;

            partialCharge = null;
            StartChargeRecharge();
        }

        /// <summary>
        /// Spends one full charge while keeping full charges packed at the low end: the spent slot
        /// takes over the progress of the slot being refilled, which drops to 0. For example, [100,
        /// 100, 40] becomes [100, 40, 0]. With no full slot nothing is spent, but a refill still
        /// starts.
        /// </summary>
        public void LoseBeamCharge()
        {
            if (GetChargesAvailable() > 0)
            {
                if (_Charges.Count > GetChargesAvailable())
                {
                    ChargeObj available = GetFirstAvailableCharge();
                    ChargeObj unavailable = GetFirstUnavailableCharge();
                    available.Charge = unavailable.Charge;
                    unavailable.Charge = 0;
                }
                else
                {
                    GetFirstAvailableCharge().Charge = 0;

                }
                UI_Manager.instance.UseBeamCharge(GetChargesAvailable(), playerNum);
            }
            if (GetChargesAvailable() <= 0)
                canUseBeam = false;

            StartChargeRecharge();
        }

        /// <summary>
        /// Restarts the refill from scratch unless every slot is full. A stopped coroutine leaves
        /// isChargeRecharging true, which is how the next check knows a refill was interrupted.
        /// </summary>
        public void StartChargeRecharge()
        {
            if (GetChargesAvailable() >= _Charges.Count)
            {
                return;
            }
            if (ChargeRecharge != null)
            {
                StopCoroutine(ChargeRecharge);
                ChargeRecharge = null;
            }
            if (isChargeRecharging)
            {
                UI_Manager.instance.UseBeamCharge(GetChargesAvailable() + 1, playerNum);
            }
            ChargeRecharge = RechargeCharge();
            StartCoroutine(ChargeRecharge);
        }

        /// <summary>
        /// Refills the lowest empty slot, starting from its current charge: 40 with a 20 second
        /// cooldown starts at 8 seconds. Time runs normally while the current room is uncleared or
        /// in the boss room and doubles otherwise, so the remaining 12 seconds take 6 outside
        /// combat. When done it fills the slot and chains to the next.
        /// </summary>
        private IEnumerator RechargeCharge()
        {
            isChargeRecharging = true;
            ChargeObj curCharge = GetFirstUnavailableCharge();

            chargeRechargeTime = ((curCharge.Charge / 100) * ChargeCooldown);
            while (chargeRechargeTime < ChargeCooldown)
            {
                if ((DungeonData.LocalDungeonData.instance && !DungeonData.LocalDungeonData.instance.CurrentRoom.isCleared) || PlayersManagementSystem.instance.GetPlayerController(playerNum).inBossRoom)
                {
                    chargeRechargeTime += Time.deltaTime;
                }
                else
                {
                    //Bonus For Out Of Combat
                    chargeRechargeTime += 2 * Time.deltaTime;
                }
                // The slot's charge is rewritten each frame from elapsed time: 10 seconds at 5 per
                // second gives 50. If another path filled every slot meanwhile, time jumps to the
                // cooldown to end the loop.
                if (GetChargesAvailable() < _Charges.Count)
                {
                    curCharge = GetFirstUnavailableCharge();
                    UI_Manager.instance.RechargeBeamCharge(curCharge.index, (chargeRechargeTime / ChargeCooldown), playerNum);
                    GetFirstUnavailableCharge().Charge = Mathf.Clamp((chargeRechargeTime * GetChargePerSecond()), 0, 100);
                }
                else
                {
                    chargeRechargeTime = ChargeCooldown;
                }
                yield return null;
            }
            // Trims an overshoot and shows the slot full; curCharge is the slot last picked in the
            // loop.
            if (chargeRechargeTime > ChargeCooldown)
            {
                UI_Manager.instance.RechargeBeamCharge(curCharge.index, 1, playerNum);
                chargeRechargeTime = ChargeCooldown;
            }
            curCharge.Charge = 100;
            chargeRechargeTime = 0;
            if (GetChargesAvailable() > 0)
            {
                canUseBeam = true;
            }
            else
            {
                canUseBeam = false;
            }

            // Cleared before chaining so the next StartChargeRecharge does not treat this as an
            // interrupted refill.
            isChargeRecharging = false;
            StartChargeRecharge();
        }

        #endregion

        #region AoEAura

        /// <summary>
        /// Spends one AoE charge if any remain, tells the UI the new count, and starts a refill
        /// whether or not a charge was spent.
        /// </summary>
        public void LoseAoECharge()
        {
            if (AoECharges > 0)
            {
                AoECharges--;

                UI_Manager.instance.UseAoE(AoECharges, playerNum);
            }
            if (AoECharges <= 0)
                canUseAoE = false;

            StartAoERecharge();
        }
        /// <summary>
        /// Same restart rule as the beam: skipped when full, and an interrupted refill is detected
        /// through isAoERecharging.
        /// </summary>
        public void StartAoERecharge()
        {
            if (AoECharges >= AoEChargeMax)
                return;

            if (AoERecharge != null)
            {
                StopCoroutine(AoERecharge);
                AoERecharge = null;
            }
            if (isAoERecharging)
            {
                UI_Manager.instance.UseAoE(AoECharges + 1, playerNum);
            }
            AoERecharge = RechargeAoECharge();
            StartCoroutine(AoERecharge);
        }

        /// <summary>
        /// Counts up to AoECooldown at the same in-combat and double out-of-combat rates as the
        /// beam refill, then adds one charge and chains. aoeRechargeTime is not reset on entry, so
        /// a restart resumes: 4 of 7 seconds done leaves 3.
        /// </summary>
        private IEnumerator RechargeAoECharge()
        {
            isAoERecharging = true;
            while (aoeRechargeTime < AoECooldown)
            {
                if ((DungeonData.LocalDungeonData.instance && !DungeonData.LocalDungeonData.instance.CurrentRoom.isCleared) || PlayersManagementSystem.instance.GetPlayerController(playerNum).inBossRoom)
                {
                    aoeRechargeTime += Time.deltaTime;
                }
                else
                {
                    //Bonus For Out Of Combat
                    aoeRechargeTime += 2 * Time.deltaTime;
                }
                // The slot drawn as filling is the one at index AoECharges, the first empty slot.
                if (AoECharges < AoEChargeMax)
                {
                    UI_Manager.instance.RechargeAoE(AoECharges, (aoeRechargeTime / AoECooldown), playerNum);
                }
                else
                {
                    aoeRechargeTime = AoECooldown;
                }
                yield return null;
            }

            aoeRechargeTime = 0;

            // Guarded so a refill that finishes after the count reached the maximum adds nothing.
            if (AoECharges < AoEChargeMax)
                AoECharges++;
            if (AoECharges > 0)
                canUseAoE = true;
            else
                canUseAoE = false;

            isAoERecharging = false;
            StartAoERecharge();
        }

        #endregion

        #region Damage&Crit

        /// <summary>
        /// Reseeds Unity's generator from the clock, rolls an integer from 0 to 99 and compares it
        /// with Crit: Crit 25 crits on rolls 0 to 24, one in four. Crit 100 or more crits on every
        /// roll, and 0 or less never does.
        /// </summary>
        public float CheckCrit()
        {
            UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
            int num = Random.Range(0, 100);
            if (num < Crit)
            {
                return CritDamageMultiplier;
            }
            return 1;
        }

        #endregion

        #region Respawn

        /// <summary>
        /// Stops any beam refill and fills every slot, redrawing each as full. Clearing
        /// isChargeRecharging keeps the next StartChargeRecharge from treating the stopped refill
        /// as interrupted.
        /// </summary>
        public void ResetChargeCooldowns()
        {
            if (ChargeRecharge != null)
            {
                StopCoroutine(ChargeRecharge);
                ChargeRecharge = null;
            }
            for (int i = 0; i < _Charges.Count; i++)
            {
                UI_Manager.instance.RechargeBeamCharge(i, 1, playerNum);
                _Charges[i].Charge = 100;
            }
            chargeRechargeTime = 0;
            isChargeRecharging = false;
            canUseBeam = true;

        }
        /// <summary>
        /// Does the same for beam and AoE charges together. AoE charges are added one at a time so
        /// the UI redraws each empty slot as full, and aoeRechargeTime is zeroed so the next AoE
        /// refill starts from nothing.
        /// </summary>
        public void ResetCooldowns()
        {
            if (AoERecharge != null)
            {
                StopCoroutine(AoERecharge);
                AoERecharge = null;
            }
            if (ChargeRecharge != null)
            {
                StopCoroutine(ChargeRecharge);
                ChargeRecharge = null;
            }
            for (int i = 0; i < _Charges.Count; i++)
            {
                UI_Manager.instance.RechargeBeamCharge(i, 1, playerNum);
                _Charges[i].Charge = 100;
            }
            while (AoECharges < AoEChargeMax)
            {
                UI_Manager.instance.RechargeAoE(AoECharges, 1, playerNum);
                AoECharges++;
            }
            aoeRechargeTime = 0;
            chargeRechargeTime = 0;
            isAoERecharging = false;
            isChargeRecharging = false;
            canUseAoE = true;
            canUseBeam = true;

        }
        #endregion

        #region Unlock
        /// <summary>
        /// Moves this player to the boss lair teleport point, keeping its height, and turns it to
        /// match the point's facing; the buddy, if any, goes one unit along x from the same point.
        /// Cooldowns are refilled before the fight and the boss spawns last.
        /// </summary>
        public void InitiateBossBattle()
        {
            GameObject dbTp = BossSpawnManager.instance.GetDebugBossLairTeleport().gameObject;
            ResetCooldowns();
            PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position = new Vector3(dbTp.transform.position.x, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.y, dbTp.transform.position.z);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.forward = dbTp.transform.forward;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).TeleportInEffect();

            CameraController.Get.Recall();

            //turn off xray for boss fight
            TurnOffXray(false);

            //reset sword trail
            PlayersManagementSystem.instance.GetPlayerController(playerNum).characterEventTrigger.swordsmanWeaponTrail.Reinit();

            //move buddy to boss fight if there is one
            if (NugBuddy.Get)
                NugBuddy.Get.gameObject.transform.position = new Vector3(dbTp.transform.position.x + 1, NugBuddy.Get.gameObject.transform.position.y, dbTp.transform.position.z);

            UI_Manager.instance.ShowPlayerButton(false, playerNum);
            BossSpawnManager.instance.SpawnBoss();
        }
        /// <summary>
        /// Set by LoseHealth when a hit is accepted or blocked by a shield, and cleared at the end
        /// of InvincibleTimer.
        /// </summary>
        [HideInInspector]
        public bool isInvincible;

        /// <summary>
        /// A coroutine is needed because the wrap-up waits one second before switching the camera
        /// back.
        /// </summary>
        public void BossDead()
        {
            StartCoroutine(BossDeadDelay());
        }

        /// <summary>
        /// Picks one exit setup by progress, and only the first matching branch runs: medium Forest
        /// and hard Coastal each spawn two portals, an arena training session gets one portal
        /// registered with its manager and no cleared message, and any other run gets one portal.
        /// </summary>
        IEnumerator BossDeadDelay()
        {
            if (BossDamageTaken == false)
            {
                UI_Manager.instance._NotificationUI.Notification("Perfect!", 0, default(Color));
            }

            yield return new WaitForSeconds(1);
            CameraController.Get.NormalMode();

            BossActivated = false;
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Stop_MX();
            }

            if ((PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Medium && PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest))
            {
                // The portal prefab is loaded from Resources each time; only the portal at end
                // point 1 calls ToCoast, and both get loadNextLevel true.
                GameObject dungeonDoor = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"),
                    BossSpawnManager.instance.GetDebugBossLairEndTeleport(1).position, Quaternion.Euler(new Vector3(0, 30f, 0)));
                dungeonDoor.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
                dungeonDoor.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
                dungeonDoor.GetComponentInChildren<DistortPortal>().ToCoast();
                dungeonDoor.GetComponentInChildren<DistortPortal>().SetUp();

                BossLair.instance.tp1 = dungeonDoor;

                GameObject hubTeleport = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"),
                BossSpawnManager.instance.GetDebugBossLairEndTeleport(0).position, Quaternion.Euler(new Vector3(0, 60f, 0)));
                hubTeleport.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
                hubTeleport.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
                hubTeleport.GetComponentInChildren<DistortPortal>().SetUp();

                BossLair.instance.tp2 = hubTeleport;
                UI_Manager.instance.DungeonCleared();

                yield break;
            }
            if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Hard && PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
            {
                // Same two-portal setup, but the portal at end point 1 calls ToMountains.
                GameObject dungeonDoor = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"),
                 BossSpawnManager.instance.GetDebugBossLairEndTeleport(1).position, Quaternion.Euler(new Vector3(0, 30f, 0)));
                dungeonDoor.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
                dungeonDoor.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
                dungeonDoor.GetComponentInChildren<DistortPortal>().ToMountains();
                dungeonDoor.GetComponentInChildren<DistortPortal>().SetUp();

                BossLair.instance.tp1 = dungeonDoor;

                GameObject hubTeleport = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"),
                BossSpawnManager.instance.GetDebugBossLairEndTeleport(0).position, Quaternion.Euler(new Vector3(0, 60f, 0)));
                hubTeleport.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
                hubTeleport.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
                hubTeleport.GetComponentInChildren<DistortPortal>().SetUp();

                BossLair.instance.tp2 = hubTeleport;
                UI_Manager.instance.DungeonCleared();

                yield break;
            }
            // original boss run.
            if (Training.ArenaTrainingManager.instance)
            {
                GameObject returnToHub = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"), BossSpawnManager.instance.GetDebugBossLairEndTeleport(0).position, Quaternion.Euler(new Vector3(0, 45f, 0)));
                returnToHub.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
                returnToHub.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
                returnToHub.GetComponentInChildren<DistortPortal>().SetUp();
                Training.ArenaTrainingManager.instance.BossReturnTele = returnToHub;
                BossLair.instance.tp1 = returnToHub;
                yield break;
            }
            GameObject hubTeleporter = (GameObject)Instantiate(Resources.Load("Environment/PortalDoor"), BossSpawnManager.instance.GetDebugBossLairEndTeleport(0).position, Quaternion.Euler(new Vector3(0, 45f, 0)));
            hubTeleporter.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
            hubTeleporter.GetComponentInChildren<DistortPortal>().loadNextLevel = true;
            hubTeleporter.GetComponentInChildren<DistortPortal>().SetUp();

            BossLair.instance.tp1 = hubTeleporter;
            UI_Manager.instance.DungeonCleared();
        }
        #endregion

        #region Pickups
        /// <summary>
        /// Heals 2 when below the maximum and reports whether the pickup was used; the cap in
        /// Change_BaseStat turns 3 of 4 into 4, not 5.
        /// </summary>
        public bool HealthPickup()
        {
            if (Health < HealthMax)
            {
                Change_BaseStat(BaseStatType.Health, 2);
                return true;
            }
            return false;
        }
        /// <summary>
        /// After respawning a new player, give them an additional health (if not max health)
        /// </summary>
        public bool GiveRespawnedHealth()
        {
            if (Health < HealthMax)
            {
                Change_BaseStat(BaseStatType.Health, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refuses the pickup at 6 shield and returns false; AddStatBonus uses that result to count
        /// shields that did not fit.
        /// </summary>
        public bool ShieldPickup()
        {
            if (Shield < 6)
            {
                Change_BaseStat(BaseStatType.Shield, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Currency is pooled on player 0, and any other player forwards the amount there. An
        /// amount of 0 only refreshes the UI, which SetStats relies on.
        /// </summary>
        public void CurrencyPickup(int amt)
        {
            if (playerNum != 0)
            {
                PlayersManagementSystem.instance.GetPlayerManager(0).CurrencyPickup(amt);
            }
            else
            {
                Currency += amt;
                UI_Manager.instance.UpdateCurrency(Currency);
            }
        }
        #endregion

        #region PassiveSpecials
        /// <summary>
        /// Re-arms the passive shield and ends any death-pause block, so the restored shield then
        /// absorbs hits by the normal shield rule.
        /// </summary>
        public void ResetSpecials()
        {
            if (hasShieldPassive)
            {
                if (deathPauseShield)
                {
                    deathPauseShield = false;
                }
                shieldModel.SetActive(true);
            }
        }

        bool deathPauseShield;
        /// <summary>
        /// Replaces a lethal hit once: clears its own flag, shows the shield, adds 8 health through
        /// the capped path and blocks all damage for 5 seconds. Health -1 with a maximum of 6 comes
        /// back to 6.
        /// </summary>
        void DeathPause()
        {
            hasDeathPause = false;
            deathPauseShield = true;
            shieldModel.SetActive(true);
            Change_BaseStat(BaseStatType.Health, 8);
            StartCoroutine(DeathPauseTimer());
        }
        /// <summary>
        /// Hides the shield only if deathPauseShield is still set, so a ResetSpecials call during
        /// the 5 seconds keeps the passive shield showing.
        /// </summary>
        IEnumerator DeathPauseTimer()
        {
            yield return new WaitForSeconds(5);
            if (deathPauseShield)
            {
                shieldModel.SetActive(false);
                deathPauseShield = false;
            }
        }

        /// <summary>
        /// Sets both values outright, so activating twice does not stack: +50 crit and -20 damage
        /// percent, which turns weapon damage 10 into 8 with no other bonus.
        /// </summary>
        public void CritOil(bool Activate = false)
        {
            if (Activate)
            {
                CritOilBonus = 50;
                CritOilDebuff = -20;
            }
            else
            {
                CritOilBonus = 0;
                CritOilDebuff = 0;
            }
        }


        #endregion

        /// <summary>
        /// Writes _Opacity on the second material of each mesh that has at least two: true writes 0
        /// and false writes 2. The loop length comes from meshMats, which has one entry per mesh.
        /// </summary>
        public void TurnOffXray(bool b)
        {
            for (int i = 0; i < meshMats.Length; i++)
            {
                if (meshes[i].materials.Length > 1)
                {
                    if (b)
                    {
                        meshes[i].materials[1].SetFloat("_Opacity", 0);
                    }
                    else
                    {
                        meshes[i].materials[1].SetFloat("_Opacity", 2);
                    }
                }
            }
        }

        /// <summary>
        /// meshMats holds the original first material of each mesh, parallel to meshes;
        /// HitMatChanger restores from it.
        /// </summary>
        private Material[] meshMats, beltMats;
        /// <summary>
        /// Colour given back to the second material when a flash ends.
        /// </summary>
        public Color xrayStartColor;
        /// <summary>
        /// Swaps the first material of every mesh: 0 red, 1 white, 2 transparent, and any other
        /// value restores the cached original. Meshes with a second material get a matching tint on
        /// it, or xrayStartColor on restore.
        /// </summary>
        void HitMatChanger(int flashType)
        {
            //Red
            if (flashType == 0)
            {
                for (int i = 0; i < meshMats.Length; i++)
                {
                    meshes[i].material = hitRedMaterial;
                    if (meshes[i].materials.Length > 1)
                    {
                        meshes[i].materials[1].color = Color.red;
                    }
                }
            }
            //White
            else if (flashType == 1)
            {
                for (int i = 0; i < meshMats.Length; i++)
                {
                    meshes[i].material = hitWhiteMaterial;
                    if (meshes[i].materials.Length > 1)
                    {
                        meshes[i].materials[1].color = Color.white;
                    }

                }
            }
            //Transparent
            else if (flashType == 2)
            {
                for (int i = 0; i < meshMats.Length; i++)
                {
                    meshes[i].material = hitTransMaterial;
                    if (meshes[i].materials.Length > 1)
                    {
                        meshes[i].materials[1].color = Color.grey;
                    }
                }
            }
            else
            {
                for (int i = 0; i < meshMats.Length; i++)
                {
                    meshes[i].material = meshMats[i];
                    if (meshes[i].materials.Length > 1)
                    {
                        meshes[i].materials[1].color = xrayStartColor;
                    }
                }
            }
        }
        /// <summary>
        /// Damages every object tagged Enemy that has EnemyData, at double Damage when plain thorns
        /// is also owned (10 becomes 20), and applies elemental thorns to each. During a boss fight
        /// every boss, found by type rather than tag, also takes plain Damage, so a boss tagged
        /// Enemy would be hit by both loops.
        /// </summary>
        void SuperThorns()
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            float dam = Damage;
            if (hasThorns)
            {
                dam *= 2;
            }
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].GetComponent<EnemyData>())
                {
                    enemies[i].GetComponent<EnemyData>().DoDamage(dam, playerNum, "SuperThorns", new Vector3());
                    if (hasBurnThorns || hasStunThorns || hasSlowThorns || hasShockThorns)
                    {
                        if (enemies[i].GetComponent<EnemyData>())
                        {
                            PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>().DoPassive_Thorns(enemies[i].GetComponent<EnemyData>(), enemies[i].GetComponent<EnemyMover>());
                        }
                    }
                }
            }

            if (BossActivated == true)
            {
                EnemyData[] enemies2 = (UnityEngine.Object.FindObjectsOfType<EnemyData>());
                for (int i = 0; i < enemies2.Length; i++)
                {
                    if (enemies2[i].isBoss)
                    {
                        enemies2[i].DoDamage(Damage, playerNum, "SuperThorns", new Vector3());
                    }
                }
            }
        }
        /// <summary>
        /// Shows the shield for 0.5 seconds after a dash when the dash shield is owned. If the
        /// passive shield is already up it does nothing, so the dash timer cannot later hide a
        /// passive shield; a new dash restarts the timer instead of stacking.
        /// </summary>
        public void DashShield()
        {
            if (!hasDashShield)
                return;

            if (hasShieldPassive)
            {
                if (shieldModel.activeInHierarchy)
                    return;
            }

            shieldModel.SetActive(true);
            if (_DashShieldTimer != null)
            {
                StopCoroutine(_DashShieldTimer);
                _DashShieldTimer = null;
            }
            _DashShieldTimer = waitDashShield();
            StartCoroutine(_DashShieldTimer);
        }
        IEnumerator _DashShieldTimer;
        /// <summary>
        /// Ends the dash shield after its half second; LoseHealth stops this timer when the shield
        /// absorbs a hit first.
        /// </summary>
        IEnumerator waitDashShield()
        {
            yield return new WaitForSeconds(0.5f);
            shieldModel.SetActive(false);
        }

        /// <summary>
        /// Each call counts one. On every twentieth call the counter resets, health regen or the
        /// Basic effect heals through HealthPickup, and shield regen adds 1 shield while below 6.
        /// </summary>
        public void Regen()
        {
            KILLSCOUNTER++;
            if (KILLSCOUNTER >= KILLSTOREGEN)
            {
                KILLSCOUNTER = 0;
                if (hasHPRegen || hasBasicEffect)
                {
                    HealthPickup();
                }
                if (hasShieldRegen && Shield < 6)
                {
                    ShieldPickup();
                }
            }
        }

        /// <summary>
        /// Applies or removes one item bonus: isAdd false negates the amount and sends it through
        /// the same Change_BaseStat case, so removal undoes addition for the additive stats.
        /// Integer stats are truncated, so 1.7 applies as 1.
        /// </summary>
        public void AddStatBonus(PlayerItems.StatBonus bonus, bool isAdd = true, bool fromHub = true)
        {
            float amt = bonus.Amount;
            if (!isAdd)
            {
                amt = -amt;
            }
            switch (bonus.Type)
            {
                case BaseStatType.HealthMax:
                    // Raising the maximum from the hub also heals the same amount, so 3 of 4 with
                    // +2 becomes 5 of 6; elsewhere only the maximum rises. Lowering it clamps
                    // health inside Change_BaseStat.
                    if (amt > 0)
                    {
                        // increase health max
                        Change_BaseStat(BaseStatType.HealthMax, (int)amt);

                        if (fromHub)
                        {
                            // add diff of health max to player health to get back updated
                            Change_BaseStat(BaseStatType.Health, (int)amt);
                        }
                    }
                    else
                    {
                        Change_BaseStat(BaseStatType.HealthMax, (int)amt);
                    }
                    break;
                case BaseStatType.Shield:
                    // Each shield point is tried as a pickup, and points that do not fit under the
                    // cap of 6 drop as shield loot at the player: shield 5 with 3 points keeps one
                    // and drops two. A removal (negative amount) changes nothing here.
                    float shieldCount = amt;
                    for (int i = 0; i < shieldCount; i++)
                    {
                        if (ShieldPickup())
                        {
                            amt--;
                        }
                    }
                    if (amt > 0)
                    {
                        Loot.LootManager.SpawnLoot(transform.position, Pickups.Pickup.PickupType.Shield, (int)amt);
                    }
                    break;
                case BaseStatType.Damage:
                    Change_BaseStat(BaseStatType.Damage, amt);
                    break;
                case BaseStatType.Crit:
                    Change_BaseStat(BaseStatType.Crit, amt);
                    break;
                case BaseStatType.Speed:
                    Change_BaseStat(BaseStatType.Speed, amt);
                    break;
                case BaseStatType.AttackSpeed:
                    Change_BaseStat(BaseStatType.AttackSpeed, amt);
                    break;
                case BaseStatType.Knockback:
                    Change_BaseStat(BaseStatType.Knockback, amt);
                    break;
                case BaseStatType.Luck:
                    Change_BaseStat(BaseStatType.Luck, amt);
                    break;
                case BaseStatType.AoECharge:
                    Change_BaseStat(BaseStatType.AoECharge, (int)amt);
                    break;
                case BaseStatType.AoEDamage:
                    Change_BaseStat(BaseStatType.AoEDamage, amt);
                    break;
                case BaseStatType.AoECooldown:
                    Change_BaseStat(BaseStatType.AoECooldown, amt);
                    break;
                case BaseStatType.DashCooldown:
                    Change_BaseStat(BaseStatType.DashCooldown, amt);
                    break;
                case BaseStatType.Charges:
                    Change_BaseStat(BaseStatType.Charges, (int)amt);
                    break;
                case BaseStatType.ChargeDamage:
                    Change_BaseStat(BaseStatType.ChargeDamage, amt);
                    break;
                case BaseStatType.ChargeCooldown:
                    Change_BaseStat(BaseStatType.ChargeCooldown, amt);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shrine costs bypass every LoseHealth filter, the flash and thorns, but still run the
        /// death check in Change_BaseStat.
        /// </summary>
        public void LoseHealth_Shrine(int num)
        {
            Change_BaseStat(BaseStatType.Health, -num);
        }
        public void LoseShield_Shrine(int num)
        {
            Change_BaseStat(BaseStatType.Shield, -num);
        }


        /// <summary>
        /// Returns the damage bonus percent this weapon earns from owned set effects. The
        /// descriptor check runs after the type check and overrides it instead of adding: a Heavy
        /// Axe with Vanguard and Celtic gets 20, not 35. With setMastery the result is stored and
        /// feeds Damage.
        /// </summary>
        public float WeaponMasteryCheck(WeaponCreationManager.Weapon weapon, bool setMastery = false)
        {
            float bonus = 0f;

            switch (weapon.Base.Type)
            {
                case WeaponCreationManager.WeaponType.Light:
                    if (hasBuccaneerEffect)
                    {
                        bonus = 15f;
                    }
                    break;
                case WeaponCreationManager.WeaponType.Medium:
                    if (hasRoninEffect)
                    {
                        bonus = 10f;
                    }
                    break;
                case WeaponCreationManager.WeaponType.Medium2H:
                    if (hasRoninEffect)
                    {
                        bonus = 10f;
                    }
                    break;
                case WeaponCreationManager.WeaponType.Heavy:
                    if (hasVanguardEffect)
                    {
                        bonus = 15f;
                    }
                    break;
                case WeaponCreationManager.WeaponType.Heavy2H:
                    if (hasVanguardEffect)
                    {
                        bonus = 15f;
                    }
                    break;
            }

            switch (weapon.descriptor)
            {
                case "Axe":
                    if (hasCelticEffect)
                    {
                        bonus = 20f;
                    }
                    break;
                case "Blunt":
                    if (hasHornedEffect)
                    {
                        bonus = 15f;
                    }
                    break;
                case "Polearm":
                    if (hasAmphibiousEffect)
                    {
                        bonus = 20f;
                    }
                    break;
            }

            if (setMastery)
            {
                WeaponMastery = (int)bonus;
            }
            return bonus;
        }

        /// <summary>
        /// Rewrites the current weapon's base attack speed so the Knightmare multiplier in
        /// Set_BaseStat is applied once to that value; any item attack speed added to the weapon
        /// group is discarded.
        /// </summary>
        public void KnightmareSpeedSet()
        {
            Set_BaseStat(StatGroup.Weapon, BaseStatType.AttackSpeed, WeaponCreationManager.instance.Data.CurWeapon[playerNum].Base.AttackSpeed);
        }

        /// <summary>
        /// Copies health and shield into the static per-player arrays that SetStats and
        /// RecheckHealth read back; currency is saved only from player 0, which holds it.
        /// </summary>
        public void SaveStats()
        {
            PlayerDataManager.PlayerHealth[playerNum] = Health;
            PlayerDataManager.PlayerShield[playerNum] = Shield;
            if (playerNum == 0)
            {
                PlayerDataManager.PlayerCurrency = Currency;
            }
        }

        /// <summary>
        /// Restores saved values after shrine effects are reapplied, so the saved shield replaces
        /// any shield the shrines gave. Health is adjusted by the difference from HealthMax, which
        /// yields the saved value only when health equals HealthMax on entry: 6 + (3 - 6) = 3.
        /// </summary>
        public void SetStats()
        {
            Shrines.ShrineManager.RedoShrineEffects(playerNum);
            Set_BaseStat(StatGroup.Base, BaseStatType.Shield, PlayerDataManager.PlayerShield[playerNum]);
            Change_BaseStat(BaseStatType.Health, PlayerDataManager.PlayerHealth[playerNum] - HealthMax);
            Currency = PlayerDataManager.PlayerCurrency;
            BossCurrency = PlayerDataManager.instance.Data.BossCurrency;
            CurrencyPickup(0);
        }

        /// <summary>
        /// Reloads saved health and clamps it to the current maximum, with no death check, then
        /// refreshes the UI and audio.
        /// </summary>
        public void RecheckHealth()
        {
            Health = PlayerDataManager.PlayerHealth[playerNum];
            if (Health > HealthMax)
            {
                Health = HealthMax;
            }
            UI_Manager.instance.UpdateHealth(playerNum);
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Set_Player_Health_RTPC();
            }
        }

        /// <summary>
        /// Adds renderers for newly attached parts with the same filter as Start and caches their
        /// materials. Existing entries keep their cached originals, and it does nothing before
        /// Start has built the list.
        /// </summary>
        public void AddMesh(Renderer[] meshesToAdd)
        {
            if (meshes == null)
            {
                return;
            }
            foreach (Renderer rend in meshesToAdd)
            {
                if (rend.GetType() == typeof(MeshRenderer) || rend.GetType() == typeof(SkinnedMeshRenderer))
                {
                    if (rend.gameObject.name != "Shield")
                    {
                        meshes.Add(rend);
                    }
                }
            }
            Material[] oldMats = meshMats;
            meshMats = new Material[meshes.Count];
            for (int i = 0; i < meshes.Count; i++)
            {
                // Old entries are copied across so each mesh keeps the material it had before any
                // flash; only new meshes read their current material.
                if (i < oldMats.Length)
                {
                    meshMats[i] = oldMats[i];
                }
                else
                {
                    meshMats[i] = meshes[i].material;
                }
            }
        }
    }
    #endregion
}
