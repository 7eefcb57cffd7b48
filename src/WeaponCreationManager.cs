/*
 * Builds randomized weapons for a Unity game from stat tables held in GameData. Awake registers
 * the component as the static instance and calls SetupWeaponsData, which groups base stats and
 * per-class cores by weapon type and fills the static skin and passive pools. CreateWeapon reseeds
 * Unity's Random from the dungeon seed and an advancing index, draws a skin weighted by difficulty
 * tier, applies weight-type and proficiency bonuses through SetBonus, then draws passives by
 * class. Each drawn skin or passive is removed from its static pool until HubSetupData,
 * DungeonSetupData or SetupWeaponsData rebuilds it. It also estimates DPS and builds a comparison
 * text that OnGUI draws.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponCreationManager : MonoBehaviour 
{
	/// <summary>
	/// Keys WeaponsData, and CreateWeapon casts a skin's integer WeaponType into this enum, so the
	/// member order must match those integers.
	/// </summary>
	public enum WeaponType
	{
		Light,
		Medium,
		Medium2H,
		Heavy,
		Heavy2H
	}

	/// <summary>
	/// The integer value of each class (D=0 to S=4) indexes the tier weight arrays in
	/// GetRandomWeaponSkin and the per-class core lookup, so reordering members changes which tier
	/// each weight applies to.
	/// </summary>
	public enum WeaponClass
	{
		D,
		C,
		B,
		A,
		S
	}

	/// <summary>
	/// Each value selects a fixed set of stat bonuses in GetProficiencyBonuses; None matches no
	/// case and yields no bonuses.
	/// </summary>
	public enum WeaponProficiencies
	{
		//None
		None,

		//D/C
		Brutal,
		Practical,

		//C/B
		//Light
		Magic,
		//Medium
		Basic,
		Long,
		//Heavy
		Smashing
	}

	/// <summary>
	/// The stat kinds SetBonus knows how to scale; a StatBonus Amount counts signed steps of the
	/// percentage that SetBonus applies to each kind.
	/// </summary>
	public enum WeaponStatBonuses
	{
		Damage,
		Crit,
		AoEDamage,
		AoECooldown,
		ChargeDamage,
		ChargeCooldown
	}

	/// <summary>
	/// Attack speed, movement speed and knockback shared by every class of one weapon type; Weapon
	/// copies it so CreateWeapon can alter a single weapon's speed and knockback without touching
	/// the table entry.
	/// </summary>
	[System.Serializable]
	public class BaseWeapon
	{
		public WeaponType Type;
		public float AttackSpeed;
		public float Speed;
		public float Knockback;

		public BaseWeapon(BaseWeaponNode node)
		{
			Type = node._BaseWeapon.Type;
			AttackSpeed = node._BaseWeapon.AttackSpeed;
			Speed = node._BaseWeapon.Speed;
			Knockback = node._BaseWeapon.Knockback;
		}

        public BaseWeapon(BaseWeapon baseWep)
        {
            Type = baseWep.Type;
            AttackSpeed = baseWep.AttackSpeed;
            Speed = baseWep.Speed;
            Knockback = baseWep.Knockback;
        }
	}

	/// <summary>
	/// Per-type, per-class damage and cooldown figures; SetBonus reads these as the bases that
	/// bonus percentages scale.
	/// </summary>
	[System.Serializable]
	public class WeaponCore
	{
		public WeaponType Type;
		public WeaponClass Class;

		public float Damage;
		public float AoEDamage;
		public float AoECooldown;
		public float ChargeDamage;
		public float ChargeCooldown;

		public WeaponCore(WeaponCoreNode node)
		{
			Type = node._WeaponCore.Type;
			Class = node._WeaponCore.Class;

			Damage = node._WeaponCore.Damage;
			AoEDamage = node._WeaponCore.AoEDamage;
			AoECooldown = node._WeaponCore.AoECooldown;
			ChargeDamage = node._WeaponCore.ChargeDamage;
			ChargeCooldown = node._WeaponCore.ChargeCooldown;
		}

        /// <summary>
        /// Field-by-field copy used by the Weapon constructor, so each weapon owns its core apart
        /// from the shared WeaponsData table.
        /// </summary>
        public WeaponCore(WeaponCore core)
        {
            Type = core.Type;
            Class = core.Class;

            Damage = core.Damage;
            AoEDamage = core.AoEDamage;
            AoECooldown = core.AoECooldown;
            ChargeDamage = core.ChargeDamage;
            ChargeCooldown = core.ChargeCooldown;
        }
	}

	/// <summary>
	/// Deltas layered on top of a core by SetBonus; every field starts at zero, so an absent bonus
	/// adds nothing.
	/// </summary>
	[System.Serializable]
	public class WeaponBonus
	{
		public float Damage;
		public float Crit;
		public float AoEDamage;
		public float AoECooldown;
		public float ChargeDamage;
		public float ChargeCooldown;

		public WeaponBonus()
		{
			
		}
	}

	/// <summary>
	/// One weapon type's base plus all of its cores keyed by class.
	/// </summary>
	[System.Serializable]
	public class WeaponData
	{
		public WeaponType Type;
		public BaseWeapon Base;
		public Dictionary<WeaponClass, WeaponCore> Cores;

		/// <summary>
		/// Type comes from the base, not the cores. Two cores with the same Class make
		/// Dictionary.Add throw, and a class with no core only fails later when CreateWeapon or
		/// GetStartingWeapon looks it up.
		/// </summary>
		public WeaponData(BaseWeapon bases, List<WeaponCore> cores)
		{
			Cores = new Dictionary<WeaponClass, WeaponCore>();

			Base = bases;
			Type = Base.Type;
			for(int i = 0; i < cores.Count; i++)
			{
				Cores.Add(cores[i].Class, cores[i]);
			}
		}
	}

	/// <summary>
	/// Amount is a signed step count; for example Damage with Amount -1 lowers damage by one 6%
	/// step of the core value.
	/// </summary>
	[System.Serializable]
	public class StatBonus
	{
		public WeaponStatBonuses Type;
		public int Amount;

		public StatBonus(WeaponStatBonuses type, int amount)
		{
			Type = type;
			Amount = amount;
		}
	}

	[System.Serializable]
	public class Weapon
	{
		public string Skin;
		public string Name;

		public BaseWeapon Base;
		public WeaponCore Core;
		public WeaponBonus Bonus;
		public List<PlayerItems.PassiveBonus> Passives = new List<PlayerItems.PassiveBonus>();

		public string descriptor;

		/// <summary>
		/// Base and Core are copies; Bonus stays null until the caller assigns it, and Passives
		/// starts empty.
		/// </summary>
		public Weapon(BaseWeapon _base, WeaponCore core)
		{
			Base = new BaseWeapon(_base);
			Core = new WeaponCore(core);
		}
	}

	/// <summary>
	/// Static pool of skins still eligible to drop; GetRandomWeaponSkin removes each skin it
	/// returns.
	/// </summary>
	public static List<PlayerItems.PlayerItem> AVAILABLE_WEAPON_SKINS;
    public static List<PlayerItems.PassiveBonus> AVAILABLE_PASSIVES = null;

	public static WeaponCreationManager instance { get; set; }

	public GameData Data;

	/// <summary>
	/// Backing list for AvailableWeaponTypes, refilled with all five types whenever it is read
	/// while empty.
	/// </summary>
	[SerializeField] private List<WeaponType> _AvailableWeaponTypes = new List<WeaponType>();

	public Dictionary<WeaponType, WeaponData> WeaponsData = new Dictionary<WeaponType, WeaponData>();

	public Weapon DebugWeapon;

	/// <summary>
	/// Static copy of the inspector flag; only HubSetupData writes it, and SetupWeaponsData and
	/// DungeonSetupData read it to decide whether locked items join the pools.
	/// </summary>
	public static bool _OVERRIDE_UNLOCKS = false;
	public bool OVERRIDE_UNLOCKS;

	[SerializeField] private bool _ReaperExists = false;

	string textToShow = string.Empty;
	private bool canShow = false;

	/// <summary>
	/// Every out parameter gets a default first, because C# requires all of them to be assigned
	/// before the method returns.
	/// </summary>
	public static void GetRandomWeaponSkin(PlayerData.PlayerDataManager.DifficultyTypes difficulty,
		out WeaponType type, out WeaponClass m_class, out string keycode, 
		out string name, out WeaponProficiencies proficiency, out PlayerItems.PlayerWeaponWeightType weight, out string descriptor)
	{
        keycode = string.Empty;
        name = string.Empty;
        type = WeaponType.Light;
        m_class= WeaponClass.D;
        proficiency = WeaponProficiencies.None;
        weight = PlayerItems.PlayerWeaponWeightType.Regular;
        descriptor = PlayerItems.WeaponDescriptors.Sword.ToString();

		// Each entry is how many times every skin of that class index is copied into the draw
		// list; a difficulty with no case leaves all zeros, which drops to the whole-pool fallback
		// below.
		int[] newWeight = new int[5];

        //Determine the average tier and it's ratio to the Top tier (S) items
        //Set the weight around that ratio.
		switch (difficulty)
		{
			case PlayerData.PlayerDataManager.DifficultyTypes.Easy:
                newWeight = new int[5] { 3, 1, 0, 0, 0};
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Medium:
                newWeight = new int[5] { 3, 3, 1, 0, 0};
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Hard:
                newWeight = new int[5] { 1, 3, 3, 1, 0};
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Insane:
                newWeight = new int[5] { 0, 1, 3, 3, 1};
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Satanic:
                newWeight = new int[5] { 0, 0, 1, 3, 3 };
                // If the B, A and S classes hold fewer than 10 skins between them, the weights
                // widen to include C so the draw has more variety; with 3 B, 2 A and 1 S skins the
                // count is 6, so the wider array applies.
                if (GetUniqueSkinCount(newWeight) < 10) {
                    newWeight = new int[5] { 0, 1, 4, 6, 4 };
                }
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Demonic:
                newWeight = new int[5] { 0, 0, 0, 1, 3 };
                                // Demonic widens up to twice, each time taking in one lower class
                                // whenever the skins counted so far number fewer than 10.
                                if (GetUniqueSkinCount(newWeight) < 10) {
                    newWeight = new int[5] { 0, 0, 1, 4, 6 };
                    if (GetUniqueSkinCount(newWeight) < 10) {
                        newWeight = new int[5] { 0, 1, 4, 7, 7 };
                    }
                }
				break;
		}

        List<PlayerItems.PlayerItem> weightedSkins = new List<PlayerItems.PlayerItem>();

        List<PlayerItems.PlayerItem> curClassList = new List<PlayerItems.PlayerItem>();
        // A skin's chance is its class weight over the total entries; on Easy with 4 D skins and 2
        // C skins the list holds 4×3 + 2×1 = 14 entries, so each D skin has 3/14 and each C skin
        // 1/14.
        for (int i = 0; i < newWeight.Length; ++i) {
            if (newWeight[i] > 0) {
                // get all the items for this weight
                curClassList = AVAILABLE_WEAPON_SKINS.FindAll(val => (int)val.Class == i);
                for (int j = 0; j < curClassList.Count; ++j) {
                    for (int k = 0; k < newWeight[i]; ++k) {
                        weightedSkins.Add(curClassList[j]);
                    }
                }
            }
        }

        // When no skin sits in any weighted class, the draw becomes uniform over the whole pool.
        if (weightedSkins.Count == 0) {
            weightedSkins.AddRange(AVAILABLE_WEAPON_SKINS);
        }

        PlayerItems.PlayerItem rndSkin = weightedSkins[Random.Range(0, weightedSkins.Count)];

        // The chosen skin leaves the pool so later drops cannot repeat it until the pool is
        // rebuilt.
        AVAILABLE_WEAPON_SKINS.Remove(rndSkin);

        keycode = rndSkin.Keycode;
        name = rndSkin.DisplayName;
        type = (WeaponType)rndSkin.WeaponType;
        m_class = rndSkin.Class;
        proficiency = rndSkin.Proficiency;
        weight = rndSkin.WeightType;
        descriptor = rndSkin.Descriptor.ToString();
	}

    /// <summary>
    /// Counts pool skins in every class with a positive weight; the weight's size does not matter,
    /// only whether it is above zero.
    /// </summary>
    public static int GetUniqueSkinCount(int[] weight) {
        int uniques = 0;
        for (int i = 0; i < weight.Length; ++i) {
            if (weight[i] > 0) {
                // get all the items for this weight
                List<PlayerItems.PlayerItem> list = AVAILABLE_WEAPON_SKINS.FindAll(val => (int)val.Class == i);               
                uniques += list.Count;
            }
        }

        return uniques;
    }

	/// <summary>
	/// Reading this while the list is empty resets it to all five weapon types before returning it.
	/// </summary>
	public List<WeaponType> AvailableWeaponTypes
	{
		get
		{
			if(_AvailableWeaponTypes.Count == 0)
			{
				ResetWeaponTypes();
			}

			return _AvailableWeaponTypes;
		}
		set
		{
			_AvailableWeaponTypes = value;
		}
	}

	public void ResetWeaponTypes()
	{
		_AvailableWeaponTypes.Clear();
		_AvailableWeaponTypes.Add(WeaponType.Light);
		_AvailableWeaponTypes.Add(WeaponType.Medium);
		_AvailableWeaponTypes.Add(WeaponType.Medium2H);
		_AvailableWeaponTypes.Add(WeaponType.Heavy);
		_AvailableWeaponTypes.Add(WeaponType.Heavy2H);
	}

	/// <summary>
	/// Post-increments the index, so each call seeds Random with a new value and a given dungeon
	/// seed repeats the same results only if the calls happen in the same order; adding or removing
	/// any SetSeed call shifts every later draw.
	/// </summary>
	void SetSeed()
	{
		Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
	}

	public bool ReaperExists
	{
		get
		{
			return _ReaperExists;
		}
		set
		{
			_ReaperExists = value;
		}
	}

	/// <summary>
	/// Data must already be assigned, since SetupWeaponsData reads its lists immediately.
	/// </summary>
	void Awake()
	{
		instance = this;

		SetupWeaponsData();
	}

	/// <summary>
	/// Always uses the class D core and skips the weight-type adjustments CreateWeapon makes; name,
	/// descriptor and proficiency all come from the master-list entry whose Keycode equals skin.
	/// Bonuses go into weapon.Bonus.
	/// </summary>
	public Weapon GetStartingWeapon(string skin, WeaponType type)
	{
		WeaponData wepData = WeaponsData[type];
		WeaponClass wepClass = WeaponClass.D;

		Weapon weapon;

		weapon = new Weapon(wepData.Base, wepData.Cores[wepClass]);
		weapon.Bonus = new WeaponBonus();

		weapon.Skin = skin;
		weapon.Name = Data.MASTER_WEAPONS_LIST.Find(val => val.Keycode == skin).DisplayName;
        weapon.descriptor = Data.MASTER_WEAPONS_LIST.Find(val => val.Keycode == skin).Descriptor.ToString();

		WeaponBonus bonus = new WeaponBonus();

		List<StatBonus> statBonuses = GetProficiencyBonuses(Data.MASTER_WEAPONS_LIST.Find(val => val.Keycode == skin).Proficiency);

		for(int i = 0; i < statBonuses.Count; i++)
		{
			SetBonus(weapon.Core, weapon.Bonus, statBonuses[i]);
		}

		return weapon;
	}

	/// <summary>
	/// Copies the inspector flag into the static flag that later setup calls read, then rebuilds
	/// the skin pool: build-allowed and unlocked skins, or every build-allowed skin when the
	/// override is on.
	/// </summary>
	public void HubSetupData()
	{
		_OVERRIDE_UNLOCKS = OVERRIDE_UNLOCKS;

		AVAILABLE_WEAPON_SKINS = new List<PlayerItems.PlayerItem>();

		if(_OVERRIDE_UNLOCKS == false)
			AVAILABLE_WEAPON_SKINS = Data.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && val.IsUnlocked);
		else
			AVAILABLE_WEAPON_SKINS = Data.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild);
	}

	/// <summary>
	/// Rebuilds the skin pool as HubSetupData does, then removes the three named keycodes and any
	/// skin a player currently holds.
	/// </summary>
	public void DungeonSetupData()
	{
		AVAILABLE_WEAPON_SKINS = new List<PlayerItems.PlayerItem>();

		if(_OVERRIDE_UNLOCKS == false)
			AVAILABLE_WEAPON_SKINS = Data.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && val.IsUnlocked);
		else
			AVAILABLE_WEAPON_SKINS = Data.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild);

		// After RemoveAt, i-- keeps the index on the element that slid into the gap, and break
		// leaves the player loop so the removed entry is not tested again; Data.CurWeapon must
		// hold at least MAXPLAYERCOUNT entries.
		for(int i = 0; i < AVAILABLE_WEAPON_SKINS.Count; i++)
		{
			for(int j = 0; j < PlayersManagementSystem.MAXPLAYERCOUNT; j++)
			{
				if(AVAILABLE_WEAPON_SKINS[i].Keycode == "Straight Sword" || AVAILABLE_WEAPON_SKINS[i].Keycode ==  "Worn Cleaver" || AVAILABLE_WEAPON_SKINS[i].Keycode == "Arming Sword")
				{
					AVAILABLE_WEAPON_SKINS.RemoveAt(i);
					i--;
					break;
				}

				if(Data.CurWeapon[j] != null && AVAILABLE_WEAPON_SKINS[i].Keycode == Data.CurWeapon[j].Skin)
				{
					AVAILABLE_WEAPON_SKINS.RemoveAt(i);
					i--;
					break;
				}
			}
		}
	}

	/// <summary>
	/// One WeaponData per custom base, holding every custom core of the same type; two bases of the
	/// same type make Add throw.
	/// </summary>
	public void SetupWeaponsData()
	{
		WeaponsData = new Dictionary<WeaponType, WeaponData>();

		for(int i = 0; i < Data.CustomBaseWeapons.Count; i++)
		{
			WeaponData data = new WeaponData(Data.CustomBaseWeapons[i], Data.CustomCoreWeapons.FindAll(val => val.Type == Data.CustomBaseWeapons[i].Type));
			WeaponsData.Add(Data.CustomBaseWeapons[i].Type, data);
		}

        AVAILABLE_PASSIVES = new List<PlayerItems.PassiveBonus>();

		// Without the override only build-allowed, unlocked passives qualify; with it, every
		// passive whose Keycode is not null does.
		if(_OVERRIDE_UNLOCKS == false)
			AVAILABLE_PASSIVES = Data.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && val.IsUnlocked);
		else
			AVAILABLE_PASSIVES = Data.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.Keycode != null);

		DungeonSetupData();
	}


	/// <summary>
	/// Reseeds, picks the difficulty, draws a skin, rebuilds the weapon from that skin's type and
	/// class, applies weight then proficiency bonuses, and finally rolls and draws passives.
	/// </summary>
	public Weapon CreateWeapon(bool isBoss = false)
	{
        //Generate a seed based on the dungeon seed and a seed index. the Seed Index will advance every itme the seed is set.
		SetSeed();

        //if the boss is being created, check the difficulty index, and bump it up 1 if you can.
		PlayerData.PlayerDataManager.DifficultyTypes weaponDifficulty = (PlayerData.PlayerDataManager._CurrentDifficulty);
		// A boss drop uses the next difficulty value up unless the current one is already Demonic.
		if (isBoss == true && (int)(PlayerData.PlayerDataManager._CurrentDifficulty) < (int)(PlayerData.PlayerDataManager.DifficultyTypes.Demonic))
		{
			weaponDifficulty = (PlayerData.PlayerDataManager.DifficultyTypes)((int)(PlayerData.PlayerDataManager._CurrentDifficulty) + 1);
		}

        //Set up weapon info
		WeaponType weaponType = WeaponType.Light;
		WeaponClass weaponClass = WeaponClass.D;
		WeaponProficiencies weaponProficiency = WeaponProficiencies.None;
		PlayerItems.PlayerWeaponWeightType weaponWeight = PlayerItems.PlayerWeaponWeightType.Regular;

		// A placeholder weapon built from the Light class D entries exists only to receive the
		// skin, name and descriptor as out targets, so those table entries must exist.
		Weapon weapon = new Weapon(WeaponsData[weaponType].Base, WeaponsData[weaponType].Cores[weaponClass]);

		GetRandomWeaponSkin(weaponDifficulty, out weaponType, out weaponClass, out weapon.Skin, out weapon.Name, out weaponProficiency, out weaponWeight, out weapon.descriptor);

		// The real weapon comes from the drawn type and class, so WeaponsData needs a core for
		// every class a skin can carry.
		Weapon newweapon = new Weapon(WeaponsData[weaponType].Base, WeaponsData[weaponType].Cores[weaponClass]);

		newweapon.Skin = weapon.Skin;
		newweapon.Name = weapon.Name;
        newweapon.descriptor = weapon.descriptor;

		WeaponBonus bonus = new WeaponBonus();

        //Add in the weight elements before doing skin bonuses
		switch(weaponWeight)
		{
			case PlayerItems.PlayerWeaponWeightType.Light:
				{
					StatBonus statBonus = new StatBonus(WeaponStatBonuses.Damage, -1);
					SetBonus(newweapon.Core, bonus, statBonus);
					newweapon.Base.AttackSpeed = newweapon.Base.AttackSpeed + 0.2f;
					newweapon.Base.Knockback = newweapon.Base.Knockback - 0.3f;
				}
				break;
			case PlayerItems.PlayerWeaponWeightType.Regular:
				//do nothing
				break;
			case PlayerItems.PlayerWeaponWeightType.Heavy:
				{
					StatBonus statBonus = new StatBonus(WeaponStatBonuses.Damage, 1);
					SetBonus(newweapon.Core, bonus, statBonus);
					newweapon.Base.AttackSpeed = newweapon.Base.AttackSpeed - 0.2f;
					newweapon.Base.Knockback = newweapon.Base.Knockback + 0.3f;
				}
				break;
		}

		// These bonuses go into the same object as the weight bonus; Damage adds up (Heavy +2 then
		// Brutal CeilToInt(2 × 1.2) = 3 gives 5), while other kinds overwrite an earlier value of
		// the same kind.
		List<StatBonus> statBonuses = GetProficiencyBonuses(weaponProficiency);

		for(int i = 0; i < statBonuses.Count; i++)
		{
			SetBonus(newweapon.Core, bonus, statBonuses[i]);
		}

		newweapon.Bonus = bonus;
		//Finish Skin bonuses

		//Determine how many Passives to get, then pull from the list of passives until you have that many
		int passiveCount = RollPassives(newweapon.Core.Class);
		// This is the static pool itself, not a copy, so every passive drawn below is removed from
		// AVAILABLE_PASSIVES for later weapons too.
		var passives = AVAILABLE_PASSIVES;
		newweapon.Passives = new List<PlayerItems.PassiveBonus>();

		for(int p = 0; p < passiveCount; ++p)
		{
            // When the pool runs dry the weapon simply gets fewer passives than rolled.
            if (passives.Count > 0) {
				newweapon.Passives.Add(GetRandomPassive(passives));
			}
		}

		DebugWeapon = newweapon;
		return newweapon;
	}

	/// <summary>
	/// Returns a fresh list each call; None, or any value without a case, gives an empty list.
	/// </summary>
	public List<StatBonus> GetProficiencyBonuses(WeaponProficiencies type)
	{
		List<StatBonus> proficiencyBonuses = new List<StatBonus>();

		StatBonus proficiency = null;

		switch(type)
		{
			case WeaponProficiencies.Brutal:
				proficiency = new StatBonus(WeaponStatBonuses.Damage, 2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.Crit, 2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, -2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeCooldown, -2);
				proficiencyBonuses.Add(proficiency);
				break;
			case WeaponProficiencies.Practical:
				proficiency = new StatBonus(WeaponStatBonuses.Crit, 1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeCooldown, 2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, 2);
				proficiencyBonuses.Add(proficiency);
				break;
			case WeaponProficiencies.Magic:
				proficiency = new StatBonus(WeaponStatBonuses.ChargeDamage, 3);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeCooldown, 2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoEDamage, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, -1);
				proficiencyBonuses.Add(proficiency);
				break;
			case WeaponProficiencies.Basic:
				proficiency = new StatBonus(WeaponStatBonuses.Damage, 3);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.Crit, 1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeDamage, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeCooldown, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoEDamage, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, -1);
				proficiencyBonuses.Add(proficiency);
				break;
			case WeaponProficiencies.Long:
				proficiency = new StatBonus(WeaponStatBonuses.Crit, 3);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoEDamage, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, -1);
				proficiencyBonuses.Add(proficiency);
				break;
			case WeaponProficiencies.Smashing:
				proficiency = new StatBonus(WeaponStatBonuses.AoEDamage, 3);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.AoECooldown, 2);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeDamage, -1);
				proficiencyBonuses.Add(proficiency);
				proficiency = new StatBonus(WeaponStatBonuses.ChargeCooldown, -1);
				proficiencyBonuses.Add(proficiency);
				break;
		}

		return proficiencyBonuses;
	}

	/// <summary>
	/// Random.Range(0, 100) yields 0 to 99, so C gets one passive 10% of the time, B 30%, A two 10%
	/// and one 30%, S two 20% and one 30%. D returns 0 without calling SetSeed, so it does not
	/// advance the seed index.
	/// </summary>
	int RollPassives (WeaponClass wepClass)
	{
		int passiveCount = 0;

		int rand = 0;

		switch(wepClass)
		{
			case WeaponClass.D:
				//Do nothing
				break;
			case WeaponClass.C:
				SetSeed();
				rand = Random.Range(0, 100);
				if(rand >= 90)
				{
					passiveCount = 1;
				}
				break;
			case WeaponClass.B:
				SetSeed();
				rand = Random.Range(0, 100);
				if(rand >= 70)
				{
					passiveCount = 1;
				}
				break;
			case WeaponClass.A:
				SetSeed();
				rand = Random.Range(0, 100);
				if(rand >= 90)
				{
					passiveCount = 2;
				}
				else if(rand >= 60)
				{
					passiveCount = 1;
				}
				break;
			case WeaponClass.S:
				SetSeed();
				rand = Random.Range(0, 100);
				if(rand >= 80)
				{
					passiveCount = 2;
				}
				else if(rand >= 50)
				{
					passiveCount = 1;
				}
				break;
		}

		return passiveCount;
	}

	/// <summary>
	/// Damage accumulates with +=, while every other kind replaces the previous value. CeilToInt
	/// rounds up, so a negative result moves toward zero: AoECooldown 4 with Amount -2 gives -2 ×
	/// 0.6 = -1.2, stored as -1. Crit ignores the core: Amount 2 gives 10.
	/// </summary>
	void SetBonus(WeaponCore core, WeaponBonus bonus, StatBonus b)
	{
		switch(b.Type)
		{
			case WeaponStatBonuses.Damage:
				bonus.Damage += Mathf.CeilToInt(b.Amount * (core.Damage * 0.06f));
				break;
			case WeaponStatBonuses.Crit:
				bonus.Crit = b.Amount * 5f;
				break;
			case WeaponStatBonuses.AoEDamage:
				bonus.AoEDamage = Mathf.CeilToInt(b.Amount * (core.AoEDamage * 0.2f));
				break;
			case WeaponStatBonuses.AoECooldown:
				bonus.AoECooldown = Mathf.CeilToInt(b.Amount * (core.AoECooldown * 0.15f));
				break;
			case WeaponStatBonuses.ChargeDamage:
				bonus.ChargeDamage = Mathf.CeilToInt(b.Amount * (core.ChargeDamage * 0.20f));
				break;
			case WeaponStatBonuses.ChargeCooldown:
				bonus.ChargeCooldown = Mathf.CeilToInt(b.Amount * (core.ChargeCooldown * 0.20f));
				break;
		}
	}

	/// <summary>
	/// Reseeds first, then removes the pick from the list it was given so the same passive cannot
	/// be drawn twice; the list must not be empty.
	/// </summary>
	PlayerItems.PassiveBonus GetRandomPassive(List<PlayerItems.PassiveBonus> available)
	{
		SetSeed();
		PlayerItems.PassiveBonus Passive = available[Random.Range(0, available.Count)];
		available.Remove(Passive);
		Passive.SetPassive();
		return Passive;
	}

	/// <summary>
	/// Compares a player's current weapon with a candidate using the player's Crit and a fixed
	/// multiplier per type (2.42, 1.45 or 0.89), then writes the lines of text for OnGUI to show.
	/// </summary>
	public void CompareDebugWeapon(Weapon swap, int playerNum)
	{
		Weapon cur = Data.CurWeapon[playerNum];

		string localText = string.Empty;

		float curDPS = 0f;
		float swapDPS = 0f;

		switch(cur.Base.Type)
		{
			case WeaponType.Light:
				curDPS = 2.42f * ((cur.Core.Damage + cur.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (cur.Core.Damage + cur.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium:
				curDPS = 1.45f * ((cur.Core.Damage + cur.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (cur.Core.Damage + cur.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium2H:
				curDPS = 1.45f * ((cur.Core.Damage + cur.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (cur.Core.Damage + cur.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy:
				curDPS = 0.89f * ((cur.Core.Damage + cur.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (cur.Core.Damage + cur.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy2H:
				curDPS = 0.89f * ((cur.Core.Damage + cur.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (cur.Core.Damage + cur.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
		}

		switch(swap.Base.Type)
		{
			case WeaponType.Light:
				swapDPS = 2.42f * ((swap.Core.Damage + swap.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (swap.Core.Damage + swap.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium:
				swapDPS = 1.45f * ((swap.Core.Damage + swap.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (swap.Core.Damage + swap.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium2H:
				swapDPS = 1.45f * ((swap.Core.Damage + swap.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (swap.Core.Damage + swap.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy:
				swapDPS = 0.89f * ((swap.Core.Damage + swap.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (swap.Core.Damage + swap.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy2H:
				swapDPS = 0.89f * ((swap.Core.Damage + swap.Bonus.Damage) * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * (swap.Core.Damage + swap.Bonus.Damage)) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
		}

		localText = string.Format("{0} ---> {1}\n{2} ---> {3}", cur.Skin, swap.Skin, cur.Base.Type.ToString(), swap.Base.Type.ToString());
		localText = string.Format("{0}\nDPS: {1} ---> {2}\nDamage: {3} + {4} ---> {5} + {6}\nCrit: {7} ---> {8}", localText, curDPS.ToString("f2"), swapDPS.ToString("f2"), 
						cur.Core.Damage, cur.Bonus.Damage, swap.Core.Damage, swap.Bonus.Damage,
						cur.Bonus.Crit, swap.Bonus.Crit);
		localText = string.Format("{0}\nAoE Damage: {1} + {2}--->{3} + {4}\nAoE Cooldown: {5} - {6} ---> {7} - {8}", localText, 
						cur.Core.AoEDamage, cur.Bonus.AoEDamage, swap.Core.AoEDamage, swap.Bonus.AoEDamage, 
						cur.Core.AoECooldown, cur.Bonus.AoECooldown, swap.Core.AoECooldown, swap.Bonus.AoECooldown);
		localText = string.Format("{0}\nCharge Damage: {1} + {2} ---> {3} + {4}\nCharge Cooldown: {5} - {6} ---> {7} - {8}", localText, 
						cur.Core.ChargeDamage, cur.Bonus.ChargeDamage, swap.Core.ChargeDamage, swap.Bonus.ChargeDamage, 
						cur.Core.ChargeCooldown, cur.Bonus.ChargeCooldown, swap.Core.ChargeCooldown, swap.Bonus.ChargeCooldown);

		if(cur.Passives.Count > 0 || swap.Passives.Count > 0)
		{
			// Rows run to the longer passive list, and "None" fills the shorter side.
			int passiveRows = cur.Passives.Count > swap.Passives.Count ? cur.Passives.Count : swap.Passives.Count;
			for(int i = 0; i < passiveRows; i++)
			{
				localText += "\n";

				if(cur.Passives.Count > i)
				{
					localText += cur.Passives[i].Passive;
				}
				else
				{
					localText += "None";
				}

				localText += " ---> ";

				if(swap.Passives.Count > i)
				{
					localText += swap.Passives[i].Passive;
				}
				else
				{
					localText += "None";
				}
			}
		}

		// OnGUI picks this up on its next call.
		textToShow = localText;
		canShow = true;
	}

	/// <summary>
	/// Draws a 400×400 label against the screen's right edge; it shows nothing until
	/// CompareDebugWeapon has set the text.
	/// </summary>
	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width - 400, 0, 400, 400), textToShow);
	}

	/// <summary>
	/// crit here is a mastery multiplier (1 + mastery/100), while w.Bonus.Crit is the crit
	/// percentage. For a Light weapon with AttackSpeed 1, damage 10+2, Bonus.Crit 10 and mastery 0:
	/// 3.76 × (12 × 0.9 + 24 × 0.1) = 3.76 × 13.2 ≈ 49.6.
	/// </summary>
	public static float GetWeaponDPS(Weapon w, int playerNum)
	{
		float crit = 1 + PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(w, false) / 100f;

		float value = 0;
		switch(w.Base.Type)
		{
			case WeaponType.Light:
				value = w.Base.AttackSpeed * 3.76f * ((w.Core.Damage + w.Bonus.Damage) * crit * ((100 - w.Bonus.Crit)/100) + (2 * (w.Core.Damage + w.Bonus.Damage) * crit) * (w.Bonus.Crit / 100));
				break;
			case WeaponType.Medium:
				value = w.Base.AttackSpeed * 2.5f * ((w.Core.Damage + w.Bonus.Damage) * crit * ((100 - w.Bonus.Crit)/100) + (2 * (w.Core.Damage + w.Bonus.Damage) * crit) * (w.Bonus.Crit / 100));
				break;
			case WeaponType.Medium2H:
				value = w.Base.AttackSpeed * 2.5f * ((w.Core.Damage + w.Bonus.Damage) * crit * ((100 - w.Bonus.Crit)/100) + (2 * (w.Core.Damage + w.Bonus.Damage) * crit) * (w.Bonus.Crit / 100));
				break;
			case WeaponType.Heavy:
				value = w.Base.AttackSpeed * 1.5f * ((w.Core.Damage + w.Bonus.Damage) * crit * ((100 - w.Bonus.Crit)/100) + (2 * (w.Core.Damage + w.Bonus.Damage) * crit) * (w.Bonus.Crit / 100));
				break;
			case WeaponType.Heavy2H:
				value = w.Base.AttackSpeed * 1.5f * ((w.Core.Damage + w.Bonus.Damage) * crit * ((100 - w.Bonus.Crit)/100) + (2 * (w.Core.Damage + w.Bonus.Damage) * crit) * (w.Bonus.Crit / 100));
				break;
		}

		return value;
	}

	/// <summary>
	/// Works from a raw damage and attack speed with the player's Crit in place of the weapon's
	/// bonus crit, and with no mastery multiplier; the type factors match the other overload.
	/// </summary>
	public static float GetWeaponDPS(WeaponType type, float damage, float attackSpeed, int playerNum)
	{
		float value = 0;
		switch(type)
		{
			case WeaponType.Light:
				value = attackSpeed * 3.76f * (damage * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * damage) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium:
				value = attackSpeed * 2.5f * (damage * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * damage) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Medium2H:
				value = attackSpeed * 2.5f * (damage * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * damage) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy:
				value = attackSpeed * 1.5f * (damage * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * damage) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
			case WeaponType.Heavy2H:
				value = attackSpeed * 1.5f * (damage * ((100 - PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit)/100) + (2 * damage) * (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit / 100));
				break;
		}

		return value;
	}
}
