/*
 * Runs the training arena as a singleton that ArenaEntrance calls to start or stop a cycle.
 * Starting either spawns enemies at SpawnPos in a repeating loop, rescanning the A* grid each
 * wave, or places a portal and picks the boss from EnemyToSpawn.SpecialModNum. Either way it
 * activates Opener after one second. Stopping cancels all coroutines, clears enemies and the
 * portal, reactivates LockerOutside and resets the global difficulty to Easy. ResetBoss swaps the
 * lair's boss for the current difficulty with a fresh prefab instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DungeonData;
using PlayerData;
using LannoDor;
using Enemies;

namespace Training
{
    public class ArenaTrainingManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the most recent instance to wake is the one ArenaEntrance reaches.
        /// </summary>
        public static ArenaTrainingManager instance { get; private set; }

        public EnemyGroupsData Data;
        public Vector3 SpawnPos;

        public Enemy EnemyToSpawn;

        public GameObject BossReturnTele { get; set; }
        public GameObject Opener;
        public GameObject LockerOutside;

        /// <summary>
        /// True spawns a difficulty-based group from Data. False spawns the single EnemyToSpawn.
        /// </summary>
        public bool spawnGroup;
        public PlayerDataManager.DifficultyTypes groupDifficulty;

        [Header("Boss Prefabs")]
        public GameObject WormBoss;
        public GameObject SpawnerBoss;
        public GameObject BuilderBoss;
        public GameObject DieBoss;
        public GameObject MachineBoss;

        GameObject portal;

        /// <summary>
        /// WaitSpawn holds the next wave while this is true. Another component must clear it to
        /// start the next wave.
        /// </summary>
        public bool WaitToSpawn { get; set; }

        BossLair BossLair;


        AstarPath astarPath;
        Pathfinding.GridGraph gridGraph;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            BossLair = BossLair.instance;

            astarPath = AstarPath.active;
            // If graph 0 is not a GridGraph, the cast gives null and SetAstar would throw.
            gridGraph = AstarPath.active.graphs[0] as Pathfinding.GridGraph;
            SetAstar();

        }
        public void StartCycle(bool on)
        {
            if (on)
            {
                // An enemy type of None selects boss mode, with a portal instead of waves.
                if(EnemyToSpawn.Type != Enemy.EnemyType.None)
                {
                    StartCoroutine(WaitSpawn());
                }
                else
                {
                    SpawnBossTele();
                }
                StartCoroutine(WaitDoorAvailable());
            }
            else
            {
                // Stops the spawn loop, the Opener timer and any pending grid scan.
                StopAllCoroutines();

                //Clean enemies
                EnemySpawnManager.instance.Cleanup(false);

                //Reset Entrance
                LockerOutside.SetActive(true);

                if(portal != null)
                Destroy(portal);

                // Undoes the difficulty that SpawnBossTele sets from SpecialModNum.
                PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
            }
        }

        IEnumerator WaitSpawn()
        {

            if(!spawnGroup)
            EnemySpawnManager.instance.SpawnSpecific(EnemyToSpawn.Type, EnemyToSpawn.Rarity, EnemyToSpawn.Passive, SpawnPos);

            else
            {
                Data.SetEnemies(groupDifficulty, PlayerDataManager.instance.Data);
                Room rm = new Room();
                rm.Size = new Vector3(25, 25, 25);
                rm._RoomNum = 6;
                EnemySpawnManager.instance.Spawn(SpawnPos, Data.GetEnemyGroup());
            }
            // Rescans the grid after every spawn so pathfinding covers the arena again.
            SetAstar();
            WaitToSpawn = true;

            while(WaitToSpawn)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            // Starts a fresh coroutine for the next wave instead of looping. Waves repeat every
            // time WaitToSpawn is cleared, until StopAllCoroutines.
            StartCoroutine(WaitSpawn());
        }

        IEnumerator WaitDoorAvailable()
        {
            yield return new WaitForSeconds(1f);
            Opener.SetActive(true);
        }

        void SpawnBossTele()
        {
            // The portal is loaded from Resources and turned 45 degrees around Y. The
            // DistortPortal settings are applied before SetUp runs.
            portal = Instantiate(Resources.Load("Environment/PortalDoor"), SpawnPos + Vector3.up*0, Quaternion.Euler(new Vector3(0, 45, 0))) as GameObject;
            portal.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
            portal.GetComponentInChildren<DistortPortal>().loadNextLevel = false;
            portal.GetComponentInChildren<DistortPortal>().SetUp();
            // The same number sets the global difficulty and indexes the boss array, so values
            // outside 0–4 throw. ResetBoss later reads that difficulty to decide which boss to
            // rebuild.
            PlayerDataManager._CurrentDifficulty = (PlayerDataManager.DifficultyTypes)EnemyToSpawn.SpecialModNum;
            BossLair.curBoss = new[] { BossLair.BossType.Worm, BossLair.BossType.Spawner, BossLair.BossType.Builder, BossLair.BossType.Die, BossLair.BossType.Machine }[EnemyToSpawn.SpecialModNum];
        }
        public void ResetBoss()
        {
            if (BossReturnTele != null)
                Destroy(BossReturnTele);

            // Only the first ItemBox found is returned to the pool.
            if (FindObjectOfType<Loot.ItemBox>() != null)
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(FindObjectOfType<Loot.ItemBox>().gameObject);
            }
            // Each difficulty value maps to one lair boss. The old instance is destroyed and a new
            // one is parented under BossParent at the local origin. Demonic changes nothing.
            switch (PlayerDataManager._CurrentDifficulty)
            {
                //Worm Boss
                case PlayerDataManager.DifficultyTypes.Easy:
                    Destroy(BossLair.wormBoss);

                    GameObject tempWorm = Instantiate(WormBoss);
                    tempWorm.transform.SetParent(BossLair.BossParent);
                    tempWorm.transform.localPosition = Vector3.zero;
                    tempWorm.transform.localRotation = WormBoss.transform.localRotation;
                    BossLair.wormBoss = tempWorm;
                    break;

                //Spawner Boss
                case PlayerDataManager.DifficultyTypes.Medium:
                    Destroy(BossLair.spawnerBoss);

                    GameObject tempSpawner = Instantiate(SpawnerBoss);
                    tempSpawner.transform.SetParent(BossLair.BossParent);
                    tempSpawner.transform.localPosition = Vector3.zero;
                    tempSpawner.transform.localRotation = WormBoss.transform.localRotation;
                    BossLair.spawnerBoss = tempSpawner;
                    break;

                //Strong Boss
                case PlayerDataManager.DifficultyTypes.Hard:
                    Destroy(BossLair.builderBoss);

                    GameObject tempBuilder = Instantiate(BuilderBoss);
                    tempBuilder.transform.SetParent(BossLair.BossParent);
                    tempBuilder.transform.localPosition = Vector3.zero;
                    tempBuilder.transform.localRotation = WormBoss.transform.localRotation;
                    BossLair.builderBoss = tempBuilder;
                    break;

                //Impossible Boss
                case PlayerDataManager.DifficultyTypes.Insane:
                    Destroy(BossLair.dieBoss);

                    GameObject tempDie = Instantiate(DieBoss);
                    tempDie.transform.SetParent(BossLair.BossParent);
                    tempDie.transform.localPosition = Vector3.zero;
                    tempDie.transform.localRotation = WormBoss.transform.localRotation;
                    BossLair.dieBoss = tempDie;
                    break;

                //Death Boss
                case PlayerDataManager.DifficultyTypes.Satanic:
                    Destroy(BossLair.machineBoss);

                    GameObject tempMachine = Instantiate(MachineBoss);
                    tempMachine.transform.SetParent(BossLair.BossParent);
                    tempMachine.transform.localPosition = Vector3.zero;
                    tempMachine.transform.localRotation = WormBoss.transform.localRotation;
                    BossLair.machineBoss = tempMachine;
                    break;
                case PlayerDataManager.DifficultyTypes.Demonic:

                    break;
            }
        }

        void SetAstar()
        {
            // Fixes the grid to 50 by 50 nodes around a set centre. UpdateSizeFromWidthDepth then
            // recomputes the graph's world size from these counts.
            gridGraph.center = new Vector3(116, 1, 37);
            gridGraph.Width = 50;
            gridGraph.Depth = 50;
            gridGraph.width = 50;
            gridGraph.depth = 50;
            gridGraph.UpdateSizeFromWidthDepth();
            StartCoroutine(ScanRoomAstar(astarPath));
        }

        private IEnumerator ScanRoomAstar(AstarPath p)
        {
            // Waits one frame, so the scan runs after the rest of the current frame's updates.
            yield return 0;
            p.Scan();
        }
    }
}
