using System.Collections.Generic;
using System.Linq;
using DralaVia.Pooling;
using DungeonData;
using Enemies;
using PlayerData;
using UnityEngine;
using Xunit;
using static Enemies.Enemy;

/// <summary>The hub plus the objects a dungeon floor holds for a fight: A* (scanned), the enemy managers, the boss lair, the floor
/// (LocalDungeonData, whose room the spawn clears) and a room in front of the player; a run started, at a fixed seed.</summary>
public abstract class RoomTest : HubTest
{
    protected readonly EnemySpawnManager spawner;
    protected readonly EnemyDataManager enemies;
    protected readonly Room room;

    protected RoomTest()
    {
        PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
        PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Forest;
        PlayerManager.BossActivated = false;
        PlayerManager.GameOver = false;

        Player.transform.position = Vector3.zero;
        Player.transform.rotation = Quaternion.identity;
        room = new Room { _Type = RoomTypes.Enemy, Center = new Vector3(0, 0, 8), Size = new Vector3(20, 5, 20), _RoomNum = 3 };

        GameObject astar = SceneWiring.Create("A*", typeof(AstarPath));
        var grid = (Pathfinding.GridGraph)astar.GetComponent<AstarPath>().graphs[0];
        grid.center = room.Center;
        grid.width = grid.depth = 24;
        astar.SetActive(true);
        AstarPath.active.Scan();
        GameObject managers = SceneWiring.Create("DungeonManagers", typeof(EnemyDataManager), typeof(EnemySpawnManager));
        EnemyGroups.Fill(managers.GetComponent<EnemyDataManager>());
        managers.SetActive(true);
        SceneWiring.Create("BossLair", typeof(BossLair)).SetActive(true);
        GameObject floor = SceneWiring.Create("LocalDungeonData", typeof(LocalDungeonData));
        floor.GetComponent<LocalDungeonData>().isTutorial = true;
        floor.SetActive(true);
        LocalDungeonData.instance.CurrentRoom = room;

        spawner = EnemySpawnManager.instance;
        enemies = EnemyDataManager.instance;
        SeedManager.seed = 1234;
        SeedManager.seedindex = 0;
        PlayerDataManager.instance.Analytics.DungeonStart();
        Engine.Step(1);
    }

    /// <summary>One enemy of the master list spawned into the room at pos, as a room's spawn does.</summary>
    protected EnemyData Spawn(EnemyType type, Vector3 pos, EnemyPassive passive = EnemyPassive.None) =>
        Spawn(enemies.FindEnemy(type, EnemyRarity.Normal, passive), pos);

    protected EnemyData Spawn(EnemyObj enemy, Vector3 pos)
    {
        room._Enemies = new List<EnemyObj> { enemy };
        room.Size = Vector3.zero;
        room.Center = pos;
        spawner.SpawnEnemies(room, -1);
        return EnemySpawnManager.AvailableEnemies.Last().GetComponent<EnemyData>();
    }

    /// <summary>The end of the spawn animation: its event starts the enemy moving.</summary>
    protected static void SpawnAnimationEnds(EnemyData enemy) => enemy.GetComponent<EnemyMover>().StartMovement();

    protected PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);

    protected void StepUntil(System.Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Engine.Step(1);
    }
}

public class EnemiesTests : RoomTest
{
    [Fact]
    public void RoomGroupsComeFromTheDifficultyAndTheSeed()
    {
        room._RoomNum = 1;
        List<EnemyObj> first = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Easy, room);
        SeedManager.seedindex = 0;
        List<EnemyObj> again = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Easy, room);

        Assert.Single(first);
        Assert.Contains(first[0].Data.Type, new[] { EnemyType.Slime, EnemyType.JellyFish, EnemyType.Nugz });
        Assert.Equal(first[0].Data.Type, again[0].Data.Type);

        // later easy rooms take whole groups, never the ones with chargers
        room._RoomNum = 3;
        for (int i = 0; i < 4; i++)
        {
            List<EnemyObj> group = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Easy, room);
            Assert.True(group.Count >= 2);
            Assert.DoesNotContain(group, e => e.Data.Type == EnemyType.Charger);
            Assert.All(group, e => Assert.Equal(EnemyRarity.Normal, e.Data.Rarity));
        }
    }

    [Fact]
    public void ARoomsEnemiesSpawnFromTheirPoolsWithHealthForTheDifficulty()
    {
        PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Hard;
        room._Enemies = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Hard, room);
        enemies.SetEnemyPools();

        spawner.SpawnEnemies(room, 1);

        List<GameObject> live = EnemySpawnManager.AvailableEnemies;
        Assert.Equal(room._Enemies.Count, live.Count);
        for (int i = 0; i < live.Count; i++)
        {
            EnemyData enemy = live[i].GetComponent<EnemyData>();
            Enemy data = room._Enemies[i].Data;
            float baseHealth = enemies._Enemies.First(e => e.Data.Type == data.Type && e.Data.Rarity == data.Rarity && e.Data.Passive == data.Passive).Data.Health;
            Assert.True(enemy.gameObject.activeInHierarchy);
            Assert.False(enemy.GetComponent<PoolID>().inPool);
            Assert.Same(data, enemy._Data);
            if (data.Passive != EnemyPassive.Custom)
                Assert.Equal(baseHealth + (int)(baseHealth * 0.15f * 2), enemy.Health);   // +15 % per difficulty step
            Assert.InRange(enemy.transform.position.z, room.Center.z, room.Center.z + room.Size.z / 2);   // the half away from the door
        }
    }

    [Fact]
    public void AChargerPathsAroundAWallToThePlayerAndHurtsHim()
    {
        var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = 9 };
        wall.transform.position = new Vector3(0, 1, 5);
        wall.GetComponent<BoxCollider>().size = new Vector3(8, 2, 1);
        AstarPath.active.Scan();
        EnemyData charger = Spawn(EnemyType.Charger, new Vector3(0, 0, 10));
        int health = Manager.Health;

        SpawnAnimationEnds(charger);
        float closest = float.MaxValue, widest = 0;
        for (int i = 0; i < 600 && Manager.Health == health; i++)
        {
            Engine.Step(1);
            closest = Mathf.Min(closest, Vector3.Distance(charger.transform.position, Player.transform.position));
            widest = Mathf.Max(widest, Mathf.Abs(charger.transform.position.x));
        }

        Assert.True(widest > 4f);                   // round the wall's end (it is 8 wide)
        Assert.True(closest < 3f);
        Assert.True(Manager.Health < health);
    }

    [Fact]
    public void SwordHitsLowerHealthAndTheLastOneKills()
    {
        float swing = Player.swordHitDetector.baseDamage;
        EnemyObj tough = enemies.FindEnemy(EnemyType.Charger, EnemyRarity.Elite);
        tough.Data.Health = 2.5f * swing;
        EnemyData charger = Spawn(tough, new Vector3(0, 0, 1.5f));
        Engine.Step(5);

        Press("Melee");
        Engine.Step(30);
        Assert.InRange(charger.Health, 0.1f, 1.5f * swing);     // one hit (or a crit) of the swing
        Assert.True(charger.isAlive);

        for (int i = 0; i < 4 && charger.isAlive; i++)
        {
            charger.transform.position = new Vector3(0, 0, 1.5f);
            Press("Melee");
            Engine.Step(30);
        }
        Assert.False(charger.isAlive);
        Assert.Empty(EnemySpawnManager.AvailableEnemies);
    }

    [Fact]
    public void StatusEffectsBurnSlowStunAndWeakenForTheirTime()
    {
        EnemyData enemy = Spawn(EnemyType.Charger, new Vector3(0, 0, 6));
        EnemyMover mover = enemy.GetComponent<EnemyMover>();
        Engine.Step(2);
        float speed = mover.originalSpeed;

        enemy.Burn(1, 3, 0);
        mover.Slow(2, 0.5f, 0);
        mover.Stun(1, false, 0);
        Engine.Step(1);
        Assert.True(enemy.isBurning && enemy.isSlowed && enemy.isStunned);
        Assert.Equal(4, enemy.Health);              // the first burn tick

        Engine.Step(60);                            // stun over, still slowed
        Assert.False(enemy.isStunned);
        Assert.Equal(speed * 0.5f, mover.Speed, 4);
        Assert.Equal(3, enemy.Health);

        Engine.Step(50);                            // slow over
        Assert.False(enemy.isSlowed);
        Assert.Equal(speed, mover.Speed, 4);

        Engine.Step(100);                           // the burn ended after its ticks
        Assert.False(enemy.isBurning);
        Assert.Equal(2, enemy.Health);

        enemy.Weakness(5, 0);
        enemy.DoDamage(0.5f, 0, "Bullet", Vector3.zero);  // weakened: double damage, once
        Assert.Equal(1, enemy.Health);
        Assert.False(enemy.isWeak);
    }

    [Fact]
    public void DeadEnemiesLeaveTheLiveListReturnToTheirPoolAndMayDropCurrency()
    {
        EnemyData first = Spawn(EnemyType.Charger, new Vector3(0, 0, 3));
        EnemyData second = Spawn(EnemyType.Charger, new Vector3(3, 0, 3));
        Engine.Step(2);

        UnityEngine.Random.InitState(DropSeed);
        first.DoDamage(100, 0, "Sword", Vector3.zero);
        UnityEngine.Random.InitState(NoDropSeed);
        second.DoDamage(100, 0, "Sword", Vector3.zero);
        Engine.Step(1);

        Assert.Empty(EnemySpawnManager.AvailableEnemies);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(first.GetComponent<PoolID>().inPool);
        CurrencyDrop[] drops = Object.FindObjectsOfType<CurrencyDrop>();
        Assert.Single(drops);
        Assert.Equal(new Vector3(0, 0, 3), drops[0].transform.position);

        int currency = Manager.Currency;
        Player.transform.position = new Vector3(0, 0, 3);
        Engine.Step(3);
        Assert.Equal(currency + 1, Manager.Currency);
        Assert.Empty(Object.FindObjectsOfType<CurrencyDrop>());

        // the pool hands the same enemy out again, alive and at full health
        Assert.Same(first.gameObject, Spawn(EnemyType.Charger, new Vector3(0, 0, 8)).gameObject);
        Assert.True(first.isAlive);
        Assert.Equal(5, first.Health);
    }

    const int DropSeed = 1, NoDropSeed = 2;

    [Fact]
    public void TheLastKillClearsTheRoom()
    {
        room._Enemies = new List<EnemyObj> { enemies.FindEnemy(EnemyType.Charger, EnemyRarity.Normal), enemies.FindEnemy(EnemyType.Charger, EnemyRarity.Normal) };
        spawner.SpawnEnemies(room, 0);
        EnemyData[] live = EnemySpawnManager.AvailableEnemies.Select(e => e.GetComponent<EnemyData>()).ToArray();

        live[0].DoDamage(100, 0, "Sword", Vector3.zero);
        Assert.False(room.isCleared);
        live[1].DoDamage(100, 0, "Sword", Vector3.zero);
        Assert.True(room.isCleared);
    }

    [Fact]
    public void SlimesSplitInTwoHalvesThatCountUntilTheyDie()
    {
        EnemyData slime = Spawn(EnemyType.Slime, new Vector3(0, 0, 6));
        Engine.Step(20);                            // past the slime's no-split time

        slime.DoDamage(10, 0, "Bullet", Vector3.zero);
        Engine.Step(1);

        EnemyData[] halves = Object.FindObjectsOfType<EnemyData>().Where(e => e.isSplitter).ToArray();
        Assert.Equal(2, halves.Length);
        Assert.False(slime.gameObject.activeSelf);
        Assert.All(halves, h => Assert.Equal(0.5f, h.transform.localScale.x, 3));
        Assert.All(halves, h => Assert.Equal(4 / 3f, h.Health, 3));
        Assert.False(room.isCleared);

        Engine.Step(20);
        halves[0].DoDamage(10, 0, "Bullet", Vector3.zero);
        Assert.False(room.isCleared);
        halves[1].DoDamage(10, 0, "Bullet", Vector3.zero);
        Engine.Step(1);
        Assert.True(room.isCleared);
        Assert.DoesNotContain(Object.FindObjectsOfType<EnemyData>(), e => e.isSplitter);
    }

    [Fact]
    public void NugzPopUpFacingThePlayerAndTheirShotHurtsHim()
    {
        Player.transform.rotation = Quaternion.Euler(0, 180, 0);      // the shot comes from behind, past the sword's trigger
        EnemyData nug = Spawn(EnemyType.Nugz, new Vector3(0, 0, 8));
        DiglettEnemyController turret = nug.GetComponent<DiglettEnemyController>();
        Animator model = turret.model.GetComponent<Animator>();
        Engine.Step(2);
        Assert.True(nug.transform.position.y < -1f);    // under ground

        StepUntil(() => model.GetBool("Shoot"), 300);
        Assert.Equal(0f, nug.transform.position.y, 1);
        int health = Manager.Health;

        turret.model.SendMessage("Shoot");          // the shoot clip's event
        Projectile shot = Object.FindObjectsOfType<Projectile>().Single();
        StepUntil(() => Manager.Health < health, 120);

        Assert.Equal(health - 1, Manager.Health);
        Assert.False(shot.gameObject.activeSelf);
    }

    [Fact]
    public void ExplosivesLeftByDyingEnemiesHurtThePlayerNearby()
    {
        EnemyData charger = Spawn(EnemyType.Charger, new Vector3(0, 0, 1.5f), EnemyPassive.Explosive);
        int health = Manager.Health;
        charger.DoDamage(100, 0, "Sword", Vector3.zero);
        ExplosiveObj bomb = Object.FindObjectsOfType<ExplosiveObj>().Single();

        Engine.Step(50);
        Assert.Equal(health, Manager.Health);       // still glowing
        StepUntil(() => Manager.Health < health, 60);

        Assert.Equal(health - 1, Manager.Health);
        Assert.False(bomb.gameObject.activeSelf);
    }

    [Fact]
    public void AnEnemyMadeExplodingBlowsUpItsNeighboursButNotThePlayer()
    {
        EnemyData exploding = Spawn(EnemyType.Charger, new Vector3(0, 0, 1.5f));
        EnemyData neighbour = Spawn(EnemyType.Charger, new Vector3(1.5f, 0, 1.5f));
        EnemyData far = Spawn(EnemyType.Charger, new Vector3(0, 0, 9));
        int health = Manager.Health;

        exploding.Exploding(5, 0);
        exploding.DoDamage(100, 0, "Sword", Vector3.zero);
        Engine.Step(5);

        Assert.False(neighbour.isAlive);
        Assert.True(far.isAlive);
        Assert.Equal(health, Manager.Health);
    }

    [Fact]
    public void ABomberRunsAtThePlayerAndBlowsUp()
    {
        EnemyData bomber = Spawn(enemies.FindCustomEnemy(EnemyType.Bomber), new Vector3(0, 0, 6));
        int health = Manager.Health;
        Engine.Step(60);                            // its spawn overhead starts it moving

        StepUntil(() => !bomber.isAlive, 300);
        Engine.Step(2);

        Assert.False(bomber.isAlive);
        Assert.Equal(health - 1, Manager.Health);
        Assert.True(room.isCleared);
    }

    [Fact]
    public void AnEnemyKillingTheLastPlayerEndsTheRun()
    {
        EnemyObj brute = enemies.FindEnemy(EnemyType.Charger, EnemyRarity.Normal);
        brute.Data.Damage = 100;
        room._Enemies = new List<EnemyObj> { brute };
        room.Center = new Vector3(0, 0, 4);
        room.Size = Vector3.zero;
        spawner.SpawnEnemies(room, -1);
        SpawnAnimationEnds(EnemySpawnManager.AvailableEnemies[0].GetComponent<EnemyData>());
        PlayerController player = Player;

        StepUntil(() => !player.isAlive, 400);

        Assert.False(player.isAlive);
        Assert.True(player == null && Player.isAlive);     // the run over, with no results stage here: straight back to a new hub
    }

    [Fact]
    public void RarityRollsFollowTheTrackAndDifficulty()
    {
        GameData data = PlayerDataManager.instance.Data;
        data.CoastalTrackUnlocked = true;
        data.MountainTrackUnlocked = false;
        var coastalHard = Enumerable.Range(0, 200).Select(_ => enemies.GetTrackRarity(PlayerDataManager.DifficultyTypes.Hard, 1)).ToList();
        data.MountainTrackUnlocked = true;
        var mountainDemonic = Enumerable.Range(0, 200).Select(_ => enemies.GetTrackRarity(PlayerDataManager.DifficultyTypes.Demonic, 2)).ToList();
        var forestEasy = Enumerable.Range(0, 50).Select(_ => enemies.GetTrackRarity(PlayerDataManager.DifficultyTypes.Easy, 0)).ToList();
        data.CoastalTrackUnlocked = data.MountainTrackUnlocked = false;

        Assert.DoesNotContain(EnemyRarity.Elite, coastalHard);
        Assert.InRange(coastalHard.Count(r => r == EnemyRarity.Enhanced), 150, 190);     // 85 %
        Assert.InRange(mountainDemonic.Count(r => r == EnemyRarity.Elite), 140, 180);    // 80 %
        Assert.Contains(EnemyRarity.Enhanced, mountainDemonic);
        Assert.All(forestEasy, r => Assert.Equal(EnemyRarity.Normal, r));
    }

    [Fact]
    public void LateHardRoomsRollPassivesAndSlimesOnlyOvercharge()
    {
        LocalDungeonData.TotalRooms = 13;
        room._RoomNum = 9;
        var rolled = new List<EnemyObj>();
        for (int i = 0; i < 30; i++) rolled.AddRange(enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Satanic, room));

        var passives = rolled.Where(e => e.Data.Passive != EnemyPassive.Custom).Select(e => e.Data.Passive).ToList();
        Assert.Contains(EnemyPassive.Explosive, passives);
        Assert.Contains(EnemyPassive.Overcharge, passives);
        Assert.Contains(EnemyPassive.None, passives);
        Assert.All(rolled.Where(e => e.Data.Type == EnemyType.Slime), e => Assert.Contains(e.Data.Passive, new[] { EnemyPassive.None, EnemyPassive.Overcharge }));

        // an early medium room rolls none
        room._RoomNum = 2;
        for (int i = 0; i < 10; i++)
            Assert.All(enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Medium, room).Where(e => e.Data.Passive != EnemyPassive.Custom),
                e => Assert.Equal(EnemyPassive.None, e.Data.Passive));
    }

    [Fact]
    public void ABossEnragesOnceAtHalfHealth()
    {
        EnemyData boss = Spawn(EnemyType.Charger, new Vector3(0, 0, 8));
        boss.isBoss = true;
        boss.SetHealth(10);

        boss.DoDamage(4, 0, "Sword", Vector3.zero);
        Assert.Null(AudioHQ.instance.GetState("state_boss"));
        boss.DoDamage(1, 0, "Sword", Vector3.zero);
        Assert.Equal("enrage", AudioHQ.instance.GetState("state_boss"));
        AudioHQ.instance.SetState("state_boss", "fight");
        boss.DoDamage(1, 0, "Sword", Vector3.zero);
        Assert.Equal("fight", AudioHQ.instance.GetState("state_boss"));
    }
}
