using System.Linq;
using DungeonData;
using Loot;
using PlayerData;
using UnityEngine;
using Xunit;
using static Enemies.Enemy;

/// <summary>The boss fights as the game leads to them: a floor of the track and difficulty (at a seed whose boss room the corridors
/// reach), the player walked with the stick into the boss room and onto its portal, Interact, then frames and Melee.</summary>
public class BossesTests : FloorTest, System.IDisposable
{
    readonly System.IO.StringWriter log = new System.IO.StringWriter();
    readonly System.IO.TextWriter console = System.Console.Error;

    public BossesTests()
    {
        System.Console.SetError(log);   // the exceptions the game logs
        PlayerDataManager.bossNamesThisRun.Clear(); // a run from the hub, which clears it, has met no boss yet
    }

    // The console back, and the boss fight's flag off for the tests after these
    void System.IDisposable.Dispose()
    {
        System.Console.SetError(console);
        // The explicit IDisposable.Dispose cannot be called by its own name, so this call reaches
        // the class's other Dispose, not itself.
        Dispose();
        // Reset after the other teardown so the next test starts with no boss fight on.
        PlayerManager.BossActivated = false;
    }

    PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);

    // The boss kinds the tracks and difficulties choose, each at a seed whose floor's corridors lead to its room
    static readonly (PlayerDataManager.TrackTypes, PlayerDataManager.DifficultyTypes, int, string, string)[] kinds =
    {   // track, difficulty, seed, the boss, where its portal leads
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, 32, "Monstrous Borer", "Forest Medium"),
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, 5, "Hardshell Giant", "Forest Medium"),
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Medium, 43, "Overgrown Sentinel", "Coastal Hard"),
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Hard, 185, "Manifold Combustor", "Forest Insane"),
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Insane, 57, "Gambler's Remorse", "Victory"),
        (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Satanic, 32, "Octave Repeater", "Forest Demonic"),
        (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, 43, "Frothing Lasher", "Coastal Satanic"),
        (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Satanic, 196, "Decrepit Refinery", "Victory"),
        // the intro and attacks only: the harder turtles fall only when a pillar stuns them, and the spawners through the enemies they
        // spawn (tests of their own below)
        (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, 3, "Dragon Snapper", null),
        (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Insane, 32, "Freezing Ridgeback", null),
        // and the tentacle boss (the kraken; the Forest's plant shares its prefab), whose slams are all its fight holds
        (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Satanic, 10, "Ghastly Lurker", null),
    };
    /// <summary>
    /// All eleven rows of kinds.
    /// </summary>
    public static TheoryData<PlayerDataManager.TrackTypes, PlayerDataManager.DifficultyTypes, int, string, string> Bosses => Data(kinds.Length);
    /// <summary>
    /// The first eight rows only, which are the ones with a portal to follow. Rows with a null
    /// destination must stay after them.
    /// </summary>
    public static TheoryData<PlayerDataManager.TrackTypes, PlayerDataManager.DifficultyTypes, int, string, string> SwordBosses => Data(8);
    static TheoryData<PlayerDataManager.TrackTypes, PlayerDataManager.DifficultyTypes, int, string, string> Data(int count)
    {
        var data = new TheoryData<PlayerDataManager.TrackTypes, PlayerDataManager.DifficultyTypes, int, string, string>();
        // Take keeps the array's order, so which rows a theory gets depends on where they stand in
        // kinds.
        foreach (var (track, difficulty, seed, name, next) in kinds.Take(count)) data.Add(track, difficulty, seed, name, next);
        return data;
    }

    // From the floor's start to the boss room's portal, Interact, the frames until the player is in the lair, then introFrames more
    void ToTheBoss(PlayerDataManager.TrackTypes track, PlayerDataManager.DifficultyTypes difficulty, int seed, int introFrames = 160)
    {
        EnterFloor(seed, track, difficulty);
        WalkInto(RoomOf(RoomTypes.Boss));
        // The boss room's portal is the one that does not load the next level. Single throws
        // unless exactly one exists.
        Program.WalkTo(pad, Object.FindObjectsOfType<DistortPortal>().Single(p => !p.loadNextLevel).transform.position);
        Press("Interact");
        Vector3 lair = BossSpawnManager.instance.GetDebugBossLairTeleport().position;
        // At most 300 frames to reach within 2 units of the lair's teleport point. No assert here,
        // so a late arrival shows up in the tests' own checks.
        for (int i = 0; i < 300 && Vector3.Distance(Player.transform.position, lair) > 2; i++) Engine.Step(1);
        Engine.Step(introFrames);
    }

    [Theory, MemberData(nameof(Bosses))]
    public void TheBossPortalsIntroFreesThePlayerAndTheBossHurtsThemByItself(PlayerDataManager.TrackTypes track, PlayerDataManager.DifficultyTypes difficulty, int seed, string name, string next)
    {
        // Zero intro frames, so the player is measured while the intro still holds them.
        ToTheBoss(track, difficulty, seed, 0);
        Vector3 arrived = Player.transform.position;
        // Action 7 held fully. The x checks below show it moves the player along x.
        pad.SetActionState(7, false, 1f);
        Engine.Step(60);
        Assert.Equal(arrived.x, Player.transform.position.x, 3); // the intro holds the player
        // Single, because the constructor cleared the list and this is the only boss met.
        Assert.Equal(name, PlayerDataManager.bossNamesThisRun.Single());
        Assert.True(PlayerManager.BossActivated);
        // 60 + 140 = 200 frames after arrival.
        Engine.Step(140);
        pad.SetActionState(7, false, 0f);
        Assert.True(Player.transform.position.x > arrived.x + 1); // then frees it

        int life = Manager.Health;
        // Up to 1200 frames for any drop in health.
        for (int i = 0; i < 1200 && Manager.Health == life; i++) Engine.Step(1);
        Assert.True(Manager.Health < life); // the boss attacks by itself
        // Any exception the game logged in the fight fails the test.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    // The boss's object in the lair, holding its parts
    static Transform BossOf(EnemyData boss)
    {
        Transform t = boss.transform;
        while (t.parent && !t.parent.GetComponent<BossLair>() && !t.parent.GetComponent<FinalBossSceneManager>()) t = t.parent;
        return t;
    }

    // Walks up to the part of the boss a sword reaches (its own collider, or a piece that takes the hit for it) and swings at it
    void SwingAt(EnemyData boss) => SwingAt(pad, boss);
    internal static void SwingAt(Rewired.Player pad, EnemyData boss)
    {
        Transform player = PlayersManagementSystem.instance.GetPlayerController(0).transform;
        // Only enabled colliders of the boss itself, or of a BossPiece whose bossData is this
        // boss. The nearest one is chosen.
        Collider part = BossOf(boss).GetComponentsInChildren<Collider>().Where(c => c.enabled && (c.GetComponent<EnemyData>() == boss || c.GetComponent<BossPiece>()?.bossData == boss))
            .OrderBy(c => Vector3.Distance(c.transform.position, player.position)).FirstOrDefault();
        // Stops 1.5 units short, on the player's side. With no such part the swing is made from
        // where the player stands.
        if (part) Program.WalkTo(pad, part.transform.position + (player.position - part.transform.position).normalized * 1.5f);
        // Held for one frame, then released, then 13 more frames: 14 frames a swing.
        pad.SetActionState("Melee", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Melee", false, 0f);
        Engine.Step(13);
    }

    [Theory, MemberData(nameof(SwordBosses))]
    public void TheSwordEnragesTheBossAtHalfHealthKillsItAndItsPortalLeadsOn(PlayerDataManager.TrackTypes track, PlayerDataManager.DifficultyTypes difficulty, int seed, string name, string next)
    {
        // Set only for the row whose portal leads to the coast.
        PlayerDataManager.instance.Data.CoastalTrackUnlocked = next == "Coastal Hard"; // the way to the coast shows once the Forest is beaten
        ToTheBoss(track, difficulty, seed, 130);
        EnemyData boss = Object.FindObjectsOfType<EnemyData>().Single(e => e.isBoss);
        Assert.Contains(name, PlayerDataManager.bossNamesThisRun);
        // A hit takes 10 here (asserted below), so 20 goes to 10, which is half, then to 0.
        boss.SetHealth(20); // the fight shortened: two sword hits, the first to half health
        ArmorGlow[] glows = BossOf(boss).GetComponentsInChildren<ArmorGlow>(true);
        // Up to 60 swings for the first hit to land.
        for (int i = 0; i < 60 && boss.Health == 20; i++) SwingAt(boss);
        Assert.Equal(10, boss.Health);
        Engine.Step(5);
        // Bosses without ArmorGlow pass. Otherwise any glow mesh with a red emission counts as
        // enraged.
        Assert.True(glows.Length == 0 || glows.Any(g => g.Meshes.Any(m => m.material.GetColor("_EmissionColor").r > 0))); // enraged
        // A destroyed boss compares false, which ends the loop.
        for (int i = 0; i < 60 && boss && boss.Health > 0; i++) SwingAt(boss);
        Assert.True(Manager.Health > 0);
        // Up to 600 frames for the cleared screen to allow continuing.
        for (int i = 0; i < 600 && !UI.UI_Manager.instance.allowContinueDungeonClearUI; i++) Engine.Step(1); // the floor's cleared screen

        BossLair lair = BossLair.instance;
        Assert.NotNull(lair.trinketSwap);
        // The enum's int value v gives 1 + ceil((v + 1) / 2). For example, 0 gives 2 cores, 3
        // gives 3, and 4 gives 4.
        int coins = 1 + (int)System.Math.Ceiling(((int)difficulty + 1) / 2f); // more on harder floors
        CurrencyDrop[] cores = Object.FindObjectsOfType<CurrencyDrop>().Where(c => c.name.StartsWith("Pickup_Currency_Boss")).ToArray();
        Assert.Equal(coins, cores.Length);
        Assert.NotNull(lair.tp1);

        Press("Submit"); // past it, to the portal where the run goes on (open once it is up): the next floor, the next track, the seal
        Engine.Step(100);
        Assert.DoesNotContain("Exception", log.ToString()); // the fight and the death threw nothing
        // Read before the cores are walked over, so the assert below checks only their gain.
        int bossCurrency = PlayerDataManager.instance.Data.BossCurrency;
        foreach (CurrencyDrop core in cores) Program.WalkTo(pad, core.transform.position);
        Assert.Equal(bossCurrency + cores.Sum(c => c.amount), PlayerDataManager.instance.Data.BossCurrency); // the cores go to the save
        Assert.Equal(PlayerDataManager.instance.Data.BossCurrency.ToString(), UI.UI_Manager.instance.PlayerUI[0].BossCurrencyText.text);
        // The player goes 3 units to +z of the portal first, then steps onto it.
        Program.WalkTo(pad, lair.tp1.transform.position + new Vector3(0, 0, 3));
        Program.WalkTo(pad, lair.tp1.transform.position);
        Press("Interact");
        Engine.Step(250);
        // The seal's exit portal takes another 100 frames to be reached and taken.
        if (next == "Victory")
        {
            Engine.Step(100);
            Program.WalkTo(pad, TombsSealEvents.instance.exitPortal.transform.position);
            Press("Interact");
            Engine.Step(100);
            Assert.Equal(next, EndGame.EndGameManager.instance.UI.WinText.text);
        }
        else
            Assert.Equal(next, PlayerDataManager._CurrentTrack + " " + PlayerDataManager._CurrentDifficulty);
    }

    [Fact]
    public void TheBeamAbilityKeepsHurtingTheTentacleBossWhileItLasts()
    {
        // The same floor as the Ghastly Lurker row.
        ToTheBoss(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Satanic, 10, 130);
        EnemyData boss = Object.FindObjectsOfType<EnemyData>().Single(e => e.isBoss);
        Player.abilityManager.ChangeAbility(PlayerAbilityManager.AbilityType.Continous);
        // The piece with tentacleNum 9000 is the mouth. Single throws unless there is exactly one.
        Vector3 mouth = boss.GetComponentsInChildren<BossPiece>().Single(p => p.tentacleNum == 9000).transform.position;
        Program.WalkTo(pad, mouth + new Vector3(0, 0, -6)); // facing its mouth
        var life = boss.Health;
        Press("Slam");
        Engine.Step(10);
        var hurt = boss.Health;
        Assert.True(hurt < life);   // the beam's first tick
        // 50 frames more, so a single tick cannot pass this check.
        Engine.Step(50);
        Assert.True(boss.Health < hurt, "the boss stayed at " + hurt + " after the beam's first tick"); // and the ticks after it
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheLaserAbilityPassesBothTentaclesOfTheTentacleBossToAnEnemyBeyondThem()
    {
        ToTheBoss(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Satanic, 10, 130);
        EnemyData boss = Object.FindObjectsOfType<EnemyData>().Single(e => e.isBoss);
        Player.abilityManager.ChangeAbility(PlayerAbilityManager.AbilityType.Laser);
        Vector3 left = boss.GetComponentsInChildren<BossPiece>().Single(p => p.tentacleNum == 0).transform.position;
        // 14 units to +x of the left tentacle, past the right one.
        EnemySpawnManager.instance.SpawnSpecific(EnemyType.Charger, EnemyRarity.Normal, EnemyPassive.None, left + new Vector3(14, 0, 0));
        // Last is taken as the charger just spawned.
        EnemyData charger = EnemySpawnManager.AvailableEnemies.Last().GetComponent<EnemyData>(); // beyond the right tentacle
        // Five units to -x of the left tentacle, so the shot's line crosses both tentacles before
        // the charger.
        Program.WalkTo(pad, left + new Vector3(-5, 0, 0));
        var life = boss.Health;
        pad.SetActionState(7, false, 1f);   // aimed along the tentacles' line
        Press("Slam");
        pad.SetActionState(7, false, 0f);
        Engine.Step(10);
        Assert.True(boss.Health < life);
        // HealthMax stands in for its health before the shot.
        Assert.True(charger.Health < charger.HealthMax, "the charger behind the boss kept its health " + charger.Health);
    }

    [Fact]
    public void AHardTurtleChargingIntoAPillarIsStunnedAndFallsToTheSwordOfAPlayerWithTheGamesFourHealth()
    {
        ToTheBoss(PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, 3, 130);
        Assert.Equal("Dragon Snapper", PlayerDataManager.bossNamesThisRun.Single());
        EnemyData boss = Object.FindObjectsOfType<EnemyData>().Single(e => e.isBoss);
        Animator turtle = boss.GetComponent<Animator>();
        boss.SetHealth(20); // the fight shortened: two sword hits
        // Four before the fight and four after it (checked below), so no hit was taken.
        Assert.Equal(4, Manager.Health);
        // The pillar of the first turtle ref that stands nearest the player.
        JarHealth pillar = BossLair.instance.turtleBossRefs.gameObjects[0].GetComponentsInChildren<JarHealth>()
            .OrderBy(p => Vector3.Distance(p.transform.position, Player.transform.position)).First();
        Vector3 at = pillar.transform.position;
        // Up to six charges. The loop stops once the pillar is destroyed.
        for (int i = 0; i < 6 && pillar; i++)
        {   // after each charge the player stands behind the pillar as the turtle sees it, until a charge breaks it
            // The current charge is waited out before the player moves.
            for (int f = 0; f < 300 && turtle.GetBool("Charging"); f++) Engine.Step(1);
            // 3 units beyond the pillar, on the side away from the turtle.
            Program.WalkTo(pad, at + (at - boss.transform.position).normalized * 3f);
            // Then the next charge's start, then its end, each for up to 300 frames.
            for (int f = 0; f < 300 && pillar && !turtle.GetBool("Charging"); f++) Engine.Step(1);
            for (int f = 0; f < 300 && pillar && turtle.GetBool("Charging"); f++) Engine.Step(1);
        }
        // A destroyed pillar compares false.
        Assert.False(pillar);
        Assert.True(turtle.GetBool("Falling")); // stunned
        for (int i = 0; i < 4 && boss.Health > 0; i++) SwingAt(boss);
        Assert.True(boss.Health <= 0);
        Assert.Equal(4, Manager.Health);
        Engine.Step(100);
        // The boss's death turns the fight's flag off.
        Assert.False(PlayerManager.BossActivated);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheSpawnersEnemiesStayInsideItsLairsWalls()
    {
        ToTheBoss(PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Medium, 3);
        Assert.Equal("Ancient Assembler", PlayerDataManager.bossNamesThisRun.Single());
        // A zero-size box at the lair's position, grown to hold every wall collider of the
        // spawner's refs.
        Bounds room = new Bounds(BossLair.instance.transform.position, Vector3.zero);
        foreach (Collider wall in BossLair.instance.spawnerBossRefs.gameObjects[0].GetComponentsInChildren<Collider>())
            room.Encapsulate(wall.bounds);
        EnemyData[] Spawned() => Object.FindObjectsOfType<EnemyData>().Where(e => !e.isBoss && e.isActiveAndEnabled).ToArray();
        bool jellyFish = false;
        // Twelve seconds of game time, or until the player dies.
        for (float end = Time.time + 12f; Time.time < end && Manager.Health > 0; )
        {   // the sword for those above ground that come at the player; the drifting JellyFish is left to the walls
            EnemyData target = Spawned().Where(e => e.isAlive && e._Data.Type != EnemyType.JellyFish && e.transform.position.y > -0.5f)
                .OrderBy(e => Vector3.Distance(e.transform.position, Player.transform.position)).FirstOrDefault();
            if (target) SwingAt(target); else Engine.Step(10);
            foreach (EnemyData enemy in Spawned())
            {
                // Set once a JellyFish has been seen alive at any point.
                jellyFish |= enemy._Data.Type == EnemyType.JellyFish;
                Vector3 at = enemy.transform.position;
                // The box's own centre y is used, so only x and z are checked.
                Assert.True(room.Contains(new Vector3(at.x, room.center.y, at.z)), enemy.name + " left the lair at " + at);
            }
        }
        Assert.True(Manager.Health > 0); // the fight lasted past the time the JellyFish takes to reach a wall
        Assert.True(jellyFish);
    }

    [Fact]
    public void TheFinalBossWakesAtASwordOnItsHeartAndItsDeathEndsTheRunInVictory()
    {
        FinalBossScene.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(FinalBossScene.BuildIndex);
        Engine.Step(60);
        FinalBossSceneManager scene = FinalBossSceneManager.Instance;
        AjudDemo boss = scene.boss;
        // Compared before any input, so this is where the scene spawns the player.
        Assert.Equal(scene.playerStartPositions[0].position, Player.transform.position);

        // 1.5 units to -z of the heart.
        Program.WalkTo(pad, boss.GetComponentInChildren<AjudicatorHeart>().transform.position + new Vector3(0, 0, -1.5f));
        Press("Melee");
        Engine.Step(60);
        Assert.True(boss.animator.GetBool("Activate"));
        Assert.True(PlayerManager.BossActivated);
        Engine.Step(150);
        // Passes when at least one of the four animator bools is true.
        Assert.Contains(new[] { "Sweep_Left", "Sweep_Right", "Grid", "Tiles" }, boss.animator.GetBool); // its attacks follow

        boss.enemyData.SetHealth(10); // the fight shortened to a sword hit
        for (int i = 0; i < 20 && boss.enemyData.Health > 0; i++) SwingAt(boss.enemyData);
        Assert.True(boss.animator.GetBool("IsDead"));
        Engine.Step(300);
        Assert.False(PlayerManager.BossActivated);
        Assert.Equal("Victory", EndGame.EndGameManager.instance.UI.WinText.text);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AFloorChoosesOneOfTheTwoBossesOfItsTrackAndDifficulty()
    {
        EnterFloor();
        BossLair lair = BossLair.instance;
        foreach (var (track, difficulty, a, b) in new[] {
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Easy, BossLair.BossType.Worm, BossLair.BossType.Dragon),
            (PlayerDataManager.TrackTypes.Forest, PlayerDataManager.DifficultyTypes.Hard, BossLair.BossType.Builder, BossLair.BossType.Tentacle),
            (PlayerDataManager.TrackTypes.Coastal, PlayerDataManager.DifficultyTypes.Insane, BossLair.BossType.Dragon, BossLair.BossType.Worm),
            (PlayerDataManager.TrackTypes.Mountain, PlayerDataManager.DifficultyTypes.Satanic, BossLair.BossType.Worm, BossLair.BossType.Golem) })
        {
            PlayerDataManager._CurrentTrack = track;
            PlayerDataManager._CurrentDifficulty = difficulty;
            // Seeds 0 to 19. Distinct and sorted, so neither the order nor the count of repeats
            // matters, only that both bosses and no others appear.
            var chosen = Enumerable.Range(0, 20).Select(seed => { SeedManager.seed = seed; BossSpawnManager.instance.ChooseBoss(); return lair.curBoss; }).Distinct().OrderBy(t => t);
            Assert.Equal(new[] { a, b }.OrderBy(t => t), chosen);
        }
        // The seed is left at 19. The Final track gives the final boss whatever the seed.
        PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Final;
        BossSpawnManager.instance.ChooseBoss();
        Assert.Equal(BossLair.BossType.Final, lair.curBoss);
    }

    [Fact]
    public void TheReaperWakesFromItsWeaponSlashesThePlayerAndItsDeathGivesTheWeaponBack()
    {
        EnterFloor();   // the shrine as a room holds it
        // Four units to -z of the current room's centre.
        GameObject shrine = Object.Instantiate(Resources.Load<GameObject>("Bosses/ReaperShrine"), Floor.CurrentRoom.Center + new Vector3(0, 0, -4), Quaternion.identity);
        Reaper reaper = shrine.GetComponentInChildren<Reaper>();
        WeaponSwapObj weapon = shrine.GetComponentInChildren<WeaponSwapObj>();
        Program.WalkTo(pad, weapon.transform.position);
        Press("Interact");
        // Picking up the weapon turns off its collider.
        Assert.False(weapon.GetComponent<Collider>().enabled);

        int life = Manager.Health;
        for (int i = 0; i < 600 && Manager.Health == life; i++) Engine.Step(1);
        Assert.True(Manager.Health < life); // it came within reach and slashed

        reaper.enemyData.SetHealth(10); // the fight shortened to a sword hit
        // A destroyed reaper compares false, which ends the loop.
        for (int i = 0; i < 20 && reaper; i++) SwingAt(reaper.enemyData);
        Engine.Step(100);
        Assert.True(reaper == null);
        Assert.True(weapon.GetComponent<Collider>().enabled);
        Assert.False(weapon.isReaper);
    }
}
