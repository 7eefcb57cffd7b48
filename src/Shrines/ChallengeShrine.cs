/*
 * Runs a three-wave combat challenge. Selecting the shrine grants stat runes by difficulty.
 * Leaving the selection with special input locks the room and starts the EnemyWaves coroutine.
 * Each wave spawns a boss group chosen by GetWaveNum, then waits until every tracked enemy is
 * gone. Afterwards the room is cleared, and a chest and a "Perfect!" notice follow if
 * ChallengeDamagetaken stayed false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Shrines
{
	public class ChallengeShrine : ShrineBase
	{
		/// <summary>
		/// Appends to the current wave's list, so an added object keeps that wave running until it
		/// is destroyed or deactivated.
		/// </summary>
		public void AddMini(GameObject mini)
		{
			this.spawnedEnemies.Add(mini);
		}

		public override void SelectObject()
		{
			// Easy, Medium and Hard grant two runes, Insane and Satanic three, and Demonic four;
			// any other difficulty grants none.
			switch (PlayerData.PlayerDataManager._CurrentDifficulty)
			{
			case PlayerData.PlayerDataManager.DifficultyTypes.Easy:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Medium:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Hard:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Insane:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Satanic:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Demonic:
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				base.GrantStatRune(null);
				break;
			}
			this.endConvo = this.conversation[3];
		}

		public override void LeaveSelect()
		{
			// Nothing starts without a dungeon instance, because the room lock, the waves and
			// RoomCleared all use it.
			if (DungeonData.LocalDungeonData.instance && this.specialInput)
			{
				// Cleared here so that a value left over from earlier cannot deny the chest at the
				// end of EnemyWaves.
				PlayerData.PlayerManager.ChallengeDamagetaken = false;
				DungeonData.LocalDungeonData.instance.ForceRoomLock(this.playerInteracting.playerNum);
				PlayerData.PlayerManager.ChallengeShrineActivated = true;
				this.isActive = true;
				ShrineManager.ActiveChallengeShrine = this;
				base.StartCoroutine(this.EnemyWaves());
			}
		}

		private IEnumerator EnemyWaves()
		{
			int waveNum = 0;
			while (waveNum < 3)
			{
				// Waves 0, 1 and 2 each take their value from GetWaveNum; the returned list
				// replaces the tracked one, which drops any leftovers.
				List<Enemies.EnemyObj> objs = Enemies.EnemyDataManager.instance.CreateSpawnerBossGroup(this.GetWaveNum(waveNum));
				this.spawnedEnemies = EnemySpawnManager.instance.SpawnEnemiesForChallenge(DungeonData.LocalDungeonData.instance.CurrentRoom, objs);
				while (this.spawnedEnemies.Count > 0)
				{
					// Unity's == null also matches destroyed objects, so killed or deactivated
					// enemies drop out; the loop polls once per frame until none remain.
					this.spawnedEnemies.RemoveAll((GameObject item) => item == null || !item.activeInHierarchy);
					yield return null;
				}
				int num = waveNum;
				waveNum = num + 1;
			}
			this.isActive = false;
			DungeonData.LocalDungeonData.instance.RoomCleared();
			PlayerData.PlayerManager.ChallengeShrineActivated = false;
			if (!PlayerData.PlayerManager.ChallengeDamagetaken)
			{
				Loot.LootManager.SpawnItemBox(this.ChestLocation.position, false);
				UI.UI_Manager.instance._NotificationUI.Notification("Perfect!", 0, default(Color), -1f);
			}
			yield break;
		}

		/// <summary>
		/// Looks up a value for the wave index and current difficulty, which is passed to
		/// CreateSpawnerBossGroup. For example, Hard gives 1, 2, 3 and Demonic gives 3, 4, 5 for
		/// waves 0 to 2. An index outside 0 to 2 or an unlisted difficulty returns 0.
		/// </summary>
		private int GetWaveNum(int waveNum)
		{
			int result = 0;
			switch (PlayerData.PlayerDataManager._CurrentDifficulty)
			{
			case PlayerData.PlayerDataManager.DifficultyTypes.Easy:
				switch (waveNum)
				{
				case 0:
					result = 1;
					break;
				case 1:
					result = 1;
					break;
				case 2:
					result = 1;
					break;
				}
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Medium:
				switch (waveNum)
				{
				case 0:
					result = 1;
					break;
				case 1:
					result = 1;
					break;
				case 2:
					result = 2;
					break;
				}
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Hard:
				switch (waveNum)
				{
				case 0:
					result = 1;
					break;
				case 1:
					result = 2;
					break;
				case 2:
					result = 3;
					break;
				}
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Insane:
				switch (waveNum)
				{
				case 0:
					result = 2;
					break;
				case 1:
					result = 3;
					break;
				case 2:
					result = 3;
					break;
				}
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Satanic:
				switch (waveNum)
				{
				case 0:
					result = 2;
					break;
				case 1:
					result = 3;
					break;
				case 2:
					result = 4;
					break;
				}
				break;
			case PlayerData.PlayerDataManager.DifficultyTypes.Demonic:
				switch (waveNum)
				{
				case 0:
					result = 3;
					break;
				case 1:
					result = 4;
					break;
				case 2:
					result = 5;
					break;
				}
				break;
			}
			return result;
		}

		public Transform ChestLocation;

		[HideInInspector]
		public bool isActive;

		private bool allowStartChallenge;

		private List<GameObject> spawnedEnemies = new List<GameObject>();
	}
}
