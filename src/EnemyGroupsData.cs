using UnityEngine;
using Enemies;
using PlayerData;
using System.Collections.Generic;

[CreateAssetMenu (fileName = "EnemyGroupsData", menuName = "EnemyGroupsData", order = 2)]
public class EnemyGroupsData : ScriptableObject
{
	/// <summary>
	/// Each "group" in each list of enemies is a tier of encounters with (partial) groupings of normal and elite enemies.
	/// </summary>

	[Header("Regular")]
	public List<DataEnemy> EasyEnemyGroups;
	public List<DataEnemy> MediumEnemyGroups;
	public List<DataEnemy> HardEnemyGroups;
	public List<DataEnemy> InsaneEnemyGroups;
	public List<DataEnemy> SatanicEnemyGroups;

	[Header("Abberant")]
	public List<DataEnemy> EasyAbberantEnemyGroups;
	public List<DataEnemy> MediumAbberantEnemyGroups;
	public List<DataEnemy> HardAbberantEnemyGroups;
	public List<DataEnemy> InsaneAbberantEnemyGroups;
	public List<DataEnemy> SatanicAbberantEnemyGroups;

	///The current set of enemies to get groups from
	private List<DataEnemySet> EnemyGroupsSet = new List<DataEnemySet>();

	[System.Serializable]
	public class DataEnemy{
		public List<string> Keycodes;
	}

	private class DataEnemySet{
		public List<EnemyObj> Enemies = new List<EnemyObj>();
	}

	///Sets the Enemies List based on the current spawn type
	public void SetEnemies(PlayerDataManager.DifficultyTypes type, GameData data)
	{
		EnemyGroupsSet.Clear();
		List<DataEnemy> EnemyGroups = new List<DataEnemy>();

		switch(type){
			case PlayerDataManager.DifficultyTypes.Easy:
				EnemyGroups = EasyEnemyGroups;
				break;
			case PlayerDataManager.DifficultyTypes.Medium:
				EnemyGroups = MediumEnemyGroups;
				break;
			case PlayerDataManager.DifficultyTypes.Hard:
				EnemyGroups = HardEnemyGroups;
				break;
			case PlayerDataManager.DifficultyTypes.Insane:
				EnemyGroups = InsaneEnemyGroups;
				break;
			case PlayerDataManager.DifficultyTypes.Satanic:
				EnemyGroups = SatanicEnemyGroups;
				break;
		}

		for (int i = 0; i < EnemyGroups.Count; i++)
		{
			DataEnemySet temp = new DataEnemySet();
			for(int x = 0; x < EnemyGroups[i].Keycodes.Count; x++)
			{
				EnemyObj obj = data.MASTER_ENEMIES_LIST.Find(val => val.elementName == EnemyGroups[i].Keycodes[x]);	
				temp.Enemies.Add(obj);
			}
			EnemyGroupsSet.Add(temp);
		}
	}

	///Gets a random group of enemies
	public List<EnemyObj> GetEnemyGroup()
	{
		if(EnemyGroupsSet.Count > 0){
			return EnemyGroupsSet[Random.Range(0, EnemyGroupsSet.Count)].Enemies;
		}
		return null;
	}
}
