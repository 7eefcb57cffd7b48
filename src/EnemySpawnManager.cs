using UnityEngine;
using System.Collections.Generic;
using DralaVia.Pooling;
using DungeonData;
using Enemies;
using PlayerData;

/// <summary>
/// Spawns the enemies (a room's group, challenge waves, boss minions, minis and passive explosives) from their pools,
/// and keeps the live ones: when the last one of a room dies, the room is cleared.
/// </summary>
public class EnemySpawnManager : MonoBehaviour
{
	public static EnemySpawnManager instance;

	/// <summary>
	/// The live spawned enemies (support enemies pick their targets from it)
	/// </summary>
	public static List<GameObject> AvailableEnemies = new List<GameObject>();

	/// <summary>
	/// Distance kept between the spawned enemies and the room's walls
	/// </summary>
	public float wallMargin = 3f;

	/// <summary>
	/// Live enemies added without an object (the halves of split slimes)
	/// </summary>
	private int addedEnemies;

	/// <summary>
	/// The room whose enemies are being fought; cleared when the last of them dies
	/// </summary>
	private Room activeRoom;

	void Awake()
	{
		instance = this;
		// The list is static and outlives the scene. Clearing it keeps enemies of an earlier scene
		// from counting as live.
		AvailableEnemies.Clear();
	}

	#region spawning
	/// <summary>
	/// Spawns the room's enemies in the half of the room away from the door the players came in by
	/// (dir: 0 = +Z side, 1 = -Z side, 2 = +X side, 3 = -X side)
	/// </summary>
	public void SpawnEnemies(Room room, int dir)
	{
		activeRoom = room;
		// Each enemy draws its own random point, so a group is spread over the far half.
		for (int i = 0; i < room._Enemies.Count; i++)
		{
			if (room._Enemies[i] != null)
				Spawn(room._Enemies[i], GetRoomPosition(room, dir), FacingDoor(dir));
		}

		// A room with no enemies (or only empty entries) is cleared at once.
		if (LiveCount() <= 0)
			AllEnemiesKilled();
	}

	/// <summary>
	/// Spawns a challenge shrine's wave anywhere in the room; the shrine clears the room itself
	/// </summary>
	public List<GameObject> SpawnEnemiesForChallenge(Room room, List<EnemyObj> enemies)
	{
		List<GameObject> spawned = new List<GameObject>();
		// ActiveRoom is left unchanged, so these deaths clear a room only if one is already being
		// fought.
		for (int i = 0; i < enemies.Count; i++)
		{
			if (enemies[i] != null)
				spawned.Add(Spawn(enemies[i], GetRoomPosition(room, -1), Quaternion.identity));
		}
		return spawned;
	}

	/// <summary>
	/// Spawns one enemy for a boss (spawner and die bosses), with the stats for the difficulty
	/// </summary>
	public GameObject SpawnEnemyForBoss(Enemy.EnemyType type, Enemy.EnemyRarity rarity, Enemy.EnemyPassive passive, Vector3 pos)
	{
		EnemyObj enemy = EnemyDataManager.instance.FindEnemy(type, rarity, passive);
		if (enemy == null)
			return null;
		return Spawn(enemy, pos, Quaternion.identity);
	}

	/// <summary>
	/// Training arena: spawns the enemy of the master list with this type, rarity and passive
	/// </summary>
	public void SpawnSpecific(Enemy.EnemyType type, Enemy.EnemyRarity rarity, Enemy.EnemyPassive passive, Vector3 pos)
	{
		EnemyObj enemy = PlayerDataManager.instance.Data.MASTER_ENEMIES_LIST.Find(val => val.Data.Type == type && val.Data.Rarity == rarity && val.Data.Passive == passive);
		if (enemy != null)
		{
			// The keycode is set before Spawn hands the data to the copy.
			enemy.Data.Keycode = enemy.elementName;
			Spawn(enemy, pos, Quaternion.identity);
		}
	}

	/// <summary>
	/// Training arena: spawns a group around the position
	/// </summary>
	public void Spawn(Vector3 pos, List<EnemyObj> group)
	{
		if (group == null)
			return;
		for (int i = 0; i < group.Count; i++)
		{
			if (group[i] != null)
				Spawn(group[i], pos + Around(i, group.Count, 3f), Quaternion.identity);
		}
	}

	/// <summary>
	/// Spawns num mini slimes around the position (slime passive, slime balls, slime bosses)
	/// </summary>
	public void SpawnMini(Vector3 pos, Enemy.EnemyRarity rarity, int num)
	{
		EnemyObj mini = EnemyDataManager.instance.FindEnemy(Enemy.EnemyType.MiniSlime, rarity, Enemy.EnemyPassive.None);
		if (mini == null)
			return;

		for (int i = 0; i < num; i++)
		{
			// Y is 0, so minis land on the floor whatever height pos has.
			GameObject enemy = Spawn(mini, new Vector3(pos.x, 0, pos.z) + Around(i, num, 0.5f), Quaternion.identity);
			EnemyData data = enemy.GetComponent<EnemyData>();
			data.StartCoroutine(data.MiniSlimeBirth());
		}
	}

	/// <summary>
	/// Explosive passive: drops a bomb that glows, then explodes
	/// </summary>
	public void SpawnExplosive(Vector3 pos)
	{
		SpawnFromResources("Projectiles/Explosive_Movable", pos);
	}

	/// <summary>
	/// Fire bomb passive: drops a bomb that bursts into fire
	/// </summary>
	public void SpawnFireBomb(Vector3 pos)
	{
		SpawnFromResources("Projectiles/FireBomb_Movable", pos);
	}

	/// <summary>
	/// An enemy made exploding by a player blows up: hurts the enemies around, not the players
	/// </summary>
	public void SpawnExplosion(Vector3 pos)
	{
		GameObject explosion = SpawnFromResources("Projectiles/Explosion_Small", new Vector3(pos.x, 1, pos.z));
		if (explosion)
		{
			ExplosiveAttack attack = explosion.GetComponent<ExplosiveAttack>();
			attack.canHurtEnemies = true;
			attack.canHurtPlayer = false;
		}
	}

	private GameObject Spawn(EnemyObj enemy, Vector3 pos, Quaternion rot)
	{
		// A pooled copy may have been another enemy's before. SetData gives it this enemy's data
		// each time, and the list entry makes it count as live.
		GameObject obj = ObjectPoolingManager.instance.Instantiate(enemy._Prefab, pos, rot);
		obj.GetComponent<EnemyData>().SetData(enemy.Data);
		AvailableEnemies.Add(obj);
		return obj;
	}

	private GameObject SpawnFromResources(string path, Vector3 pos)
	{
		// A missing resource gives null, and nothing spawns. SpawnExplosion checks for that.
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
			return null;
		return ObjectPoolingManager.instance.Instantiate(prefab, pos, Quaternion.identity);
	}

	/// <summary>
	/// A random point of the room (seeded), kept to the half away from the door side dir (-1: the whole room)
	/// </summary>
	private Vector3 GetRoomPosition(Room room, int dir)
	{
		// Each call uses the next seed, so the same run seed gives the same positions in the same
		// order.
		UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
		// Clamped at 0: a room smaller than twice the margin spawns on its centre line. Size.x 10
		// with margin 3 gives x in [-2, 2].
		float halfX = Mathf.Max(0f, room.Size.x / 2f - wallMargin);
		float halfZ = Mathf.Max(0f, room.Size.z / 2f - wallMargin);
		float x = UnityEngine.Random.Range(-halfX, halfX);
		float z = UnityEngine.Random.Range(-halfZ, halfZ);
		switch (dir)
		{
			// Door on the +Z side: the enemies are pushed to the -Z half.
			case 0: z = -Mathf.Abs(z); break;
			case 1: z = Mathf.Abs(z); break;
			case 2: x = -Mathf.Abs(x); break;
			case 3: x = Mathf.Abs(x); break;
		}
		return new Vector3(room.Center.x + x, 0, room.Center.z + z);
	}

	/// <summary>
	/// Faces the door side the players came in by
	/// </summary>
	private Quaternion FacingDoor(int dir)
	{
		switch (dir)
		{
			// Dir 0 looks along +Z, toward that door.
			case 0: return Quaternion.LookRotation(Vector3.forward);
			case 1: return Quaternion.LookRotation(Vector3.back);
			case 2: return Quaternion.LookRotation(Vector3.right);
			case 3: return Quaternion.LookRotation(-Vector3.right);
		}
		return Quaternion.identity;
	}

	private Vector3 Around(int i, int count, float radius)
	{
		if (count <= 1)
			return Vector3.zero;
		// Evenly spaced on a circle. With count 4 and radius 3, the points sit at 0, 90, 180 and
		// 270 degrees, 3 units out. A single enemy stays at the centre.
		return Quaternion.Euler(0, 360f * i / count, 0) * Vector3.forward * radius;
	}
	#endregion

	#region live enemies
	/// <summary>
	/// A live enemy was made outside the spawner (a split slime)
	/// </summary>
	public void EnemyAdded()
	{
		addedEnemies++;
	}

	/// <summary>
	/// A live enemy died; the last one clears the room
	/// </summary>
	public void EnemyKilled(GameObject enemy)
	{
		// Destroyed objects are dropped first, so they cannot keep the count above zero.
		AvailableEnemies.RemoveAll(val => val == null);
		// An object not in the list is taken as one of the added halves. With none left, the death
		// is ignored rather than lowering the count.
		if (!AvailableEnemies.Remove(enemy))
		{
			//not one of ours
			if (addedEnemies <= 0)
				return;
			addedEnemies--;
		}

		if (LiveCount() <= 0)
			AllEnemiesKilled();
	}

	/// <summary>
	/// Removes every live enemy (back to its pool); roomCleared: the room being fought counts as cleared
	/// </summary>
	public void Cleanup(bool roomCleared = true)
	{
		// Pooled enemies go back to their pools; any other object is destroyed.
		for (int i = 0; i < AvailableEnemies.Count; i++)
		{
			if (AvailableEnemies[i] != null)
				ObjectPoolingManager.instance.Destroy(AvailableEnemies[i]);
		}
		AvailableEnemies.Clear();
		addedEnemies = 0;

		// With roomCleared false, the room is dropped without being reported as cleared.
		if (roomCleared && activeRoom != null && LocalDungeonData.instance)
			LocalDungeonData.instance.RoomCleared();
		activeRoom = null;
	}

	private int LiveCount()
	{
		return AvailableEnemies.Count + addedEnemies;
	}

	private void AllEnemiesKilled()
	{
		if (activeRoom != null)
		{
			// Cleared before reporting, so a later death cannot report the same room twice.
			activeRoom = null;
			if (LocalDungeonData.instance)
				LocalDungeonData.instance.RoomCleared();
		}

		// Lets the training arena spawn its next group.
		if (Training.ArenaTrainingManager.instance)
			Training.ArenaTrainingManager.instance.WaitToSpawn = false;
	}
	#endregion
}
