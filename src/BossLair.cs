/*
 * Holds the scene objects for every boss variant and brings one of them up in the boss room.
 * ChooseBoss picks a BossType from the seeded random stream by track and difficulty. SpawnBoss
 * then maps that type and the track, and for some types the difficulty, to a concrete boss object
 * and its BossRefs. It activates them, records the boss name for the run, applies the boss's fog,
 * lighting and colour grading, rebuilds the A* grid around the lair and starts the camera intro.
 * Awake calls DisableBosses, which hides every variant, so the room starts empty.
 */
using UnityEngine;
using System.Collections;
using Bosses;
using Pathfinding;
using System.Collections.Generic;

using PlayerData;

public class BossLair : MonoBehaviour
{
    /// <summary>
    /// These are abstract boss kinds: SpawnBoss turns each one into a track-specific boss. For
    /// example, Golem maps to three different boss objects depending on the track.
    /// </summary>
    public enum BossType
    {
        Worm,
        Machine,
        Spawner,
        Die,
        Builder,
        Golem,
        Dragon,
        Tentacle,
        Final
    }

    /// <summary>
    /// Assigned in Awake, so the last BossLair to wake becomes the one reached through this
    /// property.
    /// </summary>
    public static BossLair instance { get; set; }

    [Header("General")]
    public Transform spawnInLocation;

    [Header("Worm")]
    public GameObject wormBoss;
    /// <summary>
    /// Each BossRefs supplies what SpawnBoss and BossIntro read for its boss: extra objects to
    /// toggle with it, end teleporter spots, fog settings, ambient light, a LUT and an intro camera
    /// spot.
    /// </summary>
    public BossRefs wormBossRefs;

    [Header("Forest Dragon")]
    public GameObject forestDragonBoss;
    public BossRefs forestDragonBossBossRefs;

    [Header("Spawner")]
    public GameObject spawnerBoss;
    public BossRefs spawnerBossRefs;

    [Header("ForestGolem")]
    public GameObject forestGolemBoss;
    public BossRefs forestGolemBossRefs;

    [Header("Builder")]
    public GameObject builderBoss;
    public BossRefs builderBossRefs;

    [Header("Plant")]
    public GameObject plantBoss;
    public BossRefs plantBossRefs;

    [Header("Die")]
    public GameObject dieBoss;
    public BossRefs dieBossRefs;

    [Header("RuinsSpawner")]
    public GameObject ruinsSpawnerBoss;
    public BossRefs ruinsSpawnerBossRefs;

    [Header("Golem")]
    public GameObject golemBoss;
    public BossRefs golemBossRefs;

    [Header("Sand Dunes Builder")]
    public GameObject sandDunesBuilderBoss;
    public BossRefs sandDunesBuilderBossRefs;

    [Header("Turtle")]
    public GameObject turtleBoss;
    public BossRefs turtleBossRefs;

    [Header("Snake")]
    public GameObject snakeBoss;
    public BossRefs snakeBossRefs;

    [Header("Kraken")]
    public GameObject krakenBoss;
    public BossRefs krakenBossRefs;

    [Header("Foundry")]
    public GameObject foundryBoss;
    public BossRefs foundryBossRefs;

    [Header("IceDragon")]
    public GameObject iceDragonBoss;
    public BossRefs iceDragonBossRefs;

    [Header("Tundra Spawner")]
    public GameObject tundraSpawnerBoss;
    public BossRefs tundraSpawnerBossRefs;

    [Header("Ice Worm")]
    public GameObject iceWormBoss;
    public BossRefs iceWormBossRefs;

    [Header("Mountain Golem")]
    public GameObject mountainGolemBoss;
    public BossRefs mountainGolemBossRefs;

    [Header("Keep Builder")]
    public GameObject keepBuilderBoss;
    public BossRefs keepBuilderBossRefs;

    [Header("Keep Dice")]
    public GameObject keepDiceBoss;
    public BossRefs keepDiceBossRefs;

    [Header("Machine")]
    public GameObject machineBoss;
    public BossRefs machineBossRefs;

    [Header("Mecha Worm")]
    public GameObject mechaWormBoss;
    public BossRefs mechaWormBossRefs;

    [Header("Final Boss")]
    public GameObject finalBoss;
    public BossRefs finalBossRefs;


    [HideInInspector]
    public Transform BossParent;

    /// <summary>
    /// Set by ChooseBoss or by SpawnBoss(BossType). BossIntro reads this field for its Spawner
    /// timing.
    /// </summary>
    public BossType curBoss;

    /// <summary>
    /// Refs of the boss in play. It is unset until SpawnBoss assigns it, so GetTeleporterLocation
    /// and BossIntro need a spawn first.
    /// </summary>
    private BossRefs curBossRefs;

    private GridGraph gridGraph;
    private AstarPath astarPath;

    /// <summary>
    /// Not assigned in this class. DisableBosses hides whichever of these are set when turnOffTPs
    /// is true.
    /// </summary>
    [HideInInspector]
    public GameObject tp1, tp2, trinketSwap;

    /// <summary>
    /// Registering the instance first and then hiding every boss, its extra objects and the
    /// teleporters means nothing shows before SpawnBoss.
    /// </summary>
    private void Awake()
    {
        instance = this;

        DisableBosses();
    }

    /// <summary>
    /// Indexes the current boss's endTeleporterSpots, so num must be a valid index and a boss must
    /// already be spawned.
    /// </summary>
    public Transform GetTeleporterLocation(int num = 0)
    {
        return curBossRefs.endTeleporterSpots[num];
    }

    //BossSpawnManager: the floor's boss is one of the two its track and difficulty offer; the boss portal shows it
    public void ChooseBoss()
    {
        // Seeds Unity's global random state from the dungeon seed plus a post-incremented index,
        // so the pick repeats for the same seed and each call advances the index. For example,
        // seed 100 with index 4 seeds 104 and leaves the index at 5.
        Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        // Integer Range(0, 2) yields 0 or 1, so each of the two candidates is equally likely.
        bool first = Random.Range(0, 2) == 0;
        var difficulty = PlayerDataManager._CurrentDifficulty;

        switch (PlayerDataManager._CurrentTrack)
        {
            // Forest tests Easy, Medium, Hard and Insane explicitly. Any other difficulty falls
            // through to the Machine or Worm pair.
            case PlayerDataManager.TrackTypes.Forest:
                if (difficulty == PlayerDataManager.DifficultyTypes.Easy) curBoss = first ? BossType.Worm : BossType.Dragon;
                else if (difficulty == PlayerDataManager.DifficultyTypes.Medium) curBoss = first ? BossType.Spawner : BossType.Golem;
                else if (difficulty == PlayerDataManager.DifficultyTypes.Hard) curBoss = first ? BossType.Builder : BossType.Tentacle;
                else if (difficulty == PlayerDataManager.DifficultyTypes.Insane) curBoss = first ? BossType.Die : BossType.Spawner;
                else curBoss = first ? BossType.Machine : BossType.Worm;
                break;
            // Only Hard and Insane are tested here. Every other difficulty gets Tentacle or
            // Machine.
            case PlayerDataManager.TrackTypes.Coastal:
                if (difficulty == PlayerDataManager.DifficultyTypes.Hard) curBoss = first ? BossType.Golem : BossType.Builder;
                else if (difficulty == PlayerDataManager.DifficultyTypes.Insane) curBoss = first ? BossType.Dragon : BossType.Worm;
                else curBoss = first ? BossType.Tentacle : BossType.Machine;
                break;
            case PlayerDataManager.TrackTypes.Mountain:
                // Only Insane and Satanic are tested. Any other difficulty gets Builder or Die.
                if (difficulty == PlayerDataManager.DifficultyTypes.Insane) curBoss = first ? BossType.Dragon : BossType.Spawner;
                else if (difficulty == PlayerDataManager.DifficultyTypes.Satanic) curBoss = first ? BossType.Worm : BossType.Golem;
                else curBoss = first ? BossType.Builder : BossType.Die;
                break;
            // Any track other than these three always gets the final boss, with no random pick.
            default:
                curBoss = BossType.Final;
                break;
        }
    }

    /// <summary>
    /// Spawns whatever ChooseBoss, or an earlier SpawnBoss call, left in curBoss.
    /// </summary>
    public void SpawnBoss()
    {
        SpawnBoss(curBoss);
    }

    public Transform GetDebugBossLairTeleport()
    {
        return spawnInLocation;
    }

    /// <summary>
    /// Forwards to GetTeleporterLocation, so it has the same index and spawn requirements.
    /// </summary>
    public Transform GetDebugBossLairEndTeleport(int num)
    {
        return GetTeleporterLocation(num);
    }

    public void SpawnBoss(BossType bossType)
    {
        curBoss = bossType;
        // Flags the fight on PlayerManager and clears its damage-taken flag before anything is
        // shown.
        PlayerDataManager.instance.Analytics.BossStart();

        PlayerManager.BossActivated = true;
        PlayerManager.BossDamageTaken = false;
        astarPath = AstarPath.active;
        // Caches graph 0 of the active A* instance. The as cast leaves gridGraph null if that
        // graph is not a GridGraph, and SetAstar then fails on it.
        gridGraph = AstarPath.active.graphs[0] as GridGraph;

        DungeonData.EnvironmentManager.instance.LightsOff();

        // Default used when no branch below matches, such as Tentacle on the Mountain track. In
        // that case no boss object is activated here, and only these refs' objects and settings
        // are applied.
        curBossRefs = wormBossRefs;

        switch (curBoss)
        {
            // Builder has one variant per track. On any track outside these three, no builder is
            // activated.
            case BossType.Builder:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    builderBoss.SetActive(true);
                    curBossRefs = builderBossRefs;

                    // bossNamesThisRun gains one display name per spawn. The loop after the switch
                    // copies the whole list into the save data.
                    PlayerDataManager.bossNamesThisRun.Add("Manifold Combustor");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
                {
                    sandDunesBuilderBoss.SetActive(true);
                    curBossRefs = sandDunesBuilderBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Quicksand Combiner");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
                {
                    keepBuilderBoss.SetActive(true);
                    curBossRefs = keepBuilderBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Shifting Bulwark");
                }
                
                break;
            }

            // The Die type has variants only on Forest and Mountain.
            case BossType.Die:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    dieBoss.SetActive(true);
                    curBossRefs = dieBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Gambler's Remorse");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
                {
                    keepDiceBoss.SetActive(true);
                    curBossRefs = keepDiceBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Revolving Overseer");
                }

                break;
            }

            // Forest and Coastal are tested, and any other track gets the mountain golem.
            case BossType.Golem:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    forestGolemBoss.SetActive(true);
                    curBossRefs = forestGolemBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Overgrown Sentinel");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
                {
                    golemBoss.SetActive(true);
                    curBossRefs = golemBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Fractured Guardian");
                }
                else
                {
                    mountainGolemBoss.SetActive(true);
                    curBossRefs = mountainGolemBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Icebound Keeper");
                }

                break;
            }
            // Only Forest and Coastal have a tentacle boss.
            case BossType.Tentacle:
            {
                    if(PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                    {
                        plantBoss.SetActive(true);
                        curBossRefs = plantBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Colossal Deathbloom");

                    }else if(PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
                    {
                        krakenBoss.SetActive(true);
                        curBossRefs = krakenBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Ghastly Lurker");

                    }
                
                    break;
            }

            // Forest gets the machine boss, and every other track gets the foundry.
            case BossType.Machine:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    machineBoss.SetActive(true);
                    curBossRefs = machineBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Octave Repeater");
                }
                else
                {
                    foundryBoss.SetActive(true);
                    curBossRefs = foundryBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Decrepit Refinery");
                }

                break;
            }

            // On Forest, Medium gets the first spawner. Any other difficulty, which from
            // ChooseBoss means Insane, gets the ruins spawner. Mountain gets the tundra spawner.
            case BossType.Spawner:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    if(PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Medium)
                    {
                        spawnerBoss.SetActive(true);
                        curBossRefs = spawnerBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Ancient Assembler");

                    }else
                    {
                        ruinsSpawnerBoss.SetActive(true);
                        curBossRefs = ruinsSpawnerBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Decayed Generator");

                    }
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
                {
                    tundraSpawnerBoss.SetActive(true);
                    curBossRefs = tundraSpawnerBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Wasteland Dynamo");
                }
                break;
            }
            // Forest and Coastal are tested, and any other track gets the ice dragon.
            case BossType.Dragon:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    forestDragonBoss.SetActive(true);
                    curBossRefs = forestDragonBossBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Hardshell Giant");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
                {
                    turtleBoss.SetActive(true);
                    curBossRefs = turtleBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Dragon Snapper");
                }
                else
                {
                    iceDragonBoss.SetActive(true);
                    curBossRefs = iceDragonBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Freezing Ridgeback");
                }

                break;
            }

            // On Forest, only Easy gets the original worm. Other difficulties, which from
            // ChooseBoss means the default Machine or Worm pair, get the mecha worm.
            case BossType.Worm:
            {
                if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Forest)
                {
                    if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Easy)
                    {
                        wormBoss.SetActive(true);
                        curBossRefs = wormBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Monstrous Borer");
                    }
                    else
                    {
                        mechaWormBoss.SetActive(true);
                        curBossRefs = mechaWormBossRefs;

                        PlayerDataManager.bossNamesThisRun.Add("Radiating Demolisher");
                    }
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
                {
                    iceWormBoss.SetActive(true);
                    curBossRefs = iceWormBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Wintry Dredge");
                }
                else if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
                {
                    snakeBoss.SetActive(true);
                    curBossRefs = snakeBossRefs;

                    PlayerDataManager.bossNamesThisRun.Add("Frothing Lasher");
                }


                break;
            }


            // The final boss ignores track and difficulty.
            case BossType.Final:
            {
                finalBoss.SetActive(true);
                curBossRefs = finalBossRefs;

                PlayerDataManager.bossNamesThisRun.Add("The Adjudicator");

                break;
            }
        }

        // Copies every name gathered this run into Data.BossesThisRun by index, so that array must
        // be at least as long as the list.
        for (int a = 0; a < PlayerDataManager.bossNamesThisRun.Count; ++a)
        {
            PlayerDataManager.instance.Data.BossesThisRun[a] = PlayerDataManager.bossNamesThisRun[a];
        }

        // Activates the chosen refs' extra objects alongside the boss. If no branch matched, these
        // belong to the worm refs.
        for (int i = 0; i < curBossRefs.gameObjects.Length; ++i )
        {
            curBossRefs.gameObjects[i].SetActive(true);
        }

        // Applies the boss's fog, ambient light and colour lookup texture. LUT must be assigned,
        // since its name is read for the conversion.
        DungeonData.EnvironmentManager.instance.SetFog(curBossRefs.fogSettings);
        RenderSettings.ambientLight = curBossRefs.ambientLight;
        CameraController.Get.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionLookup>().Convert(curBossRefs.LUT, curBossRefs.LUT.name);

        // The grid is resized before the intro starts, and the scan itself is deferred by one
        // frame inside SetAstar.
        SetAstar(bossType);
        StartCoroutine(BossIntro(bossType));
    }

    /// <summary>
    /// Centres a 100 by 100 node grid on the lair at height 1 and rotates it 45 degrees about y for
    /// every boss except Builder, whose grid keeps its existing rotation. It then queues a rescan.
    /// </summary>
    public void SetAstar(BossType bossType)
    {
        gridGraph.center = new Vector3(transform.position.x, 1, transform.position.z);

        gridGraph.Width = 100;
        gridGraph.Depth = 100;
        gridGraph.width = 100;
        gridGraph.depth = 100;

        // Recomputes the graph's world size from the node counts just written.
        gridGraph.UpdateSizeFromWidthDepth();

        if (bossType != BossType.Builder)
        {
            gridGraph.rotation.y = 45f;
        }
        
        StartCoroutine(ScanRoomAstar(astarPath));
    }

    /// <summary>
    /// Yields one frame so the scan runs after the current frame's work rather than inside
    /// SpawnBoss.
    /// </summary>
    private IEnumerator ScanRoomAstar(AstarPath p)
    {
        yield return 0;

        p.Scan();
    }

    /// <summary>
    /// Deactivates each of the boss objects and every object in its refs, then hides the
    /// teleporters and trinket swap unless turnOffTPs is false. Every boss field and refs array
    /// must be assigned, or this stops with an exception partway.
    /// </summary>
    public void DisableBosses(bool turnOffTPs = true)
    {
        //Manifold Combustor
        builderBoss.SetActive(false);
        for (int i = 0; i < builderBossRefs.gameObjects.Length; ++i)
        {
            builderBossRefs.gameObjects[i].SetActive(false);
        }

        //Quicksand Combiner
        sandDunesBuilderBoss.SetActive(false);
        for (int i = 0; i < sandDunesBuilderBossRefs.gameObjects.Length; ++i)
        {
            sandDunesBuilderBossRefs.gameObjects[i].SetActive(false);
        }

        //Gambler's Remorse
        dieBoss.SetActive(false);
        for (int i = 0; i < dieBossRefs.gameObjects.Length; ++i)
        {
            dieBossRefs.gameObjects[i].SetActive(false);
        }

        //Fractured Guardian
        golemBoss.SetActive(false);
        for (int i = 0; i < golemBossRefs.gameObjects.Length; ++i)
        {
            golemBossRefs.gameObjects[i].SetActive(false);
        }

        //Overgrown Sentinel
        forestGolemBoss.SetActive(false);
        for (int i = 0; i < forestGolemBossRefs.gameObjects.Length; ++i)
        {
            forestGolemBossRefs.gameObjects[i].SetActive(false);
        }

        //Ghastly Lurker
        krakenBoss.SetActive(false);
        for (int i = 0; i < krakenBossRefs.gameObjects.Length; ++i)
        {
            krakenBossRefs.gameObjects[i].SetActive(false);
        }

        //Octave Repeater
        machineBoss.SetActive(false);
        for (int i = 0; i < machineBossRefs.gameObjects.Length; ++i)
        {
            machineBossRefs.gameObjects[i].SetActive(false);
        }

        //Ancient Assembler
        spawnerBoss.SetActive(false);
        for (int i = 0; i < spawnerBossRefs.gameObjects.Length; ++i)
        {
            spawnerBossRefs.gameObjects[i].SetActive(false);
        }

        //Decayed Generator
        ruinsSpawnerBoss.SetActive(false);
        for (int i = 0; i < ruinsSpawnerBossRefs.gameObjects.Length; ++i)
        {
            ruinsSpawnerBossRefs.gameObjects[i].SetActive(false);
        }

        //Dragon Snapper
        turtleBoss.SetActive(false);
        for (int i = 0; i < turtleBossRefs.gameObjects.Length; ++i)
        {
            turtleBossRefs.gameObjects[i].SetActive(false);
        }


        //Monstrous Borer
        wormBoss.SetActive(false);
        for (int i = 0; i < wormBossRefs.gameObjects.Length; ++i)
        {
            wormBossRefs.gameObjects[i].SetActive(false);
        }

        //Hardshell Giant
        forestDragonBoss.SetActive(false);
        for (int i = 0; i < forestDragonBossBossRefs.gameObjects.Length; ++i)
        {
            forestDragonBossBossRefs.gameObjects[i].SetActive(false);
        }

        //Colossal Deathbloom
        plantBoss.SetActive(false);
        for (int i = 0; i < plantBossRefs.gameObjects.Length; ++i)
        {
            plantBossRefs.gameObjects[i].SetActive(false);
        }

        //Frothing Lasher
        snakeBoss.SetActive(false);
        for (int i = 0; i < snakeBossRefs.gameObjects.Length; ++i)
        {
            snakeBossRefs.gameObjects[i].SetActive(false);
        }

        //Freezing Ridgeback
        iceDragonBoss.SetActive(false);
        for (int i = 0; i < iceDragonBossRefs.gameObjects.Length; ++i)
        {
            iceDragonBossRefs.gameObjects[i].SetActive(false);
        }

        //Wintry Dredge Begin
        iceWormBoss.SetActive(false);
        for (int i = 0; i < iceWormBossRefs.gameObjects.Length; ++i)
        {
            iceWormBossRefs.gameObjects[i].SetActive(false);
        }

        //Radiating Demolisher
        mechaWormBoss.SetActive(false);
        for (int i = 0; i < mechaWormBossRefs.gameObjects.Length; ++i)
        {
            mechaWormBossRefs.gameObjects[i].SetActive(false);
        }

        //Decrepit Refinery
        foundryBoss.SetActive(false);
        for (int i = 0; i < foundryBossRefs.gameObjects.Length; ++i)
        {
            foundryBossRefs.gameObjects[i].SetActive(false);
        }

        //Wasteland Dynamo
        tundraSpawnerBoss.SetActive(false);
        for (int i = 0; i < tundraSpawnerBossRefs.gameObjects.Length; ++i)
        {
            tundraSpawnerBossRefs.gameObjects[i].SetActive(false);
        }

        //Icebound Keeper
        mountainGolemBoss.SetActive(false);
        for (int i = 0; i < mountainGolemBossRefs.gameObjects.Length; ++i)
        {
            mountainGolemBossRefs.gameObjects[i].SetActive(false);
        }

        //Shifting Bulwark
        keepBuilderBoss.SetActive(false);
        for (int i = 0; i < keepBuilderBossRefs.gameObjects.Length; ++i)
        {
            keepBuilderBossRefs.gameObjects[i].SetActive(false);
        }

        //Revolving Overseer
        keepDiceBoss.SetActive(false);
        for (int i = 0; i < keepDiceBossRefs.gameObjects.Length; ++i)
        {
            keepDiceBossRefs.gameObjects[i].SetActive(false);
        }

        //The Adjudicator
        finalBoss.SetActive(false);
        for (int i = 0; i < finalBossRefs.gameObjects.Length; ++i)
        {
            finalBossRefs.gameObjects[i].SetActive(false);
        }

        // Unity's object null check skips any teleporter or trinket swap that was never assigned.
        if (turnOffTPs)
        {
            if (tp1)
            {
                tp1.SetActive(false);
            }

            if (tp2)
            {
                tp2.SetActive(false);
            }

            if (trinketSwap)
            {
                trinketSwap.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pans the camera to the boss's introPanSpot if it has one. After introTime plus 0.5 s it
    /// shows the title, and after another 0.5 s it ends the pan. Finally it re-enables all player
    /// movement and hides the cutscene bars. For example, a Spawner fight (introTime 0.5) frees the
    /// players after 1.5 s, and other bosses after 2.5 s.
    /// </summary>
    public IEnumerator BossIntro(BossType bossType)
    {
        Transform camTarget = null;
        var introTime = 1.5f;

        // Checks curBoss rather than the bossType argument. SpawnBoss sets both to the same value
        // before starting this coroutine.
        if (curBoss == BossType.Spawner)
        {
            introTime = .5f;
        }

        camTarget = curBossRefs.introPanSpot;

        if (camTarget != null)
        {
            // Started as a separate coroutine, so this one keeps its own timing instead of waiting
            // for the pan to finish.
            StartCoroutine(CameraController.Get.BossIntro(camTarget, introTime));
        }

        yield return new WaitForSeconds(introTime);

        yield return new WaitForSeconds(.5f);

        UI.UI_Manager.instance._TitleUI.ShowTitle(true);

        yield return new WaitForSeconds(.5f);

        // Ends the pan only when one was started, keeping the camera calls paired.
        if (camTarget != null)
        {
            CameraController.Get.EndBossIntro();
        }

        // Players can only move again once the title has shown and the camera is released.
        PlayersManagementSystem.instance.EnableAllPlayersMovement();

        UI.UI_Manager.instance._CutsceneBars.Hide();
    }
}
