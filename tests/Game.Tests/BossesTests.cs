using System.Linq;
using Bosses;
using DungeonData;
using Enemies;
using Loot;
using PlayerData;
using UnityEngine;
using Xunit;

/// <summary>The boss lair built in the hub with its objects; each fight is spawned as the floor's boss portal spawns it.</summary>
public class BossesTests : HubTest, System.IDisposable
{
    BossLair lair;

    // The run's statics the lair sets go back to the hub's, for the tests after these
    void System.IDisposable.Dispose()
    {
        Dispose();
        PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Forest;
        PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
        PlayerDataManager.bossNamesThisRun.Clear();
        PlayerManager.BossActivated = false;
    }

    PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);

    // The lair scene: the lair with its A* graph and environment, each boss slot holding the named prefab (others empty objects).
    BossLair Lair(PlayerDataManager.TrackTypes track, PlayerDataManager.DifficultyTypes difficulty, params (string field, string prefab)[] bosses)
    {
        PlayerDataManager._CurrentTrack = track;
        PlayerDataManager._CurrentDifficulty = difficulty;
        PlayerDataManager.bossNamesThisRun.Clear();
        SeedManager.seed = 7;
        SeedManager.seedindex = 0;
        PlayerDataManager.instance.Analytics.DungeonStart(); // as the floor the lair ends starts it
        GameObject go = SceneWiring.Create("BossLair", typeof(AstarPath), typeof(EnvironmentManager), typeof(EnemyDataManager), typeof(EnemySpawnManager), typeof(BossLair));
        go.GetComponent<EnemyDataManager>()._Groups.Add(new SpawnGroup { _EnemyList = { new EnemyObj(new Enemy(Enemy.EnemyType.Slime, Enemy.EnemyRarity.Normal, Enemy.EnemyModifier.None, Enemy.EnemyPassive.None, 0, 0)) } });
        lair = go.GetComponent<BossLair>();
        foreach (var f in typeof(BossLair).GetFields().Where(f => f.FieldType == typeof(BossRefs)))
        {
            var refs = (BossRefs)f.GetValue(lair);
            refs.gameObjects = new[] { new GameObject(f.Name + "Room") };
            refs.gameObjects[0].transform.SetParent(go.transform);
            refs.endTeleporterSpots = new[] { new GameObject("End0").transform, new GameObject("End1").transform };
            refs.endTeleporterSpots[1].position = new Vector3(5, 0, 0);
            refs.LUT = Resources.Load<Texture2D>("LUT/" + f.Name);
        }
        foreach (var (field, prefab) in bosses)
        {
            var boss = Object.Instantiate(Resources.Load<GameObject>("Bosses/" + prefab), go.transform); // asleep until the lair spawns it
            boss.transform.position = new Vector3(0, 0, 10);
            Object.Destroy((GameObject)typeof(BossLair).GetField(field).GetValue(lair));
            typeof(BossLair).GetField(field).SetValue(lair, boss);
        }
        go.SetActive(true);
        return lair;
    }

    // The boss is killed by a player's hits; the fight's ending gives loot, boss currency and the exit portal.
    void AssertRewarded()
    {
        Engine.Step(60);
        Assert.NotNull(lair.trinketSwap);
        int coins = 1 + (int)System.Math.Ceiling(((int)PlayerDataManager._CurrentDifficulty + 1) / 2f); // more on harder floors
        Assert.Equal(coins, Object.FindObjectsOfType<CurrencyDrop>().Count(c => c.name.StartsWith("Pickup_Currency_Boss")));
        Assert.NotNull(lair.tp1);
        Assert.Equal(lair.GetTeleporterLocation(lair.tp2 ? 1 : 0).position, lair.tp1.transform.position); // two portals where the run goes on
    }

    static void Event(Component animated, string name, object arg = null) => animated.SendMessage(name, arg);

    [Fact]
    public void WormSlamsAPlayerInReachAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, ("wormBoss", "WormBoss")).SpawnBoss(BossLair.BossType.Worm);
        WormBoss worm = lair.wormBoss.GetComponent<WormBoss>();
        Animator model = worm.GetComponentInChildren<Animator>();
        Assert.True(worm.isActiveAndEnabled);
        Assert.Equal("Monstrous Borer", PlayerDataManager.bossNamesThisRun.Single());

        Event(model, "AttackEndedEvent");
        Engine.Step(200);
        Assert.True(model.GetBool("Slam") || model.GetBool("Spit") || model.GetBool("DigDown"));

        int health = Manager.Health;
        Player.transform.position = worm.transform.TransformPoint(new Vector3(0, 0, 6));
        Event(model, "CanDamage", 1);
        Engine.Step(2);
        Assert.True(Manager.Health < health);

        worm.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(model.GetBool("IsDead"));
        Event(model, "Falling");
        Event(model, "SlamShake");
        AssertRewarded();
    }

    [Fact]
    public void CoastalWormBreathesOnAPlayerInReachAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, ("snakeBoss", "CoastalWormBoss")).SpawnBoss(BossLair.BossType.Worm);
        CoastalWormBoss worm = lair.snakeBoss.GetComponent<CoastalWormBoss>();
        Animator model = worm.GetComponentInChildren<Animator>();
        Assert.Equal("Frothing Lasher", PlayerDataManager.bossNamesThisRun.Single());

        Event(model, "AttackEndedEvent");
        Engine.Step(200);
        Assert.True(model.GetBool("Slam") || model.GetBool("Spit") || model.GetBool("BreathAttack"));

        int health = Manager.Health;
        Player.transform.position = worm.transform.TransformPoint(new Vector3(0, 0, 8));
        Event(model, "Breath");
        Engine.Step(30);
        Assert.True(Manager.Health < health);

        worm.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(model.GetBool("IsDead"));
        Event(model, "Falling");
        Event(model, "SlamShake");
        AssertRewarded();
    }

    [Fact]
    public void BuilderSlamsItsBlocksOntoAPlayerAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Hard, ("builderBoss", "BuilderBoss")).SpawnBoss(BossLair.BossType.Builder);
        BuilderBossController builder = lair.builderBoss.GetComponent<BuilderBossController>();
        Assert.Equal("Manifold Combustor", PlayerDataManager.bossNamesThisRun.Single());
        Engine.Step(2);

        Event(builder.IntroObj.transform, "NotifyBoss", "Intro");
        Assert.True(builder.IdleObj.activeSelf);
        Event(builder.IdleObj.transform, "NotifyBoss", "Idle");
        GameObject warned = builder.SlamObj.activeSelf ? builder.SlamObj : builder.TowerObj;
        Assert.True(warned.activeSelf);
        int health = Manager.Health;
        Player.transform.position = builder.transform.position + new Vector3(0, 0, 3);
        Event(warned.transform, "NotifyBoss", warned == builder.SlamObj ? "Slam" : "Tower");
        Assert.False(builder.GetInvicibility());
        for (int i = 0; i < 600 && Manager.Health == health; i++) Engine.Step(1);
        Manager.Invincible(); // the first hit is enough; the rest of the slams land without killing
        Engine.Step(900);
        Assert.True(Manager.Health < health);
        Assert.True(builder.IdleObj.activeSelf);
        Assert.True(builder.GetInvicibility());

        builder.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        AssertRewarded();
        Assert.True(builder == null);
    }

    [Fact]
    public void DieBossAttacksAfterLandingAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Insane, ("dieBoss", "DieBoss")).SpawnBoss(BossLair.BossType.Die);
        NewDieBossController die = NewDieBossController.instance;
        Animator animator = die.GetComponent<Animator>();
        Assert.Equal("Gambler's Remorse", PlayerDataManager.bossNamesThisRun.Single());
        Engine.Step(250);
        Assert.True(animator.GetBool("3")); // the seeded pick: the floor spikes, once the die has landed
        Event(animator, "Landed");
        Engine.Step(120);
        Animator spiking = die.bossFloor.tiles.Select(t => t.GetComponent<Animator>()).First(a => a.GetBool("Spike"));
        int health = Manager.Health;
        Player.transform.position = spiking.transform.position;
        Event(spiking, "HurtOn");
        Engine.Step(2);
        Assert.True(Manager.Health < health);
        Event(spiking, "HurtOff");
        Engine.Step(300);
        Assert.False(animator.GetBool("3"));

        die.GetComponentInChildren<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(animator.GetBool("Death"));
        Event(animator, "Dead");
        AssertRewarded();
    }

    [Fact]
    public void MachineDropsItsSpiderOnAPlayerAfterItsPatternsAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Satanic, ("machineBoss", "MachineBoss")).SpawnBoss(BossLair.BossType.Machine);
        TheMachineBoss machine = lair.machineBoss.GetComponent<TheMachineBoss>();
        Assert.Equal("Octave Repeater", PlayerDataManager.bossNamesThisRun.Single());
        Player.transform.position = machine.transform.position + new Vector3(0, 0, -30);
        for (int i = 0; i < 1500 && !machine.spiderDropAnimator.GetBool("Slam"); i++) Engine.Step(1);
        Assert.True(machine.spiderDropAnimator.GetBool("Slam")); // gun and floor patterns both ended
        Assert.Equal(Player.transform.position.z, machine.spiderDropAnimator.transform.position.z);

        int health = Manager.Health;
        Event(machine, "SpiderDropped");
        Engine.Step(2);
        Assert.True(Manager.Health < health);
        Event(machine, "SpiderHurtOff");

        machine.GetComponentInChildren<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(machine.spiderDropAnimator.GetBool("Death"));
        AssertRewarded();
    }

    [Fact]
    public void FoundrySweepsItsLaserOverAPlayerAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Medium, ("foundryBoss", "FoundryBoss")).SpawnBoss(BossLair.BossType.Machine);
        TheMachineBoss foundry = lair.foundryBoss.GetComponent<TheMachineBoss>();
        FoundryGun gun = foundry.GetComponentInChildren<FoundryGun>();
        Assert.Equal("Decrepit Refinery", PlayerDataManager.bossNamesThisRun.Single());

        int health = Manager.Health;
        Player.transform.position = foundry.transform.position + new Vector3(0, 0, 10);
        Engine.Step(230);
        Assert.True(gun.Laser.activeSelf);
        Assert.True(Manager.Health < health);
        Player.transform.position = foundry.transform.position + new Vector3(0, 0, -30);
        for (int i = 0; i < 1500 && !foundry.spiderDropAnimator.GetBool("Slam"); i++) Engine.Step(1);
        Assert.False(gun.Laser.activeSelf);
        Assert.True(foundry.spiderDropAnimator.GetBool("Slam"));

        gun.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(gun.headAnimator.GetBool("Death"));
        AssertRewarded();
    }

    // The spawner's fight: shielded while its spawned enemies live, open to hits once they are all dead
    void SpawnerCycle(SpawnerBoss spawner)
    {
        var tundra = spawner as TundraSpawnerBoss;
        Engine.Step(150);
        Assert.Contains(Object.FindObjectsOfType<EnemyData>(), e => !e.isBoss && e.isAlive);
        Assert.True(spawner.protectShield.activeSelf);
        Assert.False(spawner.bossCollider.enabled);
        for (int round = 0; round < 60 && spawner.protectShield.activeSelf == (!tundra || tundra.additionalProtectShield.activeSelf); round++)
        {   // the players kill what it spawns (slimes split into smaller ones as they die)
            foreach (EnemyData e in Object.FindObjectsOfType<EnemyData>().Where(e => !e.isBoss && e.isAlive)) e.DoDamage(10000, 0, "Sword");
            Engine.Step(50);
        }
        if (tundra) // one of its two shields opens, with the core behind it
            Assert.True(spawner.protectShield.activeSelf != tundra.additionalProtectShield.activeSelf && spawner.bossCollider.enabled != tundra.bossCollider2.enabled);
        else
            Assert.True(!spawner.protectShield.activeSelf && spawner.bossCollider.enabled);

        spawner.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(spawner.deathObj.activeSelf);
        AssertRewarded();
    }

    [Fact]
    public void SpawnerSpawnsEnemiesBehindItsShieldAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Medium, ("spawnerBoss", "SpawnerBoss")).SpawnBoss(BossLair.BossType.Spawner);
        Assert.Equal("Ancient Assembler", PlayerDataManager.bossNamesThisRun.Single());
        SpawnerCycle(lair.spawnerBoss.GetComponent<SpawnerBoss>());
    }

    [Fact]
    public void TundraSpawnerSpawnsEnemiesBehindItsShieldsAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Insane, ("tundraSpawnerBoss", "TundraSpawnerBoss")).SpawnBoss(BossLair.BossType.Spawner);
        Assert.Equal("Wasteland Dynamo", PlayerDataManager.bossNamesThisRun.Single());
        SpawnerCycle(lair.tundraSpawnerBoss.GetComponent<TundraSpawnerBoss>());
    }

    [Fact]
    public void GolemSlamsAPlayerCloseByAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Medium, ("forestGolemBoss", "GolemBoss")).SpawnBoss(BossLair.BossType.Golem);
        GolemBoss golem = lair.forestGolemBoss.GetComponent<GolemBoss>();
        Assert.Equal("Overgrown Sentinel", PlayerDataManager.bossNamesThisRun.Single());
        Player.transform.position = golem.transform.position + new Vector3(0, 0, 4);

        Event(golem.animator, "StartFight");
        Engine.Step(250);
        Assert.True(golem.animator.GetBool("CloseSlam"));
        Assert.Equal(2, golem.zoneObjs.Count(z => z.animator.GetBool("ZoneActive")));
        int health = Manager.Health;
        Event(golem.animator, "SlamDamageOn");
        Engine.Step(2);
        Assert.True(Manager.Health < health);
        Event(golem.animator, "SlamDamageOff");
        Event(golem.animator, "AttackOver");

        golem.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(golem.animator.GetBool("Die"));
        Event(golem.animator, "DeadEvent");
        AssertRewarded();
    }

    [Fact]
    public void TurtleChargesAPlayerInFrontAndItsDeathRewards()
    {
        Lair(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, ("turtleBoss", "TurtleBoss")).SpawnBoss(BossLair.BossType.Dragon);
        TurtleBossController turtle = lair.turtleBoss.GetComponent<TurtleBossController>();
        Assert.Equal("Dragon Snapper", PlayerDataManager.bossNamesThisRun.Single());
        Player.transform.position = turtle.transform.position + new Vector3(0, 0, 12);

        Event(turtle.animator, "IntroOver");
        Engine.Step(2);
        Assert.True(turtle.animator.GetBool("Roar"));
        int health = Manager.Health;
        Event(turtle.animator, "Charge");
        Engine.Step(60);
        Assert.True(Manager.Health < health);
        Assert.True(turtle.transform.position.z > 15);

        turtle.GetComponent<EnemyData>().DoDamage(10000, 0, "Sword");
        Assert.True(turtle.animator.GetBool("Die"));
        AssertRewarded();
        Event(turtle.animator, "RagDollDeath");
        Assert.True(turtle.ragDoll.activeSelf);
    }

    [Fact]
    public void AdjudicatorWakesAtItsHeartFiresItsLaserEveryFewAttacksAndItsDeathEndsTheRun()
    {
        Lair(PlayerDataManager.TrackTypes.Final, PlayerDataManager.DifficultyTypes.Easy, ("finalBoss", "Adjudicator"));
        var scene = SceneWiring.Create("FinalBossSceneManager", typeof(FinalBossSceneManager)).GetComponent<FinalBossSceneManager>();
        AjudDemo boss = lair.finalBoss.GetComponent<AjudDemo>();
        scene.boss = boss;
        scene.OverAltarAnimators = Enumerable.Range(0, 4).Select(i => new GameObject("Altar" + i, typeof(Animator)).GetComponent<Animator>()).ToArray();
        scene.gameObject.SetActive(true);
        lair.SpawnBoss(BossLair.BossType.Final);
        Assert.Equal("The Adjudicator", PlayerDataManager.bossNamesThisRun.Single());

        boss.GetComponentInChildren<AjudicatorHeart>().Hit();
        Engine.Step(60);
        Assert.True(boss.animator.GetBool("Activate"));
        Assert.True(PlayerManager.BossActivated);
        for (int i = 0; i < 4; i++) { Event(boss.animator, "AttackEnded"); Engine.Step(30); }
        Assert.True(boss.animator.GetBool("Laser_SetUp")); // the fourth attack is the laser
        Assert.True(boss.hazardManager.activeHazard);

        int health = Manager.Health;
        Player.transform.position = new Vector3(3, 0, -4);
        Event(boss.animator, "chargeLaser");
        Engine.Step(140);
        Event(boss.animator, "fireLaser", 1);
        Engine.Step(10);
        Assert.True(Manager.Health < health);
        Manager.Invincible(); // one burn is enough; the laser follows the player to its end
        Engine.Step(300);
        Assert.True(boss.animator.GetBool("Laser_Break"));
        Assert.True(scene.OverAltarAnimators.All(a => a.GetBool("PowerDown")));
        Assert.True(scene.recovering);

        boss.GetComponent<EnemyData>().DoDamage(100000, 0, "Sword");
        Assert.True(boss.animator.GetBool("IsDead"));
        Engine.Step(240);
        Assert.True(PlayerManager.BossActivated);
        Engine.Step(20); // the run ends in victory, back to the hub
        Assert.False(PlayerManager.BossActivated);
        Assert.Empty(PlayerDataManager.bossNamesThisRun);
    }

    [Fact]
    public void ReaperWakesFromItsWeaponSlashesAPlayerAndItsDeathClearsTheRoom()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Medium);
        GameObject floor = SceneWiring.Create("LocalDungeonData", typeof(LocalDungeonData));
        floor.GetComponent<LocalDungeonData>().isTutorial = true; // a floor already built: the room the players are in
        floor.SetActive(true);
        // what the floor's build (its Start) leaves: the A* graph it rescans per room, the room the players are in
        typeof(LocalDungeonData).GetField("astarPath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(LocalDungeonData.instance, AstarPath.active);
        typeof(LocalDungeonData).GetField("gridGraph", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(LocalDungeonData.instance, AstarPath.active.graphs[0]);
        LocalDungeonData.instance.CurrentRoom = new Room { _Type = RoomTypes.Enemy, Center = new Vector3(0, 0, 20), Size = new Vector3(20, 5, 20) };
        GameObject shrine = Object.Instantiate(Resources.Load<GameObject>("Bosses/ReaperShrine"), new Vector3(0, 0, 20), Quaternion.identity);
        Reaper reaper = shrine.GetComponentInChildren<Reaper>();
        WeaponSwapObj weapon = shrine.GetComponentInChildren<WeaponSwapObj>();
        Animator animator = reaper.GetComponent<Animator>();

        Player.transform.position = weapon.transform.position;
        Engine.Step(2);
        Press("Interact");
        Assert.True(animator.GetBool("Reap"));
        Assert.False(weapon.GetComponent<Collider>().enabled);
        Event(animator, "IntroOver");
        for (int i = 0; i < 300 && !animator.GetBool("Attack"); i++) Engine.Step(1);
        Assert.True(animator.GetBool("Attack")); // it came within reach
        int health = Manager.Health;
        Event(animator, "Slash");
        Engine.Step(2);
        Assert.True(Manager.Health < health);
        Event(animator, "SlashOff");

        reaper.enemyData.DoDamage(100000, 0, "Sword");
        Assert.True(animator.GetBool("isDead"));
        Event(animator, "Explode");
        Engine.Step(1);
        Assert.True(reaper == null);
        Assert.True(weapon.GetComponent<Collider>().enabled);
        Assert.False(weapon.isReaper);
        Assert.True(LocalDungeonData.instance.CurrentRoom.isCleared);
    }

    [Fact]
    public void LairSpawnsTheVariantOfItsTrackAndDifficultyInItsRoom()
    {
        foreach (var (track, difficulty, type, field, name) in new[] {
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, BossLair.BossType.Worm, "wormBoss", "Monstrous Borer"),
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Satanic, BossLair.BossType.Worm, "mechaWormBoss", "Radiating Demolisher"),
            (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Satanic, BossLair.BossType.Worm, "iceWormBoss", "Wintry Dredge"),
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Insane, BossLair.BossType.Spawner, "ruinsSpawnerBoss", "Decayed Generator"),
            (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Hard, BossLair.BossType.Die, "keepDiceBoss", "Revolving Overseer") })
        {
            Lair(track, difficulty);
            Assert.DoesNotContain(typeof(BossLair).GetFields().Where(f => f.FieldType == typeof(GameObject)), f => ((GameObject)f.GetValue(lair))?.activeSelf == true);
            var refs = (BossRefs)typeof(BossLair).GetField(field + "Refs").GetValue(lair);
            refs.ambientLight = Color.red;
            refs.fogSettings.fogEndDistance = 77f;
            lair.transform.position = new Vector3(40, 0, -40);
            lair.SpawnBoss(type);

            Assert.Equal(name, PlayerDataManager.bossNamesThisRun.Single());
            Assert.Equal(new[] { field }, typeof(BossLair).GetFields().Where(f => f.FieldType == typeof(GameObject) && ((GameObject)f.GetValue(lair))?.activeSelf == true).Select(f => f.Name));
            Assert.True(refs.gameObjects[0].activeSelf);
            Assert.Equal(Color.red, RenderSettings.ambientLight);
            Assert.Equal(77f, RenderSettings.fogEndDistance);
            Assert.Equal(name, PlayerDataManager.instance.Data.BossesThisRun[0]);
            Assert.Same(refs.endTeleporterSpots[1], lair.GetTeleporterLocation(1));
            Assert.Equal(new Vector3(40, 1, -40), ((Pathfinding.GridGraph)AstarPath.active.graphs[0]).center);
            Object.DestroyImmediate(lair.gameObject);
        }
    }

    [Fact]
    public void FloorChoosesOneOfTheTwoBossesOfItsTrackAndDifficulty()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy);
        foreach (var (track, difficulty, a, b) in new[] {
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, BossLair.BossType.Worm, BossLair.BossType.Dragon),
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Hard, BossLair.BossType.Builder, BossLair.BossType.Tentacle),
            (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, BossLair.BossType.Dragon, BossLair.BossType.Worm),
            (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Satanic, BossLair.BossType.Worm, BossLair.BossType.Golem) })
        {
            PlayerDataManager._CurrentTrack = track;
            PlayerDataManager._CurrentDifficulty = difficulty;
            var chosen = Enumerable.Range(0, 20).Select(seed => { SeedManager.seed = seed; BossSpawnManager.instance.ChooseBoss(); return lair.curBoss; }).Distinct().OrderBy(t => t);
            Assert.Equal(new[] { a, b }.OrderBy(t => t), chosen);
        }
        PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Final;
        BossSpawnManager.instance.ChooseBoss();
        Assert.Equal(BossLair.BossType.Final, lair.curBoss);
    }

    [Fact]
    public void BossEnragesOnceAtHalfHealth()
    {
        Lair(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, ("wormBoss", "WormBoss")).SpawnBoss(BossLair.BossType.Worm);
        WormBoss worm = lair.wormBoss.GetComponent<WormBoss>();
        EnemyData data = worm.GetComponent<EnemyData>();
        float idle = worm.idleTime;

        data.DoDamage(data.HealthMax / 2 - 1, 0, "Sword");
        Assert.Equal(idle, worm.idleTime);
        data.DoDamage(1, 0, "Sword");
        Assert.Equal(idle / 1.5f, worm.idleTime, 4);
        Assert.Equal(4, worm.digAttacks);
        data.DoDamage(10, 0, "Sword");
        Assert.Equal(idle / 1.5f, worm.idleTime, 4);
        Assert.True(data.isAlive);
    }

    [Fact]
    public void GrasslandsAndTundraTurtlesSlamAPlayerCloseBy()
    {
        foreach (var (track, difficulty, field, prefab) in new[] {
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, "forestDragonBoss", "GrasslandsTurtleBoss"),
            (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Insane, "iceDragonBoss", "TundraTurtleBoss") })
        {
            Lair(track, difficulty, (field, prefab)).SpawnBoss(BossLair.BossType.Dragon);
            var turtle = ((GameObject)typeof(BossLair).GetField(field).GetValue(lair)).GetComponent<TurtleBossController>();
            Player.transform.position = turtle.transform.position + new Vector3(2, 0, 0);
            Event(turtle.animator, "IntroOver");
            Engine.Step(2);
            Assert.True(turtle.animator.GetBool("Slam"));
            int health = Manager.Health, spikes = Object.FindObjectsOfType<Projectile>().Count(p => p.name.StartsWith("IceSpire"));
            Event(turtle.animator, "AOESlam");
            Assert.Equal(turtle is TundraTurtleBossController ? spikes + 2 : spikes, Object.FindObjectsOfType<Projectile>().Count(p => p.name.StartsWith("IceSpire")));
            Engine.Step(2);
            Assert.Equal(health - 1, Manager.Health);
            Player.transform.position += new Vector3(20, 0, 0); // out of the fire
            Engine.Step(150); // the slam is over: it follows again, harmless
            Assert.False(turtle.aoeSlamHitDetector.canHurtPlayer);
            Object.DestroyImmediate(lair.gameObject);
        }
    }
}
