/*
 * Collects gameplay statistics in memory and sends them as Unity Analytics custom events. While a
 * dungeon runs, counters go into a scratch DungeonData. DungeonEnd adds those counters to the run
 * totals and stores the scratch record in one of five slots, chosen by the difficulty captured at
 * DungeonStart. SendDataDungeon sends one event per filled slot plus an "End Game" event, then
 * clears the run state. Session counters build up until InitialSetup runs again, and tutorial step
 * timings are sent when Portal is called. A dungeon is expected to go DungeonStart, then
 * optionally BossStart, then DungeonEnd or Death.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu (fileName = "AnalyticsData", menuName = "AnalyticsData", order = 2)]
public class AnalyticsData : ScriptableObject
{
	//Per Run Data
	public DungeonData GrasslandsData;
	public DungeonData ForestData;
	public DungeonData DarkForestData;
	public DungeonData RuinsData;
	public DungeonData TombsData;
	public EndGameData GameEndData;

	//Per Session Data
	public SessionItemsData ItemsData;
	public SessionTotalsData TotalsData;
	public SessionTutorialData TutorialData;

	/// <summary>
	/// Marks which slots were filled during the current run. SendDataDungeon sends only those
	/// slots, and RunBasedSetup clears the marks.
	/// </summary>
	private bool grasslandsDataSet;
	private bool forestDataSet;
	private bool darkForestDataSet;
	private bool ruinsDataSet;
	private bool tombsDataSet;

	/// <summary>
	/// inTutorial sends damage to the tutorial record and stops chests being counted. inBoss
	/// decides whether damage and elapsed time count toward the boss fields or the dungeon fields.
	/// </summary>
	private bool inTutorial;
	private bool inBoss;

	/// <summary>
	/// These are Time.realtimeSinceStartup stamps in seconds, and every duration is the current
	/// time minus one of them. endGameStartTime is set only when an Easy dungeon starts, so a run's
	/// total time is measured from that point.
	/// </summary>
	private float endGameStartTime;
	private float dungeonStartTime;
	private float bossStartTime;
	private float hubStartTime;
	private float tutorialStartTime;
	private int startingTokens;

	private PlayerData.PlayerDataManager.DifficultyTypes curDifficulty;
	/// <summary>
	/// DungeonEnd stores this reference in a slot instead of copying it. DungeonStart must
	/// therefore replace it with a new object, or the next dungeon's counters would overwrite the
	/// stored record.
	/// </summary>
	private DungeonData tempDungeonData = new DungeonData();

	/// <summary>
	/// Resets both the run records and the session records. Session counters keep growing until
	/// this is called again.
	/// </summary>
	public void InitialSetup()
	{
		RunBasedSetup();
		ItemsData = new SessionItemsData();
		TotalsData = new SessionTotalsData();
		TutorialData = new SessionTutorialData();
	}

	/// <summary>
	/// Replaces all five slots and the end-game record with new objects and clears the filled
	/// marks. SendDataDungeon calls this after sending, so each run starts empty, with DeathZone
	/// back at -1.
	/// </summary>
	public void RunBasedSetup()
	{
		GrasslandsData = new DungeonData();
		ForestData = new DungeonData();
		DarkForestData = new DungeonData();
		RuinsData = new DungeonData();
		TombsData = new DungeonData();
		GameEndData = new EndGameData();
		grasslandsDataSet = false;
		forestDataSet = false;
		darkForestDataSet = false;
		ruinsDataSet = false;
		tombsDataSet = false;
	}

	//Dungeon Level
	public void DungeonStart()
	{
		// The difficulty captured here decides which slot DungeonEnd fills and which number Death
		// records as the death zone.
		curDifficulty = PlayerData.PlayerDataManager._CurrentDifficulty;

		tempDungeonData = new DungeonData();
		if(curDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Easy){ //Run Specific Data
			endGameStartTime = Time.realtimeSinceStartup;
		}
		dungeonStartTime = Time.realtimeSinceStartup;

		// Uses the keycode of the first equipped sword. It is overwritten at every dungeon start,
		// so the End Game event reports the weapon from the last dungeon entered.
		GameEndData.Weapon = PlayerItems.PlayerItemManager.EquippedSword[0].Keycode;
	}

	public void BossStart()
	{
		// Stops the dungeon timer so DungeonTime leaves out the boss fight. For example, a start
		// at 100s and a boss at 400s give a DungeonTime of 300.
		tempDungeonData.DungeonTime = Time.realtimeSinceStartup - dungeonStartTime;
		bossStartTime = Time.realtimeSinceStartup;
		inBoss = true;
	}
		
	public void DungeonEnd(bool win = true)
	{
		// After a boss start, DungeonTime is already fixed, so only the boss duration is measured
		// here. Otherwise the dungeon is timed up to now and BossTime stays 0.
		if(inBoss){
			tempDungeonData.BossTime = Time.realtimeSinceStartup - bossStartTime;
		}else{
			tempDungeonData.DungeonTime = Time.realtimeSinceStartup - dungeonStartTime;
		}
		// Cleared so that damage in the next dungeon counts as regular damage.
		inBoss = false;

		//Run Specific Logic
		GameEndData.TotalSouls += tempDungeonData.Souls;
		GameEndData.TotalChests += tempDungeonData.Chests;
		GameEndData.TotalCrates += tempDungeonData.Crates;
		GameEndData.TotalEnemies += tempDungeonData.Enemies;
		GameEndData.TotalDamageTaken += tempDungeonData.DamageTaken;
		// Regular damage and boss damage both go into the single run total.
		GameEndData.TotalDamageTaken += tempDungeonData.BossDamageTaken;
		// Rune activations go straight into the session totals, not into the end-game record.
		TotalsData.RuneActivations += tempDungeonData.RunesActivated;

		//Set Dungeon Data
		switch(curDifficulty){
			case PlayerData.PlayerDataManager.DifficultyTypes.Easy:
				GrasslandsData = tempDungeonData;
				GrasslandsData.Victory = win;
				grasslandsDataSet = true;
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Medium:
				ForestData = tempDungeonData;
				ForestData.Victory = win;
				forestDataSet = true;
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Hard:
				DarkForestData = tempDungeonData;
				DarkForestData.Victory = win;
				darkForestDataSet = true;
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Insane:
				RuinsData = tempDungeonData;
				RuinsData.Victory = win;
				ruinsDataSet = true;
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Satanic:
				TombsData = tempDungeonData;
				TombsData.Victory = win;
				tombsDataSet = true;
				// Only a win on Satanic finishes the run here. Wins on lower difficulties just
				// store their slot, and the run timer keeps going.
				if(win){
					Victory();
				}
				break;
		}
	}

	public void Death()
	{
		// Must be read before DungeonEnd, because DungeonEnd clears inBoss.
		if(inBoss){
			GameEndData.BossDeath = true;
		}
		// Runs first so that this dungeon's souls and damage are already in the run totals before
		// those totals are copied into session data below.
		DungeonEnd(false);

		//Set End Game Data
		GameEndData.TotalTime = Time.realtimeSinceStartup - endGameStartTime;
		// Stores the difficulty enum as an integer. It stays -1 if the run ends without a death.
		GameEndData.DeathZone = (int)curDifficulty;

		//Send Session Data
		TotalsData.Deaths++;
		// The whole run's time and souls are added to the session, so session DungeonTime grows
		// once per finished run.
		TotalsData.DungeonTime += GameEndData.TotalTime;
		ItemsData.TotalSouls += GameEndData.TotalSouls;
	}

	/// <summary>
	/// DungeonEnd calls this after a Satanic win. It does the same session accounting as Death, but
	/// without counting a death or setting a death zone.
	/// </summary>
	public void Victory()
	{
		//Set End Game Data
		GameEndData.TotalTime = Time.realtimeSinceStartup - endGameStartTime;

		//Send Session Data
		TotalsData.DungeonTime += GameEndData.TotalTime;
		ItemsData.TotalSouls += GameEndData.TotalSouls;
	}
		
	public void DamageTaken()
	{
		// In the tutorial, all damage goes to the tutorial record. Otherwise inBoss picks the boss
		// counter or the dungeon counter.
		if(!inTutorial){
			if(inBoss){
				tempDungeonData.BossDamageTaken += 1;
			}else{
				tempDungeonData.DamageTaken += 1;
			}
		}else{
			TutorialData.DamageTaken += 1;
		}
	}

	public void AddEnemy()
	{
		tempDungeonData.Enemies += 1;
	}

	public void RuneActivated()
	{
		tempDungeonData.RunesActivated += 1;
	}

	public void AddSouls(int num)
	{
		tempDungeonData.Souls += num;
	}

	public void AddChest()
	{
		// Chests opened in the tutorial are not counted, but crates and enemies still go into the
		// scratch dungeon record.
		if(!inTutorial){
			tempDungeonData.Chests += 1;
		}
	}

	public void AddCrate()
	{
		tempDungeonData.Crates += 1;
	}
		
	/// <summary>
	/// Loot box types not listed below are ignored.
	/// </summary>
	public void AddLootBox(Loot.LootBoxTypes type)
	{
		switch(type){
			case Loot.LootBoxTypes.Common:
				ItemsData.CommonLootBoxes += 1;
				break;
			case Loot.LootBoxTypes.Uncommon:
				ItemsData.UncommonLootBoxes += 1;
				break;
			case Loot.LootBoxTypes.Rare:
				ItemsData.RareLootBoxes += 1;
				break;
			case Loot.LootBoxTypes.Epic:
				ItemsData.EpicLootBoxes += 1;
				break;
		}
	}

	//Hub Level
	public void HubStart()
	{
		hubStartTime = Time.realtimeSinceStartup;
	}

	public void HubEnd()
	{
		// Adds the time since the last HubStart. Calling this twice without a new HubStart counts
		// that time twice.
		TotalsData.HubTime += Time.realtimeSinceStartup - hubStartTime;
	}

	public void WeaponSwap()
	{
		TotalsData.WeaponSwaps += 1;
	}

	public void ArmorSwap()
	{
		TotalsData.ArmorSwaps += 1;
	}

	public void DyeSwap()
	{
		TotalsData.DyeSwaps += 1;
	}

	public void SlotUnlock()
	{
		TotalsData.SlotsUnlocked += 1;
	}

	public void RuneEquip()
	{
		TotalsData.RuneEquips += 1;
	}

	public void WeaponUnlock()
	{
		ItemsData.WeaponsUnlokced += 1;
	}

	public void ArmorUnlock()
	{
		ItemsData.ArmorUnlocked += 1;
	}

	public void DyeUnlock()
	{
		ItemsData.DyesUnlocked += 1;
	}

	public void RuneUnlock()
	{
		ItemsData.RunesUnlocked += 1;
	}

	//Tutorial Level
	public void StartTutorial()
	{
		inTutorial = true;
		tutorialStartTime = Time.realtimeSinceStartup;
	}

	public void Melee()
	{
		// Each tutorial step stores its own duration, not the time since the tutorial began.
		TutorialData.TimeToMelee = Time.realtimeSinceStartup - tutorialStartTime;
	}

	public void AoE()
	{
		// Subtracts the earlier step durations to get the time since the previous step. For
		// example, melee at 10s and AoE at 25s give 15, and a beam at 40s then gives 40 - 10 - 15
		// = 15. This relies on the steps arriving in order.
		TutorialData.TimeToAoE = Time.realtimeSinceStartup - tutorialStartTime - TutorialData.TimeToMelee;
	}

	public void Beam()
	{
		TutorialData.TimeToBeam = Time.realtimeSinceStartup - tutorialStartTime - TutorialData.TimeToMelee - TutorialData.TimeToAoE;
	}

	public void Teleport()
	{
		// Stored in TimeToRecall and sent as "Time To Recall", even though this method is named
		// Teleport.
		TutorialData.TimeToRecall = Time.realtimeSinceStartup - tutorialStartTime - TutorialData.TimeToMelee - TutorialData.TimeToAoE - TutorialData.TimeToBeam;
	}

	public void Portal()
	{
		TutorialData.TimeToPortal = Time.realtimeSinceStartup - tutorialStartTime - TutorialData.TimeToMelee - TutorialData.TimeToAoE - TutorialData.TimeToBeam - TutorialData.TimeToRecall;

		// Portal ends the tutorial: it records the full duration, sends the tutorial event and
		// clears inTutorial so later damage and chests count toward dungeons.
		TutorialData.TotalTime = Time.realtimeSinceStartup - tutorialStartTime;
		SendTutorialData();
		inTutorial = false;
	}

	/// <summary>
	/// Every dungeon event uses the same keys, copied as the literal strings below, so any analysis
	/// must match those exact strings.
	/// </summary>
	public void SendDataDungeon()
	{
		if(grasslandsDataSet){
			string name = "Grasslands Dungeon";
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Dungeon Time", GrasslandsData.DungeonTime);
			data.Add("Chests", GrasslandsData.Chests);
			data.Add("Crates", GrasslandsData.Crates);
			data.Add("Enemies", GrasslandsData.Enemies);
			data.Add("Damage Taken", GrasslandsData.DamageTaken);
			data.Add("Souls", GrasslandsData.Souls);
			data.Add("Runes Activated", GrasslandsData.RunesActivated);
			data.Add("Boss Time", GrasslandsData.BossTime);
			data.Add("Boss Damage Taken", GrasslandsData.BossDamageTaken);
			data.Add("Victoy?", GrasslandsData.Victory);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		if(forestDataSet){
			string name = "Forest Dungeon";
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Dungeon Time", ForestData.DungeonTime);
			data.Add("Chests", ForestData.Chests);
			data.Add("Crates", ForestData.Crates);
			data.Add("Enemies", ForestData.Enemies);
			data.Add("Damage Taken", ForestData.DamageTaken);
			data.Add("Souls", ForestData.Souls);
			data.Add("Runes Activated", ForestData.RunesActivated);
			data.Add("Boss Time", ForestData.BossTime);
			data.Add("Boss Damage Taken", ForestData.BossDamageTaken);
			data.Add("Victoy?", ForestData.Victory);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		if(darkForestDataSet){
			string name = "Dark Forest Dungeon";
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Dungeon Time", DarkForestData.DungeonTime);
			data.Add("Chests", DarkForestData.Chests);
			data.Add("Crates", DarkForestData.Crates);
			data.Add("Enemies", DarkForestData.Enemies);
			data.Add("Damage Taken", DarkForestData.DamageTaken);
			data.Add("Souls", DarkForestData.Souls);
			data.Add("Runes Activated", DarkForestData.RunesActivated);
			data.Add("Boss Time", DarkForestData.BossTime);
			data.Add("Boss Damage Taken", DarkForestData.BossDamageTaken);
			data.Add("Victoy?", DarkForestData.Victory);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		if(ruinsDataSet){
			string name = "Ruins Dungeon";
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Dungeon Time", RuinsData.DungeonTime);
			data.Add("Chests", RuinsData.Chests);
			data.Add("Crates", RuinsData.Crates);
			data.Add("Enemies", RuinsData.Enemies);
			data.Add("Damage Taken", RuinsData.DamageTaken);
			data.Add("Souls", RuinsData.Souls);
			data.Add("Runes Activated", RuinsData.RunesActivated);
			data.Add("Boss Time", RuinsData.BossTime);
			data.Add("Boss Damage Taken", RuinsData.BossDamageTaken);
			data.Add("Victoy?", RuinsData.Victory);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		if(tombsDataSet){
			string name = "Tombs Dungeon";

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Dungeon Time", TombsData.DungeonTime);
			data.Add("Chests", TombsData.Chests);
			data.Add("Crates", TombsData.Crates);
			data.Add("Enemies", TombsData.Enemies);
			data.Add("Damage Taken", TombsData.DamageTaken);
			data.Add("Souls", TombsData.Souls);
			data.Add("Runes Activated", TombsData.RunesActivated);
			data.Add("Boss Time", TombsData.BossTime);
			data.Add("Boss Damage Taken", TombsData.BossDamageTaken);
			data.Add("Victoy?", TombsData.Victory);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		// The End Game event is sent even if no slot was filled, and in that case it carries the
		// values set up by RunBasedSetup.
		string name1 = "End Game";
		Dictionary<string, object> data1 = new Dictionary<string, object>();
		data1.Add("Total Time", GameEndData.TotalTime);
		data1.Add("Death Zone", GameEndData.DeathZone);
		data1.Add("Boss Death?", GameEndData.BossDeath);
		data1.Add("Total Souls", GameEndData.TotalSouls);
		data1.Add("Total DamageTaken", GameEndData.TotalDamageTaken);
		data1.Add("Total Enemies", GameEndData.TotalEnemies);
		data1.Add("Total Chests", GameEndData.TotalChests);
		data1.Add("Total Crates", GameEndData.TotalCrates);
		data1.Add("Weapon", GameEndData.Weapon);
		data1.Add("Runes", GameEndData.Runes);
		UnityEngine.Analytics.Analytics.CustomEvent(name1, data1);

		//Reset
		RunBasedSetup();
	}

	/// <summary>
	/// Session records are not reset after sending, so each call sends totals built up since
	/// InitialSetup. TotalTimeSpent is set to the seconds since the application started, not the
	/// seconds since InitialSetup.
	/// </summary>
	public void SendDataSession()
	{
		//Items
		string name1 = "Session Items";
		Dictionary<string, object> data1 = new Dictionary<string, object>();
		data1.Add("Common Loot Boxes", ItemsData.CommonLootBoxes);
		data1.Add("Uncommon Loot Boxes", ItemsData.UncommonLootBoxes);
		data1.Add("Rare Loot Boxes", ItemsData.RareLootBoxes);
		data1.Add("Epic Loot Boxes", ItemsData.EpicLootBoxes);
		data1.Add("Weapons Unlokced", ItemsData.WeaponsUnlokced);
		data1.Add("Runes Unlocked", ItemsData.RunesUnlocked);
		data1.Add("Armor Unlocked", ItemsData.ArmorUnlocked);
		data1.Add("Dyes Unlocked", ItemsData.DyesUnlocked);
		data1.Add("Total Tokens", ItemsData.TotalTokens);
		data1.Add("Total Souls", ItemsData.TotalSouls);
		UnityEngine.Analytics.Analytics.CustomEvent(name1, data1);

		//Totals
		TotalsData.TotalTimeSpent = Time.realtimeSinceStartup;
		string name2 = "Session Totals";
		Dictionary<string, object> data2 = new Dictionary<string, object>();
		data2.Add("Total Time Spent", TotalsData.TotalTimeSpent);
		data2.Add("Dungeon Time", TotalsData.DungeonTime);
		data2.Add("Hub Time", TotalsData.HubTime);
		data2.Add("Deaths", TotalsData.Deaths);
		data2.Add("Weapon Swaps", TotalsData.WeaponSwaps);
		data2.Add("Armor Swaps", TotalsData.ArmorSwaps);
		data2.Add("Dye Swaps", TotalsData.DyeSwaps);
		data2.Add("Rune Equips", TotalsData.RuneEquips);
		data2.Add("Rune Activations", TotalsData.RuneActivations);
		data2.Add("Slots Unlocked", TotalsData.SlotsUnlocked);
		UnityEngine.Analytics.Analytics.CustomEvent(name2, data2);
	}

	/// <summary>
	/// Portal calls this. The values are the per-step durations worked out by the tutorial methods
	/// above.
	/// </summary>
	public void SendTutorialData()
	{
		string name = "Tutorial Data";
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Total Time", TutorialData.TotalTime);
		data.Add("Damage Taken", TutorialData.DamageTaken);
		data.Add("Time To Melee", TutorialData.TimeToMelee);
		data.Add("Time To AoE", TutorialData.TimeToAoE);
		data.Add("Time To Beam", TutorialData.TimeToBeam);
		data.Add("Time To Recall", TutorialData.TimeToRecall);
		data.Add("Time To Portal", TutorialData.TimeToPortal);
		UnityEngine.Analytics.Analytics.CustomEvent(name, data);
	}

	/// <summary>
	/// Holds one dungeon's counters. Times are in seconds, and boss fields stay 0 if BossStart was
	/// never called.
	/// </summary>
	[System.Serializable]
	public class DungeonData
	{
		public float DungeonTime;
		public int Chests;
		public int Crates;
		public int Enemies;
		public int DamageTaken;
		public int Souls;
		public int RunesActivated;

		public float BossTime;
		public int BossDamageTaken;

		public bool Victory;
	}

	[System.Serializable]
	public class EndGameData
	{
		public float TotalTime;
		/// <summary>
		/// -1 means no death this run; Death overwrites it with the difficulty number.
		/// </summary>
		public int DeathZone = -1;
		public bool BossDeath;
		public int TotalSouls;
		public int TotalDamageTaken;
		public int TotalEnemies;
		public int TotalChests;
		public int TotalCrates;
		public string Weapon = string.Empty;
		public string Runes = string.Empty;
	}

	[System.Serializable]
	public class SessionItemsData
	{
		public int CommonLootBoxes;
		public int UncommonLootBoxes;
		public int RareLootBoxes;
		public int EpicLootBoxes;

		public int WeaponsUnlokced;
		public int RunesUnlocked;
		public int ArmorUnlocked;
		public int DyesUnlocked;

		public int TotalTokens;
		public int TotalSouls;
	}

	[System.Serializable]
	public class SessionTotalsData
	{
		public float TotalTimeSpent;
		public float DungeonTime;
		public float HubTime;
		public int Deaths;
		public int WeaponSwaps;
		public int ArmorSwaps;
		public int DyeSwaps;
		public int RuneEquips;
		public int RuneActivations;
		public int SlotsUnlocked;
	}

	[System.Serializable]
	public class SessionTutorialData
	{
		public float TotalTime;
		public int DamageTaken;
		public float TimeToMelee;
		public float TimeToAoE;
		public float TimeToBeam;
		public float TimeToRecall;
		public float TimeToPortal;
	}
}
