/*
 * Builds enemy lineups for dungeon rooms from a master list of enemy templates and authored spawn
 * groups, then sizes object pools to fit those lineups. SelectEnemyGroup is the entry point. It
 * either builds a single-type aberrant lineup, or takes a base group that RollList extends with
 * extra, custom, rarity-rolled and passive-rolled enemies. FindEnemy and FindCustomEnemy build
 * each concrete enemy as a fresh EnemyObj with health scaled by difficulty. While isRecording is
 * set, they count templates in EnemyTempNums, and CompareEnemyNums folds those counts into
 * per-template peaks in EnemyNums, which SetEnemyPools reads. Every random draw first reseeds
 * Unity's generator from SeedManager.seed plus an incremented seedindex, so lineups repeat for a
 * given seed but shift if any draw is added, removed or reordered.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DralaVia.Pooling;
using DungeonData;
using PlayerData;

namespace Enemies
{
	public class EnemyDataManager : MonoBehaviour 
	{

		/// <summary>
		/// Static handle assigned in Awake; if several instances wake, the last one assigned is the
		/// one other code reaches.
		/// </summary>
		public static EnemyDataManager instance;
		/// <summary>
		/// Source of MASTER_ENEMIES_LIST, which Awake copies into the template list and the two
		/// counters.
		/// </summary>
		public GameData Data;
		/// <summary>
		/// Templates searched in order by FindEnemy, so when two entries share type, rarity and
		/// passive, the earlier one always wins.
		/// </summary>
		public List<EnemyObj> _Enemies = new List<EnemyObj>();
		/// <summary>
		/// Authored groups; after Awake their entries are template clones at passive None, shared
		/// by reference with any list that copies them directly.
		/// </summary>
		public List<SpawnGroup> _Groups = new List<SpawnGroup>();
		/// <summary>
		/// Rotation bag for SelectBaseGroup: it is refilled only when empty and loses one group per
		/// pick. CreateSpawnerBossGroup also clears and refills it.
		/// </summary>
		public List<SpawnGroup> TempGroups = new List<SpawnGroup>();
		/// <summary>
		/// Per template, the largest count any single recorded selection needed; SetEnemyPools
		/// sizes each prefab pool from it.
		/// </summary>
		public Dictionary<EnemyObj, int> EnemyNums = new Dictionary<EnemyObj, int>();
		/// <summary>
		/// Per template, the count built during the selection in progress; CompareEnemyNums folds
		/// it into EnemyNums and resets it to zero.
		/// </summary>
		public Dictionary<EnemyObj, int> EnemyTempNums = new Dictionary<EnemyObj, int>();

		/// <summary>
		/// When true, FindEnemy and FindCustomEnemy increment EnemyTempNums for the template they
		/// cloned.
		/// </summary>
		public bool isRecording { get; set; }

		/// <summary>
		/// Registers the instance, then seeds the template list and both counters from the master
		/// list. Dictionary.Add throws ArgumentException if the master list holds the same EnemyObj
		/// twice.
		/// </summary>
		void Awake()
		{
			instance = this;
			for (int i = 0; i < Data.MASTER_ENEMIES_LIST.Count; i++)
			{
				_Enemies.Add(Data.MASTER_ENEMIES_LIST[i]);
				EnemyNums.Add(Data.MASTER_ENEMIES_LIST[i], 0);
				EnemyTempNums.Add(Data.MASTER_ENEMIES_LIST[i], 0);
			}
			// Replaces each authored group entry with a clone of the first template matching its
			// type and rarity at passive None. isRecording is still false here, so these clones
			// are not counted.
			for (int i = 0; i < _Groups.Count; i++)
			{
				for (int j = 0; j < _Groups[i]._EnemyList.Count; j++)
				{
					_Groups[i]._EnemyList[j] = FindEnemy(_Groups[i]._EnemyList[j].Data.Type, _Groups[i]._EnemyList[j].Data.Rarity, Enemy.EnemyPassive.None);
				}
			}
		}

		/// <summary>
		/// Returns a uniformly drawn member of enum T after reseeding from the shared seed index.
		/// </summary>
		private static T RandomEnumValue<T> ()
        {
            var v = System.Enum.GetValues (typeof (T));
            UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
            var value = (T) v.GetValue (UnityEngine.Random.Range (0, v.Length));
            return value;
        }
		/// <summary>
		/// Clones the first template matching type, rarity and passive, or returns null if none
		/// matches. Every caller that stores the result depends on the master list holding each
		/// combination it asks for.
		/// </summary>
		public EnemyObj FindEnemy(Enemy.EnemyType type, Enemy.EnemyRarity rarity, Enemy.EnemyPassive passive = Enemy.EnemyPassive.None)
		{
			// Slimes only take None or Overcharge: any other requested passive is redirected to
			// Overcharge before the search.
			if (type == Enemy.EnemyType.Slime && passive != Enemy.EnemyPassive.None && passive != Enemy.EnemyPassive.Overcharge)
			{
				passive = Enemy.EnemyPassive.Overcharge;
			}
			for (int i = 0; i < _Enemies.Count; i++)
			{
				if (_Enemies[i].Data.Type == type && _Enemies[i].Data.Rarity == rarity && _Enemies[i].Data.Passive == passive)
				{
					// Builds a new Enemy from the template's values so that changes to the copy,
					// like the health scaling below, don't touch the template.
					EnemyObj enemy = new EnemyObj(new Enemy(_Enemies[i].Data.Type, _Enemies[i].Data.Rarity, _Enemies[i].Data.Modifier, _Enemies[i].Data.Passive, _Enemies[i].Data.Health, _Enemies[i].Data.Damage));
					enemy.elementName = _Enemies[i].elementName;
					enemy._Prefab = _Enemies[i]._Prefab;
					enemy.Data.Keycode = enemy.elementName;
					enemy.Data.SoulWorth = _Enemies[i].Data.SoulWorth;
					// Adds 15% of base health per integer step of the current difficulty,
					// truncated. Example: 100 health at difficulty value 2 gives 100 + (int)(100 ×
					// 0.15 × 2) = 130.
					enemy.Data.Health += (int)(enemy.Data.Health * 0.15f * ((int)PlayerDataManager._CurrentDifficulty));
                    // Coop multiplies the already-scaled health by 1.5, truncated, so the 130
                    // above becomes 195.
                    if (PlayerDataManager.coopMode)
                    {
                        enemy.Data.Health = (int)(enemy.Data.Health * 1.5f);
                    }
                    // The count is keyed by the template, not by the new copy, so all clones of
                    // one template add to the same counter.
                    if (isRecording)
                        EnemyTempNums[_Enemies[i]]++;
					return enemy;
				}
			}
			return null;
		}
		/// <summary>
		/// Picks uniformly among templates of the given type and rarity whose passive is Custom and
		/// clones it. At least one such template must exist, because Random.Range(0, 0) returns 0
		/// and indexing the empty list throws.
		/// </summary>
		public EnemyObj FindCustomEnemy(Enemy.EnemyType type, Enemy.EnemyRarity rarity = Enemy.EnemyRarity.Normal)
		{
			var customEnemyList = _Enemies.FindAll(val => val.Data.Type == type && val.Data.Rarity == rarity && val.Data.Passive == Enemy.EnemyPassive.Custom);
			UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
			var tempEnemy = customEnemyList[UnityEngine.Random.Range(0, customEnemyList.Count)];
			EnemyObj enemy = new EnemyObj(new Enemy(tempEnemy.Data.Type, tempEnemy.Data.Rarity, tempEnemy.Data.Modifier, tempEnemy.Data.Passive, tempEnemy.Data.Health, tempEnemy.Data.Damage));
			enemy.elementName = tempEnemy.elementName;
			enemy._Prefab = tempEnemy._Prefab;
			enemy.Data.Keycode = enemy.elementName;
			// Custom enemies scale at 30% per difficulty step with no coop multiplier. Example:
			// 100 health at difficulty value 3 gives 100 + 90 = 190.
			enemy.Data.Health += (int)(enemy.Data.Health * 0.3f * ((int)PlayerDataManager._CurrentDifficulty));
			if (isRecording) EnemyTempNums[tempEnemy]++;
            return enemy;
        }
		/// <summary>
		/// Keeps, for each template, the larger of its running peak and this selection's count,
		/// then zeroes the selection count. Example: one room needs 3 of a template and a later
		/// room needs 5, so the peak becomes 5.
		/// </summary>
		private void CompareEnemyNums()
		{
			// Iterates over a copy of the keys because writing values through the indexer while
			// enumerating the dictionary itself would invalidate the enumerator.
			var list = new List<EnemyObj>(EnemyNums.Keys);
			foreach (var enemy in list)
			{
				EnemyNums[enemy] = EnemyTempNums[enemy] > EnemyNums[enemy] ? EnemyTempNums[enemy] : EnemyNums[enemy];
				EnemyTempNums[enemy] = 0;
			}
		}
		/// <summary>
		/// Creates pools for every template whose recorded peak is above zero. Selections must
		/// therefore run, with CompareEnemyNums, before this is called, or every peak is still zero
		/// and nothing is pooled.
		/// </summary>
		public void SetEnemyPools()
		{
			foreach (var enemy in EnemyNums)
			{
				if (enemy.Value > 0)
				{
					// The prefab pool is sized to the peak count. The death animation and bits
					// pools, taken from the prefab's EnemyData component, get 20 each regardless
					// of the peak.
					ObjectPoolingManager.instance.CreatePool(enemy.Key._Prefab, enemy.Value, 1);
					ObjectPoolingManager.instance.CreatePool(enemy.Key._Prefab.GetComponent<EnemyData>().deathAnim, 20, 5);
					ObjectPoolingManager.instance.CreatePool(enemy.Key._Prefab.GetComponent<EnemyData>().bits, 20, 5, true);
				}
			}
		}

        /// <summary>
        /// Builds one room's lineup while recording template counts, and folds those counts into
        /// the peaks before returning. Both return paths must call CompareEnemyNums and clear
        /// isRecording, or counts leak into the next room.
        /// </summary>
        public List<EnemyObj> SelectEnemyGroup(PlayerDataManager.DifficultyTypes difficulty, Room r = null)
        {
            isRecording = true;
			
			// Aberrant rooms skip the base group and RollList entirely and get a single-type
			// lineup.
			if (r != null)
			{
				if (r._Type == RoomTypes.Abberant)
				{
					var abberantGroup = SelectAbberantGroup(difficulty, r);
					CompareEnemyNums();
					isRecording = false;
					return abberantGroup;
				}
			}
			
            List<EnemyObj> list = new List<EnemyObj>();
            // The base group can contain shared group entries, which are replaced below or inside
            // RollList rather than modified in place.
            list = SelectBaseGroup(difficulty, r);
            //roll list to see what effects will handout for things like Blank Slimes, Overcharged Enemies, and Speedy enemies
            if (difficulty != PlayerDataManager.DifficultyTypes.Easy)
            {
            	// RollList mutates the list it receives and returns that same list.
            	list = RollList(list, difficulty, r);

                //Slightly hacky approach to make sure totems are always in front of other enemies
                for (int i = 0; i < list.Count; i++)
                {
                    // Only the first Totem found is moved, to the end of the list.
                    if (list[i].Data.Type == Enemy.EnemyType.Totem)
                    {
                        var e = list[i];
                        list.RemoveAt(i);
                        list.Add(e);
                        break;
                    }
                }
            }
            else
            {
                // Easy coop adds one member of a random authored group; it is re-cloned by the
                // loop below like the rest.
                if (PlayerDataManager.coopMode)
                {
                    UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                    var index = UnityEngine.Random.Range(0, _Groups.Count);
                    var enemy = _Groups[index]._EnemyList[UnityEngine.Random.Range(0, _Groups[index]._EnemyList.Count)];
                    list.Add(enemy);
                }
				// 3% chance, on the same RollIt scale as RollList, for an Elite custom Skitterbot.
				if (RollIt(3))
					list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot, Enemy.EnemyRarity.Elite));
				// Re-clones every entry with its own type, rarity and passive. This turns shared
				// group entries into counted copies.
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = FindEnemy(list[i].Data.Type, list[i].Data.Rarity, list[i].Data.Passive);
				}
            }
			CompareEnemyNums();
            isRecording = false;
            return list;
        }
		/// <summary>
		/// Picks one enemy type for the whole room and fills a fixed-size lineup by difficulty:
		/// Easy 4, Medium 5, Hard 5, Insane 6, Satanic 6, Demonic 6. A difficulty outside these
		/// cases returns an empty list.
		/// </summary>
		public List<EnemyObj> SelectAbberantGroup(PlayerDataManager.DifficultyTypes difficulty, Room r)
        {
        	List<EnemyObj> list = new List<EnemyObj>();
			UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
        	List<Enemy.EnemyPassive> _PassivesList = new List<Enemy.EnemyPassive>
			{
				Enemy.EnemyPassive.None,
				Enemy.EnemyPassive.Explosive,
				Enemy.EnemyPassive.MiniSlime,
				Enemy.EnemyPassive.Overcharge
			};
			// Range(0,5) gives type values 0 to 4; Easy redraws from 0 to 3.
			int OverallType = UnityEngine.Random.Range(0,5);
			// This first draw is overwritten before any use, but it still advances the generator
			// after the reseed above.
			int OverallPassive = UnityEngine.Random.Range(0,4);
			int eliteRoll = 2;
			int TrackTypes = (int)PlayerDataManager._CurrentTrack;
			Enemy.EnemyRarity _Rarity = Enemy.EnemyRarity.Normal;
		    switch (difficulty)
		    {
		        case PlayerDataManager.DifficultyTypes.Easy:
					OverallType = UnityEngine.Random.Range(0,4);
		            for (int i = 0; i < 4; i++)
		            {
						// Each member's rarity is rolled separately, so one aberrant room can mix
						// Normal, Enhanced and Elite of the same type.
						_Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		            }
		            break;
		        case PlayerDataManager.DifficultyTypes.Medium:
		            for (int i = 0; i < 5; i++)
		            {
						_Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		            }
		            break;
		        // From Hard up, the first eliteRoll members draw a passive from the first four
		        // passive values; the rest use None. This gives 2 of 5 on Hard, 2 of 6 on Insane,
		        // 3 of 6 on Satanic and 4 of 6 on Demonic.
		        case PlayerDataManager.DifficultyTypes.Hard:
					eliteRoll = 2;
		            for (int i = 0; i < 5; i++)
		            {
						_Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                if (eliteRoll > 0)
		                {
							// The passive draw can land on value 0, so a member can use up an
							// elite slot and still end up with that passive. Slimes drawing
							// anything other than None or Overcharge become Overcharge inside
							// FindEnemy.
							OverallPassive = UnityEngine.Random.Range(0,4);
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, (Enemy.EnemyPassive)OverallPassive));
		                    eliteRoll--;
		                }
		                else
		                {
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		                }
		            }

		            break;
		        case PlayerDataManager.DifficultyTypes.Insane:
					eliteRoll = 2;
		            for (int i = 0; i < 6; i++)
		            {
		                _Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                if (eliteRoll > 0)
		                {
							OverallPassive = UnityEngine.Random.Range(0,4);
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, (Enemy.EnemyPassive)OverallPassive));
		                    eliteRoll--;
		                }
		                else
		                {
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		                }
		            }
		            break;
		        case PlayerDataManager.DifficultyTypes.Satanic:
					eliteRoll = 3;
		            for (int i = 0; i < 6; i++)
		            {
		                _Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                if (eliteRoll > 0)
		                {
							OverallPassive = UnityEngine.Random.Range(0,4);
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, (Enemy.EnemyPassive)OverallPassive));
		                    eliteRoll--;
		                }
		                else
		                {
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		                }
		            }
		            break;
		        case PlayerDataManager.DifficultyTypes.Demonic:
					eliteRoll = 4;
		            for (int i = 0; i < 6; i++)
		            {
		                _Rarity = GetAbberantRarity(difficulty, TrackTypes);
		                if (eliteRoll > 0)
		                {
							OverallPassive = UnityEngine.Random.Range(0,4);
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, (Enemy.EnemyPassive)OverallPassive));
		                    eliteRoll--;
		                }
		                else
		                {
		                    list.Add(FindEnemy((Enemy.EnemyType)OverallType, _Rarity, Enemy.EnemyPassive.None));
		                }
		            }
		            break;
		    }
        	return list;
        }

		/// <summary>
		/// Returns the starting enemies for a non-aberrant room, usually by taking a group out of
		/// the TempGroups rotation.
		/// </summary>
		public List<EnemyObj> SelectBaseGroup(PlayerDataManager.DifficultyTypes difficulty, Room r)
        {
            // Refills the bag only once every group has been taken, so groups don't repeat within
            // a cycle. The Easy filter applies to whatever difficulty triggers the refill, and
            // persists until the next refill.
            if (TempGroups.Count <= 0)
            {
                TempGroups.Clear();
                for (int i = 0; i < _Groups.Count; i++)
                {
                    var isEnemyInGroup = true;
                    // On Easy, any group containing even one Charger is left out of the refill.
                    if (difficulty == PlayerDataManager.DifficultyTypes.Easy)
                    {
                        for (int j = 0; j < _Groups[i]._EnemyList.Count; j++)
                        {
                            if (_Groups[i]._EnemyList[j].Data.Type == Enemy.EnemyType.Charger)
                            {
                                isEnemyInGroup = false;
                            }
                        }
                    }
                    if (isEnemyInGroup)
                    {
                        TempGroups.Add(_Groups[i]);
                    }
                }
            }
            List<EnemyObj> list = new List<EnemyObj>();
            if (difficulty == PlayerDataManager.DifficultyTypes.Easy)
            {
                // Easy rooms 1 and 2 skip the groups and get one or two Normal enemies of a single
                // drawn type.
                if (r != null && (r._RoomNum == 1 || r._RoomNum == 2))
                {
                    UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                    // Range(0,3) yields 0, 1 or 2, and 1 is remapped to 3, so the type value is 0,
                    // 2 or 3 with one chance in three each.
                    int num = UnityEngine.Random.Range(0, 3);
                    if (num == 1)
                    {
                        num = 3;
                    }
                    if (r._RoomNum == 1)
                    {
                        for (int i = 0; i < 1; i++)
                        {
                            list.Add(FindEnemy((Enemy.EnemyType)(num), Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None));
                        }
                        return list;
                    }
                    else if (r._RoomNum == 2)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            list.Add(FindEnemy((Enemy.EnemyType)(num), Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None));
                        }
                        return list;
                    }
                }
            }
            
            // TempGroups must be non-empty here. Random.Range(0, 0) returns 0, so an empty bag,
            // for instance if every group holds a Charger on Easy, makes the index throw.
            UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
            int r1 = UnityEngine.Random.Range(0, TempGroups.Count);
            // Adds the group's entries by reference; these are the shared objects from Awake, not
            // new copies.
            for (int i = 0; i < TempGroups[r1]._EnemyList.Count; i++)
            {
                list.Add(TempGroups[r1]._EnemyList[i]);
            }
            // Removing the chosen group is what makes the bag rotate through all groups before
            // repeating.
            TempGroups.Remove(TempGroups[r1]);
            //If difficulty is easy and room is big clone an enemy into the room
            if (difficulty == PlayerDataManager.DifficultyTypes.Easy && r != null && r.Size.x == 25)
            {
                // Rooms 25 wide on Easy get an extra clone of the first member. This needs the
                // chosen group to have at least one entry.
                list.Add(FindEnemy(list[0].Data.Type, list[0].Data.Rarity, Enemy.EnemyPassive.None));
            }
            return list;
        }

        /// <summary>
        /// Grows a base group for non-Easy difficulties. It adds extra enemies, spends a budget
        /// (_CustomRoll) on custom enemies and passives, rerolls rarities, and may add track-unique
        /// and Elite Skitterbot enemies. All additions go into the list passed in, which is also
        /// returned.
        /// </summary>
        public List<EnemyObj> RollList(List<EnemyObj> list, PlayerDataManager.DifficultyTypes difficulty, Room r = null)
        {
            // Fraction of the run reached. Example: room 6 of 11 total rooms gives 6 / (11 − 3) =
            // 0.75; without a room it is 0.
            float roomRatio = r != null ? r._RoomNum / (LocalDungeonData.TotalRooms - 3f) : 0f;
			// Chance weights below scale linearly with the difficulty's integer value.
			int diffBonus = (int)difficulty;
			// Past the halfway point, or in coop, one random member of a random authored group is
			// added.
			if (roomRatio > 0.5f || PlayerDataManager.coopMode)
			{
				UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
				var index = UnityEngine.Random.Range(0, _Groups.Count);
				var enemy = _Groups[index]._EnemyList[UnityEngine.Random.Range(0, _Groups[index]._EnemyList.Count)];
				list.Add(enemy);
			}
            // RollIt is evaluated first and always consumes a seed index, even when the other
            // conditions fail. Reordering the operands would change every later draw. If it
            // succeeds on a room 20 wide, a random existing entry is duplicated by reference.
            if (RollIt(25 * diffBonus) && diffBonus > 1 && r != null && r.Size.x == 20)
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                EnemyObj e = list[UnityEngine.Random.Range(0, list.Count)];
                list.Add(e);
            }
			// Rooms 25 wide get an extra group enemy with a chance that scales with difficulty and
			// player count, then one more "big" entry.
			if (r != null && r.Size.x == 25)
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(20 * diffBonus * PlayersManagementSystem.instance.playerCount))
                {
                    var index = UnityEngine.Random.Range(0, _Groups.Count);
                    var enemy = _Groups[index]._EnemyList[UnityEngine.Random.Range(0, _Groups[index]._EnemyList.Count)];
                    list.Add(enemy);
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                // Above difficulty value 1, the big entry is a Totem with 10 + 10 × diffBonus
                // percent chance (40% at value 3); otherwise it duplicates a random existing
                // entry.
                var bigEnemy = diffBonus > 1 && RollIt(10 + 10 * diffBonus) ? FindEnemy(Enemy.EnemyType.Totem, Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None) : list[UnityEngine.Random.Range(0, list.Count)];
                list.Add(bigEnemy);
            }
            // Above value 1, adds a random group enemy with 20 × diffBonus percent chance. Above
            // value 2, it may add a second member of that same group.
            if (diffBonus > 1 && RollIt(20 * diffBonus))
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                var index = UnityEngine.Random.Range(0, _Groups.Count);
                EnemyObj enemy = _Groups[index]._EnemyList[UnityEngine.Random.Range(0, _Groups[index]._EnemyList.Count)];
                list.Add(enemy);
                if (diffBonus > 2 && RollIt(5 * diffBonus * PlayersManagementSystem.instance.playerCount))
                {
                    enemy = _Groups[index]._EnemyList[UnityEngine.Random.Range(0, _Groups[index]._EnemyList.Count)];
                    list.Add(enemy);
                }
            }
            // Budget for custom enemies and passives: diffBonus when roomRatio ≤ 0.25, diffBonus +
            // 1 up to 0.5, and diffBonus + 2 beyond. Example: value 3 at ratio 0.75 gives 5.
            // Values outside 1 to 5 leave it at 0.
            int _CustomRoll = 0;
            switch (diffBonus)
            {
                case 1:
                    if (roomRatio <= 0.25f)
                    {
                        _CustomRoll = 1;
                    }
                    else if (roomRatio > 0.25f && roomRatio <= 0.5f)
                    {
                        _CustomRoll = 2;
                    }
                    else
                    {
                        _CustomRoll = 3;
                    }
                    break;
                case 2:
                    if (roomRatio <= 0.25f)
                    {
                        _CustomRoll = 2;
                    }
                    else if (roomRatio > 0.25f && roomRatio <= 0.5f)
                    {
                        _CustomRoll = 3;
                    }
                    else
                    {
                        _CustomRoll = 4;
                    }
                    break;
                case 3:
                    if (roomRatio <= 0.25f)
                    {
                        _CustomRoll = 3;
                    }
                    else if (roomRatio > 0.25f && roomRatio <= 0.5f)
                    {
                        _CustomRoll = 4;
                    }
                    else
                    {
                        _CustomRoll = 5;
                    }
                    break;
                case 4:
                    if (roomRatio <= 0.25f)
                    {
                        _CustomRoll = 4;
                    }
                    else if (roomRatio > 0.25f && roomRatio <= 0.5f)
                    {
                        _CustomRoll = 5;
                    }
                    else
                    {
                        _CustomRoll = 6;
                    }
                    break;
                case 5:
                    if (roomRatio <= 0.25f)
                    {
                        _CustomRoll = 5;
                    }
                    else if (roomRatio > 0.25f && roomRatio <= 0.5f)
                    {
                        _CustomRoll = 6;
                    }
                    else
                    {
                        _CustomRoll = 7;
                    }
                    break;
            }
			// Coop raises the budget by one, before any spending.
			if (PlayerDataManager.coopMode)
				_CustomRoll++;
            //Custom Enemy Main
			if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Medium)
            {
                // The custom tiers key off the global current difficulty rather than the
                // difficulty parameter. Each success spends one budget point, and later budget
                // checks see the reduced value, so the budget can go below zero.
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (_CustomRoll >= 2 && RollIt(5 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Bomber));
                    _CustomRoll--;
                }
                if (RollIt(7 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot));
                    _CustomRoll--;
                }
            }
            if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Hard)
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (_CustomRoll >= 3 && RollIt(5 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.JellyFish));
                    _CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(7 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Bomber));
                    _CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(10 * diffBonus))
                {
                    if (_CustomRoll >= 3)
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot, Enemy.EnemyRarity.Enhanced));
                    }
                    else
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot));
                    }
                    _CustomRoll--;
                }
            }
            if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Insane)
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(5 * diffBonus))
                {
                    if (_CustomRoll >= 5)
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.JellyFish, Enemy.EnemyRarity.Enhanced));
                    }
                    else
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.JellyFish));
                    }
                    _CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(7 * diffBonus))
                {
                    if (_CustomRoll >= 4)
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.Bomber, Enemy.EnemyRarity.Enhanced));
                    }
                    else
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.Bomber));
                    }
                    _CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(10 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot, Enemy.EnemyRarity.Enhanced));
                    _CustomRoll--;
                }
            }
            // This tier applies to any difficulty value of 4 or more. Bomber and Skitterbot are
            // always Enhanced here, and JellyFish needs a budget of at least 5 to be Enhanced.
            if ((int)PlayerDataManager._CurrentDifficulty >= 4)
            {
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(5 * diffBonus))
                {
					if (_CustomRoll >= 5)
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.JellyFish, Enemy.EnemyRarity.Enhanced));
                    }
                    else
                    {
                        list.Add(FindCustomEnemy(Enemy.EnemyType.JellyFish));
                    }
					_CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if (RollIt(7 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Bomber, Enemy.EnemyRarity.Enhanced));
					_CustomRoll--;
                }
                UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                if(RollIt(10 * diffBonus))
                {
                    list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot, Enemy.EnemyRarity.Enhanced));
					_CustomRoll--;
                }
            }
			//set Rarity
			int TrackTypes = (int)PlayerDataManager._CurrentTrack;
			// Rarity pass: every entry that isn't a custom enemy or a Totem is re-cloned with a
			// freshly rolled track rarity and passive None. This also replaces any shared group
			// references and duplicates with separate counted copies.
			Enemy.EnemyRarity _Rarity = Enemy.EnemyRarity.Normal;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Data.Passive == Enemy.EnemyPassive.Custom || list[i].Data.Type == Enemy.EnemyType.Totem)
                    continue;
                _Rarity = GetTrackRarity(difficulty, TrackTypes);
                list[i] = FindEnemy(list[i].Data.Type,_Rarity, Enemy.EnemyPassive.None);
            }
            //roll for passive on enemies
            for(int i = 0; i < list.Count; i++)
            {
                if (list[i].Data.Passive == Enemy.EnemyPassive.Custom || list[i].Data.Type == Enemy.EnemyType.Totem)
                    continue;
                bool canRoll = _CustomRoll > 0 ? true : false;
                // Early rooms are kept passive-free: the roomRatio cutoffs are lower in coop
                // (Medium 0.4, Hard 0.2) than solo (Medium 0.6, Hard 0.4, Insane 0.2). Other
                // difficulties have no cutoff.
                if (PlayerDataManager.coopMode)
                {
                    switch (difficulty)
                    {
                        case PlayerDataManager.DifficultyTypes.Medium:
                            if (roomRatio < 0.4f)
                                canRoll = false;
                            break;
                        case PlayerDataManager.DifficultyTypes.Hard:
                            if (roomRatio < 0.2f)
                                canRoll = false;
                            break;
                    }
                }
                else
                {
                    switch (difficulty)
                    {
                        case PlayerDataManager.DifficultyTypes.Medium:
                            if (roomRatio < 0.6f)
                                canRoll = false;
                            break;
                        case PlayerDataManager.DifficultyTypes.Hard:
                            if (roomRatio < 0.4f)
                                canRoll = false;
                            break;
                        case PlayerDataManager.DifficultyTypes.Insane:
                            if (roomRatio < 0.2f)
                                canRoll = false;
                            break;
                    }
                }
                if (canRoll && RollIt(25 * diffBonus))
                {
                    var OverallPassive = 0;
                    // Non-slimes draw from the first four passive values. Slimes draw 0 or 1, and
                    // 1 is remapped to 3, giving an even split between values 0 and 3.
                    if (list[i].Data.Type != Enemy.EnemyType.Slime)
                    {
                        OverallPassive = UnityEngine.Random.Range(0, 4);
                        list[i] = FindEnemy(list[i].Data.Type, list[i].Data.Rarity, (Enemy.EnemyPassive)OverallPassive);
                    }
                    else
                    {
                        OverallPassive = UnityEngine.Random.Range(0, 2);
                        if(OverallPassive != 0)
                        {
                            OverallPassive = 3;
                        }
                        list[i] = FindEnemy(list[i].Data.Type, list[i].Data.Rarity, (Enemy.EnemyPassive)OverallPassive);
                    }
                    // Spent even when the drawn value is 0, so a roll can use up budget without
                    // visibly changing the enemy.
                    _CustomRoll--;
                }
            }
            //If enemy is on harder difficulty roll for a unique enemy
            if (diffBonus > 1)
            {
                switch (PlayerDataManager._CurrentTrack)
                {
                    case PlayerDataManager.TrackTypes.Forest:
                        if (RollIt(5 + 5 * diffBonus))
                            list.Add(FindEnemy(Enemy.EnemyType.Infected, Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None));
                        break;
                    case PlayerDataManager.TrackTypes.Coastal:
                        if (RollIt(5 + 5 * diffBonus))
                            list.Add(FindEnemy(Enemy.EnemyType.Swarm, Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None));
                        break;
                    case PlayerDataManager.TrackTypes.Mountain:
                        if (RollIt(5 * diffBonus))
                            list.Add(FindEnemy(Enemy.EnemyType.Stone, Enemy.EnemyRarity.Normal, Enemy.EnemyPassive.None));
                        break;
                }
            }
            //Adding blank slimes to the room just for fun!
			if (RollIt(3))
				list.Add(FindCustomEnemy(Enemy.EnemyType.Skitterbot, Enemy.EnemyRarity.Elite));
            return list;
        }
		/// <summary>
		/// Reseeds, draws 0 to 99 and succeeds when the draw is below weight, so weight is a
		/// percentage. Weights of 100 or more always succeed, 0 or less never do, and each call
		/// consumes one seed index.
		/// </summary>
		private bool RollIt(int weight)
        {
            UnityEngine.Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
            var roll = UnityEngine.Random.Range(0, 100);
            if (roll < weight)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Maps a roll of 0 to 99 onto rarity with two thresholds: below bC is Normal, from bC up
		/// to below bD is Enhanced, and bD and above is Elite.
		/// </summary>
		public Enemy.EnemyRarity GetTrackRarity(PlayerDataManager.DifficultyTypes difficulty, int track)
		{
            UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
			Enemy.EnemyRarity result = Enemy.EnemyRarity.Normal;
			int roll = UnityEngine.Random.Range(0,100);
			// With both thresholds left at 100, every roll is Normal. This happens for any
			// track/difficulty pair not listed, or when Coastal isn't unlocked.
			int bC = 100, bD = 100;
			// With only Coastal unlocked, bD stays 100 and Elite cannot occur. Example: track 0 on
			// Hard gives 90% Normal and 10% Enhanced.
			if (PlayerDataManager.instance.Data.CoastalTrackUnlocked && !PlayerDataManager.instance.Data.MountainTrackUnlocked)
			{
				switch (track)
				{
					case 0:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Easy:	bC = 100; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Medium: 	bC = 95; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 90; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 85; bD = 100; break;
						}
						break;
					case 1:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 15; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 10; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 5; bD = 100; break;
						}
						break;
				}
			}
			else if (PlayerDataManager.instance.Data.CoastalTrackUnlocked && PlayerDataManager.instance.Data.MountainTrackUnlocked)
			{
				// With both tracks unlocked, Elite appears. Example: track 0 on Hard (80/90) gives
				// 80% Normal, 10% Enhanced and 10% Elite; track 2 on Insane (15/20) gives 15%
				// Normal, 5% Enhanced and 80% Elite.
				switch (track)
				{
					case 0:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Easy:	bC = 100; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Medium: 	bC = 90;  bD = 95; break;
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 80; bD = 90; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 70;  bD = 85; break;
						}
						break;
					case 1:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 15; bD = 95; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 10;  bD = 90; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 5; bD = 85; break;
						}
						break;
					case 2:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 15; bD = 20; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 10;  bD = 20; break;
							case PlayerDataManager.DifficultyTypes.Demonic: bC = 5; bD = 20; break;
						}
						break;
				}
			}
			
			if (roll < bC)
			{
				result = Enemy.EnemyRarity.Normal;
			}
			else if ((roll >= bC) && (roll < bD))
			{
				result = Enemy.EnemyRarity.Enhanced;
			}
			else
			{
				result = Enemy.EnemyRarity.Elite;
			}
			return result;
		}
		/// <summary>
		/// Uses the same threshold scheme as GetTrackRarity with lower bC and bD values, so
		/// aberrant rooms lean further toward Enhanced and Elite.
		/// </summary>
		public Enemy.EnemyRarity GetAbberantRarity(PlayerDataManager.DifficultyTypes difficulty, int track)
		{
            UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
			Enemy.EnemyRarity result = Enemy.EnemyRarity.Normal;
			int roll = UnityEngine.Random.Range(0,100);
			int bC = 100, bD = 100;
			if (PlayerDataManager.instance.Data.CoastalTrackUnlocked && !PlayerDataManager.instance.Data.MountainTrackUnlocked)
			{
				switch (track)
				{
					case 0:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Easy:	bC = 95; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Medium: 	bC = 90; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 85; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 80; bD = 100; break;
						}
						break;
					case 1:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 20; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 15; bD = 100; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 10; bD = 100; break;
						}
						break;
				}
			}
			else if (PlayerDataManager.instance.Data.MountainTrackUnlocked)
			{
				// This branch only checks the Mountain unlock, unlike GetTrackRarity. Example:
				// track 0 on Easy (90/95) gives 90% Normal, 5% Enhanced and 5% Elite.
				switch (track)
				{
					case 0:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Easy:	bC = 90; bD = 95; break;
							case PlayerDataManager.DifficultyTypes.Medium: 	bC = 80;  bD = 90; break;
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 70; bD = 85; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 60;  bD = 80; break;
						}
						break;
					case 1:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Hard: 	bC = 20; bD = 90; break;
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 15;  bD = 85; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 10; bD = 80; break;
						}
						break;
					case 2:
						switch (difficulty)
						{
							case PlayerDataManager.DifficultyTypes.Insane: 	bC = 20; bD = 30; break;
							case PlayerDataManager.DifficultyTypes.Satanic: bC = 15;  bD = 30; break;
							case PlayerDataManager.DifficultyTypes.Demonic: bC = 10; bD = 30; break;
						}
						break;
				}
			}
			if (roll < bC)
			{
				result = Enemy.EnemyRarity.Normal;
			}
			else if ((roll >= bC) && (roll < bD))
			{
				result = Enemy.EnemyRarity.Enhanced;
			}
			else
			{
				result = Enemy.EnemyRarity.Elite;
			}
			return result;
		}
		/// <summary>
		/// Builds a boss-wave lineup that grows with groupNum. It takes one full group, adds random
		/// single enemies, may add members of a second group, then rerolls rarities and hands out a
		/// limited number of passives. Templates are counted only if isRecording is already set by
		/// the caller.
		/// </summary>
		public List<EnemyObj> CreateSpawnerBossGroup(int groupNum)
		{
			// Refills the rotation bag with every group. This also resets SelectBaseGroup's
			// rotation for the rooms that follow.
			TempGroups.Clear();
			for (int i = 0; i < _Groups.Count; i++)
			{
				TempGroups.Add(_Groups[i]);
			}
			List<EnemyObj> lineup = new List<EnemyObj>();
			UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
			int r1 = UnityEngine.Random.Range(0, TempGroups.Count);
			for (int i = 0; i < TempGroups[r1]._EnemyList.Count; i++)
			{
				lineup.Add(TempGroups[r1]._EnemyList[i]);
			}
			var diff = PlayerDataManager._CurrentDifficulty;
			int TrackTypes = (int)PlayerDataManager._CurrentTrack;
			Enemy.EnemyRarity _Rarity = Enemy.EnemyRarity.Normal;
			// genNum is groupNum + 1, capped at 5; groupNum 4 and above all give 5.
			int genNum = groupNum >= 5 ? 5 : groupNum + 1;
			// Stepping by 2 adds ceil(genNum / 2) random enemies of type value 0 to 4. Example:
			// groupNum 2 gives genNum 3, so i = 0 and 2 add two enemies.
			for (int i = 0; i < genNum; i+=2)
			{
				UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
				int test = UnityEngine.Random.Range(0, 5);
				var x = FindEnemy((Enemy.EnemyType)test, _Rarity, Enemy.EnemyPassive.None);
				lineup.Add(x);
			}
			// From genNum 4 (groupNum 3) upward, each member of a second random group, which may
			// be the same group, is added with 10 × genNum percent chance: 40% or 50%.
			if (genNum > 3)
			{
				UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
				int r2 = UnityEngine.Random.Range(0, TempGroups.Count);
				for (int i = 0; i < TempGroups[r2]._EnemyList.Count; i++)
				{
					// Each member consumes two seed indices, one from this reseed and one inside
					// RollIt.
					UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
					if (RollIt(10 * genNum))
						lineup.Add(TempGroups[r2]._EnemyList[i]);
				}
			}
			// Every entry, including the full first group, is re-cloned with a track rarity at
			// passive None, which replaces the shared group references.
			for (int i = 0; i < lineup.Count; i++)
			{
				_Rarity = GetTrackRarity(diff, TrackTypes);
				lineup[i] = FindEnemy(lineup[i].Data.Type,_Rarity, Enemy.EnemyPassive.None);
			}
			// Up to genNum − 1 passives are handed out, each with 25 × genNum percent chance. From
			// genNum 4 the chance is at least 100%, so the first entries in the lineup take all of
			// them.
			var overallEliteNum = genNum - 1;
			for(int i = 0; i < lineup.Count; i++)
            {
                if (overallEliteNum > 0 && RollIt(25 * genNum))
                {
                    int OverallPassive = 0;
                    if (lineup[i].Data.Type != Enemy.EnemyType.Slime)
                    {
                        OverallPassive = UnityEngine.Random.Range(0, 4);
                        lineup[i] = FindEnemy(lineup[i].Data.Type, lineup[i].Data.Rarity, (Enemy.EnemyPassive)OverallPassive);
                    }
                    else
                    {
                        // Unlike RollList, slimes draw from 0 to 2 here, and both 1 and 2 map to
                        // 3, so value 3 comes up two times in three.
                        OverallPassive = UnityEngine.Random.Range(0, 3);
                        if(OverallPassive != 0)
                        {
                            OverallPassive = 3;
                        }
                        lineup[i] = FindEnemy(lineup[i].Data.Type, lineup[i].Data.Rarity, (Enemy.EnemyPassive)OverallPassive);
                    }
                    overallEliteNum--;
                }
            }
            return lineup;
		}
		/// <summary>
		/// Picks one of four types with equal chance and clones it at passive None, with the usual
		/// difficulty and coop health scaling from FindEnemy.
		/// </summary>
		public EnemyObj GetDieBossEnemy()
		{
			Enemy.EnemyType enemyType = Enemy.EnemyType.Slime;
			UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
			int overallType = UnityEngine.Random.Range(0, 4);
			switch (overallType)
			{
				case 0:
					enemyType = Enemy.EnemyType.Slime;
					break;
				case 1:
					enemyType = Enemy.EnemyType.JellyFish;
					break;
				case 2:
					enemyType = Enemy.EnemyType.Charger;
					break;
				case 3:
					enemyType = Enemy.EnemyType.Automaton;
					break;
			}
			// Uses rarity value 0 on the track with value 0 and rarity value 2 on any other track.
			Enemy.EnemyRarity enemyRarity = (Enemy.EnemyRarity)((int)PlayerDataManager._CurrentTrack == 0 ? 0 : 2);
			EnemyObj lastEnemy = FindEnemy(enemyType, enemyRarity, Enemy.EnemyPassive.None);
			return lastEnemy;
		}
	}
}
