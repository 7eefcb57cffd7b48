/*
 * Runs a boss that stays shielded while it summons waves of enemies, then drops its shield for a
 * short window once each wave is cleared. Awake caches one lightning effect per spawn pit and the
 * boss's EnemyData, then starts two coroutines that share spawnedEnemies. SpawnLoop adds every
 * enemy it spawns and waits for the list to empty. CheckEnemies prunes destroyed or inactive
 * entries every frame, and that pruning is what lets the wait end. Die stops both coroutines,
 * swaps the spawner effects, shakes the room, spawns loot and destroys the boss object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Enemies;
using Loot;

public class SpawnerBoss : MonoBehaviour
{
	/// <summary>
	/// Seconds waited after each spawn, on top of the fixed 0.25 s lightning flash, so with 1.0
	/// each enemy in a group takes about 1.25 s.
	/// </summary>
	public float spawnRate = 1.0f;
	/// <summary>
	/// Pits are used in round-robin order. Awake takes each pit's parent's first child as that
	/// pit's lightning, so every pit needs a parent with at least one child.
	/// </summary>
	public Transform[] spawnPits;
	/// <summary>
	/// Die enables every object in this array and disables every object in normalSpawners.
	/// </summary>
	public GameObject[] explosionSpawners;
	public GameObject[] normalSpawners;

	private EnemyData bossData;
	/// <summary>
	/// Counts spawns across all waves and is only ever incremented; once it reaches HealthMax,
	/// truncated to int, each later group stops after its first spawn.
	/// </summary>
	private int enemiesSpawned;
	/// <summary>
	/// Filled by SpawnLoop and AddMini and pruned by CheckEnemies; SpawnLoop's wave does not end
	/// until this list is empty.
	/// </summary>
	private List<GameObject> spawnedEnemies = new List<GameObject>();

	public GameObject protectShield;
	/// <summary>
	/// Seconds for the shield rim to fade in (up) or out (down); the rim ends at shieldShaderRimExp
	/// when fully up and at 0 when fully down.
	/// </summary>
	public float shieldShaderRimUpDuration = 1f;
	public float shieldShaderRimDownDuration = 0.2f;
	public float shieldShaderRimExp = 1.82f;
	public GameObject deathObj;
	public GameObject explosionObj;
	public Transform treasureLocation;

    /// <summary>
    /// Parallel to spawnPits: lightnings[i] flashes when pit i spawns an enemy.
    /// </summary>
    private GameObject[] lightnings;
    public Collider bossCollider;

    /// <summary>
    /// Makes the first shield raise skip the power-up sound; ActivateShield clears it on its first
    /// run.
    /// </summary>
    private bool isFirst;
	protected virtual void Awake()
	{
		// Static handle for other code; if several bosses wake, the last Awake wins.
		instance = this;
		if (!bossCollider)
		    bossCollider = GetComponent<Collider>();

        lightnings = new GameObject[spawnPits.Length];
	    for (int i = 0; i < spawnPits.Length; i++)
	    {
	        lightnings[i] = spawnPits[i].transform.parent.GetChild(0).gameObject;
	    }
		bossData = GetComponent<EnemyData>();

	    if (AudioHQ.instance)
	    {
            AudioHQ.instance.Play_SX_Boss_Spawner_Ambient();
	        AudioHQ.instance.Play_SX_Boss_Spawner_Spawn(gameObject);
	    }

        isFirst = true;

		// Both coroutines read bossData, so it must be assigned above before they start.
		StartCoroutine(SpawnLoop());
		StartCoroutine(CheckEnemies());
	}

	public void Die()
	{
		// Also halts any shield fade in progress, leaving the shield at whatever visibility and
		// rim value it had.
		StopAllCoroutines();

        if (AudioHQ.instance)
            AudioHQ.instance.Play_SX_Boss_Spawner_Death(gameObject);

        for (int i = 0; i < normalSpawners.Length; i++)
		{
			normalSpawners[i].SetActive(false);
		}
		for (int i = 0; i < explosionSpawners.Length; i++)
		{
			explosionSpawners[i].SetActive(true);
		}

	    CameraController controller = CameraController.Get;
	    controller.roomShake = true;

        PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();

		deathObj.SetActive(true);
		// transform.forward has unit length, so the explosion appears one unit behind the boss's
		// facing.
		Instantiate(explosionObj, transform.position - transform.forward, Quaternion.identity);

	    LootManager.SpawnTrinketStand(treasureLocation.position);
	    LootManager.SpawnBossCurrency(treasureLocation.position);

        // bossData came from GetComponent on this object, so this destroys the boss itself, after
        // the loot positions above have been read.
        Destroy(bossData.gameObject);
	}

	/// <summary>
	/// Enemies registered here also hold the current wave open until CheckEnemies prunes them.
	/// </summary>
	public void AddMini(GameObject mini)
	{
		spawnedEnemies.Add(mini);
	}

    public static SpawnerBoss instance { get; private set; }


    /// <summary>
    /// Maps difficulty and a health stage (0 at full health, up to 2 when low) to the modifier
    /// passed to CreateSpawnerBossGroup. For example, Hard at stage 1 gives 2 and Demonic at stage
    /// 2 gives 5; an unlisted difficulty or a stage outside 0–2 returns 0.
    /// </summary>
    private int GetDifficultyMod(int BossHealthFormula)
    {
        int diffMod = 0;

        switch (PlayerData.PlayerDataManager._CurrentDifficulty)
        {
            case PlayerData.PlayerDataManager.DifficultyTypes.Easy:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 1;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 1;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 1;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            case PlayerData.PlayerDataManager.DifficultyTypes.Medium:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 1;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 1;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 2;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            case PlayerData.PlayerDataManager.DifficultyTypes.Hard:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 1;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 2;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 3;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            case PlayerData.PlayerDataManager.DifficultyTypes.Insane:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 2;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 3;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 3;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            case PlayerData.PlayerDataManager.DifficultyTypes.Satanic:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 2;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 3;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 4;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            case PlayerData.PlayerDataManager.DifficultyTypes.Demonic:
            {
                switch (BossHealthFormula)
                {
                    case 0:
                    {
                        diffMod = 3;
                        break;
                    }
                    case 1:
                    {
                        diffMod = 4;
                        break;
                    }
                    case 2:
                    {
                        diffMod = 5;
                        break;
                    }
                    default:
                        break;
                }
                break;
            }
            default:
                break;
        }

        return diffMod;
    }


    protected virtual void ActivateColliders(bool on)
    {
        bossCollider.enabled = on;
    }

    protected virtual void ChangeShield(float val)
    {
        // Renderer.material hands this renderer its own material instance, so the rim change does
        // not spread to other objects that share the material.
        Renderer r = protectShield.GetComponent<Renderer>();
        r.material.SetFloat("_WhiteRimExp", val);
    }

    protected virtual void TurnOnShield(bool on)
    {
        protectShield.SetActive(on);
    }
    
    private List<EnemyObj> groupToSpawn;

	/// <summary>
	/// Each pass raises the shield and disables the boss collider, spawns a group at rotating pits,
	/// waits until every tracked enemy is gone, then drops the shield for a five-second vulnerable
	/// window.
	/// </summary>
	IEnumerator SpawnLoop()
	{
		int curSpawnPitNum = 0;

        yield return new WaitForSeconds(1f);

        bool scan = true;
		// Health is checked only here, so a wave that has started always runs through to its wait.
		while (bossData.Health > 0)
		{
			ActivateColliders(false);
		    // Only the first wave asks ActivateShield to rescan; because it scans after turning
		    // the shield on, the shield is included in the A* pathfinding graph.
		    StartCoroutine(ActivateShield(scan));
		    scan = false;

		    // Health stage = 2 − (int)(Health / (HealthMax/2)). With HealthMax 100: Health 100
		    // gives 2 and stage 0, Health 60 gives 1 and stage 1, and Health 40 gives 0 and stage
		    // 2.
		    groupToSpawn = EnemyDataManager.instance.CreateSpawnerBossGroup(GetDifficultyMod(2 - (int)(bossData.Health / (bossData.HealthMax / 2))));

		    for (int i = 0; i < groupToSpawn.Count; i++)
		    {
		        // Wraps the pit index, so with three pits and five enemies the pits used are 0, 1,
		        // 2, 0, 1. The index also carries over into the next wave.
		        if (curSpawnPitNum >= spawnPits.Length)
		        {
		            curSpawnPitNum = 0;
		        }

		        // Enemies are requested at the pit's X and Z with Y forced to 0.
		        GameObject enemy = EnemySpawnManager.instance.SpawnEnemyForBoss(groupToSpawn[i].Data.Type,
		            groupToSpawn[i].Data.Rarity, groupToSpawn[i].Data.Passive, new Vector3(spawnPits[curSpawnPitNum].position.x, 0, spawnPits[curSpawnPitNum].position.z));

                spawnedEnemies.Add(enemy);

		        // Nugz enemies are anchored to the boss position with a movement range of 10, then
		        // placed back at the pit's X and Z while keeping the Y they spawned with.
		        if (groupToSpawn[i].Data.Type == Enemy.EnemyType.Nugz)
		        {
		            enemy.GetComponent<DiglettEnemyController>().SetStartingPos(transform.position);
                    enemy.GetComponent<DiglettEnemyController>().MovementRange = 10f;
                    enemy.transform.position = new Vector3(spawnPits[curSpawnPitNum].position.x, enemy.transform.position.y, spawnPits[curSpawnPitNum].position.z);
		        }
                lightnings[curSpawnPitNum].gameObject.SetActive(true);
                AudioHQ.instance.Play_SX_Milera_Boss_Spawner_Electrical_Zap(lightnings[curSpawnPitNum].gameObject);
                yield return new WaitForSeconds(.25f);
                lightnings[curSpawnPitNum].gameObject.SetActive(false);
                enemiesSpawned++;
                curSpawnPitNum++;
                yield return new WaitForSeconds(spawnRate);
                // Ends the group early once the total spawned across all waves reaches HealthMax.
                if (enemiesSpawned >= (int)bossData.HealthMax)
                {
                    break;
                }
            }

            bool allEnemiesDead = false;
            // Polls every 0.5 s. The list only shrinks through CheckEnemies, so this wait depends
            // on that coroutine still running.
            while (!allEnemiesDead)
            {
                if (spawnedEnemies.Count <= 0)
                {
                    allEnemiesDead = true;
                }
                else
                {
                    yield return new WaitForSeconds(.5f);
                }
            }

            // The collider is turned back on only after the wave is cleared, so the boss can be
            // hit only between waves.
            ActivateColliders(true);
		    StartCoroutine(DeactivateShield());
			yield return new WaitForSeconds(5f);
			
		}

        
	}

	IEnumerator CheckEnemies()
	{
	    while (true)
	    {
	        if (bossData.Health <= 0)
	        {
	            yield break;
	        }

	        // Unity's overloaded null check treats destroyed objects as null, so both killed and
	        // deactivated enemies are removed here.
	        spawnedEnemies.RemoveAll(item => item == null || !item.activeInHierarchy);

	        yield return null;
	    }

	}

	IEnumerator ActivateShield(bool scan)
	{

	    // If AudioHQ is absent, the else branch still clears isFirst, so the flag is always
	    // consumed on the first raise.
	    if (AudioHQ.instance && !isFirst)
	    {
	        AudioHQ.instance.Play_SX_Boss_Spawner_Forcefield_PowerUp(gameObject);
	    }
	    else
	    {
	        isFirst = false;
	    }

        TurnOnShield(true);
		ChangeShield(0);
	    if (scan)
	    {
	        AstarPath.active.Scan();
	    }
		float timeSoFar = 0;
		while (timeSoFar < shieldShaderRimUpDuration)
		{
		    // Lerps the rim from 0 to shieldShaderRimExp; with the defaults, at 0.5 s the value is
		    // 0.91.
		    ChangeShield(Mathf.Lerp(0f, shieldShaderRimExp, timeSoFar / shieldShaderRimUpDuration));
			timeSoFar += Time.deltaTime;
			yield return null;
		}
		// The last frame can stop short of the full duration, so the final value is set exactly
		// here.
		ChangeShield(shieldShaderRimExp);
	}

	IEnumerator DeactivateShield()
	{
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Spawner_Forcefield_PowerDown(gameObject);
	    }

	    ChangeShield(shieldShaderRimExp);
		float timeSoFar = 0;
		while (timeSoFar < shieldShaderRimDownDuration)
		{
            // The reverse fade from shieldShaderRimExp to 0 over shieldShaderRimDownDuration,
            // after which the shield object is hidden.
            ChangeShield(Mathf.Lerp(shieldShaderRimExp, 0f, timeSoFar / shieldShaderRimDownDuration));
			timeSoFar += Time.deltaTime;
			yield return null;
		}
		ChangeShield(0);
		TurnOnShield(false);
	}
}
