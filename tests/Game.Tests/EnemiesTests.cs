/*
 * RoomTest gives floor tests shared helpers. Spawn places one enemy of the master list through
 * SpawnSpecific at a point along +Z from the player and takes the last live enemy as the new one.
 * Approach walks with the stick to 2 m from an enemy. Strike calls Approach, turns the player with
 * one frame of stick input and steps the 20 frames after Melee. EnemiesTests uses these to check
 * group picks by difficulty and seed, pooled spawns, movement and attacks, walls and cover, status
 * effects, drops, splits, explosions, rarity rolls and the boss's enrage. Several tests rely on
 * the floors that given seeds (2, 19, 21, 777) build.
 */
using System.Collections.Generic;
using System.Linq;
using DralaVia.Pooling;
using DungeonData;
using Enemies;
using PlayerData;
using UnityEngine;
using Xunit;
using static Enemies.Enemy;

/// <summary>A floor entered from the hub's portal (FloorTest); enemies of the master list are placed on the floor in front of the player
/// through the game's spawn, as the training arena spawns them, and fought with the stick and Melee.</summary>
public abstract class RoomTest : FloorTest
{
    /// <summary>
    /// Both read the singleton's instance anew on each access.
    /// </summary>
    protected EnemySpawnManager spawner => EnemySpawnManager.instance;
    protected EnemyDataManager enemies => EnemyDataManager.instance;

    /// <summary>One enemy of the master list spawned on the floor, ahead metres along +Z from the player.</summary>
    protected EnemyData Spawn(EnemyType type, float ahead, EnemyRarity rarity = EnemyRarity.Normal, EnemyPassive passive = EnemyPassive.None)
    {
        Vector3 at = Player.transform.position;
        // The enemy goes at ground height 0, at the player's x and ahead metres further along z.
        spawner.SpawnSpecific(type, rarity, passive, new Vector3(at.x, 0, at.z + ahead));
        // The enemy just spawned is taken as the last entry of AvailableEnemies.
        return EnemySpawnManager.AvailableEnemies.Last().GetComponent<EnemyData>();
    }

    protected PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);

    protected void StepUntil(System.Func<bool> done, int maxFrames)
    {
        // done is checked before each frame, so if it already holds no frame is stepped. A timeout
        // returns silently, so callers assert afterwards.
        for (int i = 0; i < maxFrames && !done(); i++) Engine.Step(1);
    }

    /// <summary>Walks with the stick to within the sword's reach (2 m) of the enemy.</summary>
    protected void Approach(EnemyData enemy)
    {
        // The target lies 2 m from the enemy, on the player's side, flat in y. For example, player
        // at (0,0,0) and enemy at (0,0,6) give away (0,0,-6), normalised to (0,0,-1), so the
        // target is (0,0,4).
        Vector3 away = Player.transform.position - enemy.transform.position;
        away.y = 0;
        Program.WalkTo(pad, enemy.transform.position + away.normalized * 2f);
    }

    /// <summary>Walks up to the enemy, turns to it with the stick and swings the sword; eachFrame runs after each of the swing's frames.</summary>
    protected void Strike(EnemyData enemy, System.Action eachFrame = null)
    {
        Approach(enemy);
        Vector3 to = (enemy.transform.position - Player.transform.position).normalized;
        // Actions 7 and 6 take the direction's x and z for one frame, so the player turns to the
        // enemy. Both are set back to 0 before Melee is pressed.
        pad.SetActionState(7, false, to.x);
        pad.SetActionState(6, false, to.z);
        Engine.Step(1);
        pad.SetActionState(7, false, 0f);
        pad.SetActionState(6, false, 0f);
        Press("Melee");
        // The swing gets 20 frames, and eachFrame runs after every one of them.
        for (int i = 0; i < 20; i++)
        {
            Engine.Step(1);
            eachFrame?.Invoke();
        }
    }
}

public class EnemiesTests : RoomTest
{
    [Fact]
    public void RoomGroupsComeFromTheDifficultyAndTheSeed()
    {
        EnterFloor();
        Room room = RoomOf(RoomTypes.Enemy);
        // seedindex goes back to 0 before each pick, so two picks for room 1 must name the same
        // kind: a single Slime, JellyFish or Nugz.
        room._RoomNum = 1;
        SeedManager.seedindex = 0;
        List<EnemyObj> first = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Easy, room);
        SeedManager.seedindex = 0;
        List<EnemyObj> again = enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Easy, room);

        Assert.Single(first);
        Assert.Contains(first[0].Data.Type, new[] { EnemyType.Slime, EnemyType.JellyFish, EnemyType.Nugz });
        Assert.Equal(first[0].Data.Type, again[0].Data.Type);

        // later easy rooms take whole groups, never the ones with chargers
        room._RoomNum = 3;
        // seedindex is not reset here, so the four picks differ. Each must hold two or more
        // enemies, no Charger and only Normal rarity.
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
        EnterFloor(2, difficulty: PlayerDataManager.DifficultyTypes.Hard);
        Room room = RoomOf(RoomTypes.Enemy);

        WalkInto(room);

        List<GameObject> live = EnemySpawnManager.AvailableEnemies;
        Assert.Equal(room._Enemies.Count, live.Count);
        for (int i = 0; i < live.Count; i++)
        {
            EnemyData enemy = live[i].GetComponent<EnemyData>();
            Enemy data = room._Enemies[i].Data;
            // Base health comes from the master list entry with the same type, rarity and passive.
            float baseHealth = enemies._Enemies.First(e => e.Data.Type == data.Type && e.Data.Rarity == data.Rarity && e.Data.Passive == data.Passive).Data.Health;
            Assert.True(enemy.gameObject.activeInHierarchy);
            Assert.False(enemy.GetComponent<PoolID>().inPool);
            Assert.Same(data, enemy._Data);
            // Custom passives are skipped. For a base of 10, 10 + (int)(10 × 0.15 × 2) = 13. The
            // cast truncates, so a base of 5 gives 5 + (int)1.5 = 6.
            if (data.Passive != EnemyPassive.Custom)
                Assert.Equal(baseHealth + (int)(baseHealth * 0.15f * 2), enemy.Health);   // +15 % per difficulty step
            // Each enemy's x and z lie within the room's rectangle around its centre.
            Assert.InRange(enemy.transform.position.x, room.Center.x - room.Size.x / 2, room.Center.x + room.Size.x / 2);
            Assert.InRange(enemy.transform.position.z, room.Center.z - room.Size.z / 2, room.Center.z + room.Size.z / 2);
        }
    }

    // Each kind, placed on the floor near the player, ends its spawn clip or wait by itself, moves and hurts him: the player only walks near it
    [Theory]
    [InlineData(EnemyType.Slime, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.MiniSlime, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.Charger, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.Automaton, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.Infected, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.JellyFish, EnemyRarity.Normal, EnemyPassive.None, -3)]    // it drifts along +Z, into the player
    [InlineData(EnemyType.Nugz, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.Swarm, EnemyRarity.Normal, EnemyPassive.None, 6)]
    [InlineData(EnemyType.Stone, EnemyRarity.Normal, EnemyPassive.None, 3)]
    [InlineData(EnemyType.Bomber, EnemyRarity.Normal, EnemyPassive.Custom, 6)]
    public void EachKindLeavesItsSpawnStateMovesAndHurtsThePlayer(EnemyType type, EnemyRarity rarity, EnemyPassive passive, float ahead)
    {
        EnterFloor();
        EnemyData enemy = Spawn(type, ahead, rarity, passive);
        Vector3 spawned = enemy.transform.position;
        int health = Manager.Health;
        // 60 frames let the enemy finish its spawn state before the player walks up. Then up to
        // 500 frames are given for the first hit.
        Engine.Step(60);
        Approach(enemy);

        StepUntil(() => Manager.Health < health, 500);

        Assert.True(Manager.Health < health);
        // An enemy with no EnemyMover is let off the movement check; the others must end more than
        // 0.5 m from where they spawned.
        Assert.True(Vector3.Distance(enemy.transform.position, spawned) > 0.5f || enemy.GetComponent<EnemyMover>() == null);
    }

    [Fact]
    public void AnInfectedsRakeMissesAPlayerWhoBacksOffOutOfReach()
    {
        EnterFloor();
        EnemyData infected = Spawn(EnemyType.Infected, 6);
        InfectedEnemyAttackController rake = infected.GetComponent<InfectedEnemyAttackController>();
        int health = Manager.Health;
        // Waits until the rake starts, then walks 4 m back along -Z, which keeps him ahead of it.
        // Up to 60 frames are given for the rake to end without a hit.
        StepUntil(() => rake.attacking, 500);
        Assert.True(rake.attacking);

        Program.WalkTo(pad, Player.transform.position - new Vector3(0, 0, 4));   // straight back, still ahead of it
        StepUntil(() => !rake.attacking, 60);

        Assert.False(rake.attacking);
        Assert.Equal(health, Manager.Health);
    }

    // Within the walls of its room: a JellyFish drifting off turns where it meets one; a Nug's shots at a player in another room stop at them
    [Fact]
    public void TheWallsHoldAJellyFishInItsRoomAndStopANugsShots()
    {
        EnterFloor();
        Room start = Floor.StartingRoom;
        EnemyData jelly = Spawn(EnemyType.JellyFish, 3);   // it drifts along +Z, away from the player
        // The heading at spawn; it must change during the 700 frames, and the JellyFish must be
        // inside the start room on each of them.
        float heading = jelly.transform.eulerAngles.y;
        for (int i = 0; i < 700; i++)
        {
            Engine.Step(1);
            Assert.True(Inside(start, jelly.transform.position), "the JellyFish left its room at " + jelly.transform.position);
        }
        Assert.NotEqual(heading, jelly.transform.eulerAngles.y);
        // The JellyFish is switched off so it plays no part in the shooting half.
        jelly.gameObject.SetActive(false);

        Room shrine = RoomOf(RoomTypes.Shrine);   // south of the start room, its corridor from doorway to doorway
        WalkInto(shrine);
        // The player stands 3 m in from the shrine's +x wall and 3 m in from its -z wall.
        Program.WalkTo(pad, shrine.Center + new Vector3(shrine.Size.x / 2 - 3, 0, 3 - shrine.Size.z / 2));
        int health = Manager.Health;
        spawner.SpawnSpecific(EnemyType.Nugz, EnemyRarity.Normal, EnemyPassive.None, start.Center + new Vector3(-8, 0, 8));
        // A set, because FindObjectsOfType returns the same shots on many frames; it gathers every
        // projectile seen in 900 frames.
        var shots = new HashSet<Projectile>();
        for (int i = 0; i < 900; i++)
        {
            Engine.Step(1);
            shots.UnionWith(Object.FindObjectsOfType<Projectile>());
        }
        // The nug is found by its DiglettEnemyController and switched off so no new shots come.
        // 300 frames let the shots already flying come to rest.
        Object.FindObjectOfType<DiglettEnemyController>().gameObject.SetActive(false);
        Engine.Step(300);
        Assert.NotEmpty(shots);
        Assert.All(shots, shot => Assert.False(shot.gameObject.activeInHierarchy));   // a shot flies on until it meets something
        Assert.Equal(health, Manager.Health);
    }

    [Fact]
    public void AHarderFloorsRoom25WideCanRollATotem()
    {
        EnterFloor(21, difficulty: PlayerDataManager.DifficultyTypes.Hard);
        // Seed 21 on hard builds a room exactly 25 wide whose group holds a Totem.
        Assert.Contains(Floor._Rooms, r => r.Size.x == 25 && r._Enemies.Any(e => e.Data.Type == EnemyType.Totem));
    }

    [Fact]
    public void ASkitterbotHidesBehindTheRoomsCoverThenShellsThePlayer()
    {
        EnterFloor(19);
        Room room = RoomOf(RoomTypes.Enemy);                // two slimes and a skitterbot; its cover: crystals 3 wide at (-5, 5) and (5, -5)
        WalkInto(room);
        // The room's live group holds exactly one Skitterbot.
        EnemyData bot = EnemySpawnManager.AvailableEnemies.Select(e => e.GetComponent<EnemyData>()).Single(e => e._Data.Type == EnemyType.Skitterbot);
        Vector3 spawned = bot.transform.position;
        Program.WalkTo(pad, room.Center + new Vector3(-5, 0, 2.2f));   // off the trap, just before a crystal

        // Up to 600 frames for a BossMortar to appear, meaning the bot has fired.
        StepUntil(() => Object.FindObjectsOfType<BossMortar>().Length > 0, 600);

        Assert.NotEmpty(Object.FindObjectsOfType<BossMortar>());
        Assert.True(Vector3.Distance(bot.transform.position, spawned) > 1f);   // into the crystal's shadow
    }

    [Fact]
    public void AChargerPathsAroundTheRoomsCoverToThePlayer()
    {
        EnterFloor(777);
        Room room = RoomOf(RoomTypes.Enemy);                // a single nug; its cover: crystals 3 wide at (-5, 5) and (5, -5)
        WalkInto(room);                                     // the room's graph is scanned as it starts
        Program.WalkTo(pad, room.Center + new Vector3(-5, 0, 1));
        EnemyData charger = Spawn(EnemyType.Charger, 9);    // behind the crystal

        // closest is the least distance between the charger and the player so far, and widest the
        // greatest gap in x. The loop stops once the charger is within 3 m or after 600 frames.
        float closest = float.MaxValue, widest = 0;
        for (int i = 0; i < 600 && closest > 3f; i++)
        {
            Engine.Step(1);
            closest = Mathf.Min(closest, Vector3.Distance(charger.transform.position, Player.transform.position));
            widest = Mathf.Max(widest, Mathf.Abs(charger.transform.position.x - Player.transform.position.x));
        }

        // A gap of more than 1.5 m in x shows the charger went round the side of the crystal, not
        // straight along z.
        Assert.True(widest > 1.5f);                         // round the crystal's side
        Assert.True(closest <= 3f);
    }

    [Fact]
    public void ATotemShieldsTheOtherEnemiesUntilItIsKilled()
    {
        EnterFloor();
        // The charger stands 2 m ahead and the totem 2 m behind. A strike leaves the shielded
        // charger at full health, and only after the totem dies can the charger be killed.
        EnemyData charger = Spawn(EnemyType.Charger, 2);
        EnemyData totem = Spawn(EnemyType.Totem, -2);
        Engine.Step(5);

        Strike(charger);
        Assert.Equal(charger.HealthMax, charger.Health);
        Strike(totem);
        Assert.False(totem.isAlive);

        // the pool hands the same totem out again, with one beam to the charger and one buff on it
        Assert.Same(totem.gameObject, Spawn(EnemyType.Totem, -2).gameObject);
        Engine.Step(5);
        // The reused totem must make exactly one beam and add exactly one buff to the charger, so
        // a second spawn does not stack them.
        Assert.Single(totem.GetComponentsInChildren<LineRenderer>());
        Assert.Single(charger.GetComponents<TotemBuffReceiver>());
        Strike(totem);
        Strike(charger);
        Assert.False(charger.isAlive);
    }

    [Fact]
    public void SwordHitsLowerHealthByTheSwingAndTheKillCountsForTheResults()
    {
        EnterFloor();
        // One strike must lower health by exactly baseDamage, and a second strike must kill.
        float swing = Player.swordHitDetector.baseDamage;
        EnemyData automaton = Spawn(EnemyType.Automaton, 2, EnemyRarity.Elite);
        float health = automaton.Health;
        // The results entry keyed "Elite Automaton" must go up by exactly one for the kill.
        var kills = PlayerDataManager.instance.Data.EnemyEndGameGroups.Single(g => g.Keycode == "Elite Automaton");
        int before = kills.Amount;
        Engine.Step(5);

        Strike(automaton);
        Assert.Equal(health - swing, automaton.Health);
        Strike(automaton);

        Assert.False(automaton.isAlive);
        Assert.Empty(EnemySpawnManager.AvailableEnemies);
        Assert.Equal(before + 1, kills.Amount);
    }

    [Fact]
    public void AnEnemyHitByTheSwordKeepsAMaterialOnEachRendererThroughTheFlash()
    {
        EnterFloor();
        EnemyData automaton = Spawn(EnemyType.Automaton, 2, EnemyRarity.Elite);
        Engine.Step(5);
        float health = automaton.Health;
        var renderers = automaton.GetComponentsInChildren<Renderer>(true);
        Assert.NotEmpty(renderers);

        // On each of the swing's 20 frames, every renderer, inactive ones included, must still
        // have a material.
        Strike(automaton, () => Assert.All(renderers, r => Assert.NotNull(r.material)));
        Assert.True(automaton.Health < health);
    }

    [Fact]
    public void MeleeKillsTheRoomsGroupAndTheLastKillOpensItsDoors()
    {
        EnterFloor(777);
        Room room = RoomOf(RoomTypes.Enemy);
        WalkInto(room);

        // At most 150 rounds; the loop stops early if the room is cleared or the player dies. Each
        // round goes for the nearest living enemy.
        for (int i = 0; i < 150 && !room.isCleared && Player.isAlive; i++)
        {
            EnemyData target = Object.FindObjectsOfType<EnemyData>().Where(e => e.isAlive)
                .OrderBy(e => Vector3.Distance(e.transform.position, Player.transform.position)).First();
            if (target.transform.position.y > -0.5f) Strike(target);
            else { Program.WalkTo(pad, target.transform.position + Vector3.right); Engine.Step(5); }    // a nug under ground: wait by its hole
        }

        Assert.True(room.isCleared);
        Assert.True(Player.isAlive);
        Assert.DoesNotContain(Object.FindObjectsOfType<EnemyData>(), e => e.isAlive);
        // Once the last enemy dies, every door collider is off again.
        Assert.All(Floor._Doors, d => Assert.False(d.GetComponent<BoxCollider>().enabled));
    }

    [Fact]
    public void StatusEffectsBurnSlowStunAndWeakenForTheirTime()
    {
        EnterFloor();
        EnemyData enemy = Spawn(EnemyType.Charger, 6);
        EnemyMover mover = enemy.GetComponent<EnemyMover>();
        Engine.Step(2);
        float speed = mover.originalSpeed;

        // Health starts at 5. A traced run: 4 after the first frame, 3 after 61 frames, 2 after
        // 161. The second Burn does not add ticks. Weakness then doubles one 0.5 hit to 1 and
        // wears off after that hit.
        enemy.Burn(1, 3, 0);
        mover.Slow(2, 0.5f, 0);
        mover.Stun(1, false, 0);
        Engine.Step(1);
        Assert.True(enemy.isBurning && enemy.isSlowed && enemy.isStunned);
        Assert.Equal(4, enemy.Health);              // the first burn tick
        enemy.Burn(1, 3, 0);                        // set alight again while burning: still the one fire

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
    public void ASlowedNugStunnedByAPassiveIsSlowedOnlyForTheSlowsTime()
    {
        EnterFloor();
        EnemyData nug = Spawn(EnemyType.Nugz, 6);
        DiglettEnemyController digger = nug.GetComponent<DiglettEnemyController>();
        Engine.Step(2);

        // Slowed first, then stunned with true. When the stun ends the slow must go on, and 50
        // frames later both the flag and slowObj are off.
        digger.Slow(2, 0.5f, 0);
        Engine.Step(1);
        digger.Stun(1, true, 0);                    // as a stunning passive does
        Engine.Step(60);                            // stun over, still slowed
        Assert.False(nug.isStunned);
        Assert.True(nug.isSlowed);

        Engine.Step(50);                            // slow over
        Assert.False(nug.isSlowed);
        Assert.False(nug.slowObj.activeSelf);
    }

    [Fact]
    public void DeadEnemiesLeaveTheLiveListReturnToTheirPoolAndMayDropCurrency()
    {
        EnterFloor();
        EnemyData first = Spawn(EnemyType.Charger, 2);
        EnemyData second = Spawn(EnemyType.Charger, -2);

        // The two fixed seeds are chosen so the first kill drops currency and the second does not,
        // leaving exactly one drop, on the ground at y 0.
        UnityEngine.Random.InitState(DropSeed);
        Strike(first);
        UnityEngine.Random.InitState(NoDropSeed);
        Strike(second);

        Assert.Empty(EnemySpawnManager.AvailableEnemies);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(first.GetComponent<PoolID>().inPool);
        CurrencyDrop[] drops = Object.FindObjectsOfType<CurrencyDrop>();
        Assert.Single(drops);
        Assert.Equal(0, drops[0].transform.position.y);

        int currency = Manager.Currency;
        // Walking onto the drop adds exactly 1 currency and removes it.
        Program.WalkTo(pad, drops[0].transform.position);
        Assert.Equal(currency + 1, Manager.Currency);
        Assert.Empty(Object.FindObjectsOfType<CurrencyDrop>());

        // the pool hands the same enemy out again, alive and at full health
        Assert.Same(first.gameObject, Spawn(EnemyType.Charger, 8).gameObject);
        Assert.True(first.isAlive);
        Assert.Equal(5, first.Health);
    }

    const int DropSeed = 1, NoDropSeed = 2;

    [Fact]
    public void SlimesSplitInTwoHalvesThatKeepFighting()
    {
        EnterFloor();
        EnemyData slime = Spawn(EnemyType.Slime, 6);

        Strike(slime);

        // The halves are the enemies marked isSplitter. There must be two, each at half scale with
        // 4/3 health, while the first slime is switched off.
        EnemyData[] halves = Object.FindObjectsOfType<EnemyData>().Where(e => e.isSplitter).ToArray();
        Assert.Equal(2, halves.Length);
        Assert.False(slime.gameObject.activeSelf);
        Assert.All(halves, h => Assert.Equal(0.5f, h.transform.localScale.x, 3));
        Assert.All(halves, h => Assert.Equal(4 / 3f, h.Health, 3));
        int health = Manager.Health;
        StepUntil(() => Manager.Health < health, 400);
        Assert.True(Manager.Health < health);
    }

    [Fact]
    public void ASlimeStopsHurtingEachCoopPlayerWhoStepsOffIt()
    {
        PlayersManagementSystem.instance.StartCoop();     // the co-op NPC's yes
        EnterFloor();
        PlayerController second = PlayersManagementSystem.instance.GetPlayerController(1);
        PlayerManager secondManager = PlayersManagementSystem.instance.GetPlayerManager(1);
        Rewired.Player pad2 = Rewired.ReInput.players.GetPlayer(1);
        EnemyData slime = Spawn(EnemyType.Slime, 3);
        int health = Manager.Health, health2 = secondManager.Health;
        StepUntil(() => Manager.Health < health, 400);
        // The stun holds the slime in place while the second pad's axes take the sign of the way
        // to it, so the second player walks on.
        slime.GetComponent<EnemyMover>().Stun(10, false, 0);    // it stays where it touched the first player
        Vector3 to = slime.transform.position - second.transform.position;
        pad2.SetActionState(7, false, Mathf.Sign(to.x));
        pad2.SetActionState(6, false, Mathf.Sign(to.z));
        StepUntil(() => secondManager.Health < health2, 60);
        Assert.True(secondManager.Health < health2);            // both touch it now, the first player first
        health = Manager.Health;
        health2 = secondManager.Health;

        pad2.SetActionState(7, false, 0f);
        // Both players leave: the second holds -1 on action 6 while the first walks 5 m back. Over
        // 100 frames neither may lose health.
        pad2.SetActionState(6, false, -1f);                  // both walk off it
        Program.WalkTo(pad, Player.transform.position - new Vector3(0, 0, 5));
        pad2.SetActionState(6, false, 0f);
        Engine.Step(100);

        Assert.Equal(health, Manager.Health);
        Assert.Equal(health2, secondManager.Health);
    }

    [Fact]
    public void ExplosivesLeftByDyingEnemiesHurtThePlayerNearby()
    {
        EnterFloor();
        EnemyData charger = Spawn(EnemyType.Charger, 2, EnemyRarity.Normal, EnemyPassive.Explosive);
        int health = Manager.Health;
        Strike(charger);
        // The kill leaves exactly one ExplosiveObj. No damage comes in the first 30 frames, then
        // within 60 more health drops by exactly 1 and the bomb switches off.
        ExplosiveObj bomb = Object.FindObjectsOfType<ExplosiveObj>().Single();

        Engine.Step(30);
        Assert.Equal(health, Manager.Health);       // still glowing
        StepUntil(() => Manager.Health < health, 60);

        Assert.Equal(health - 1, Manager.Health);
        Assert.False(bomb.gameObject.activeSelf);
    }

    [Fact]
    public void AnEnemyMadeExplodingBlowsUpItsNeighboursButNotThePlayer()
    {
        EnterFloor();
        // The three chargers stand 1.5, 3 and 10 m ahead. Once Exploding is set, killing the first
        // must kill the one at 3 m but not the one at 10 m, and must not hurt the player.
        EnemyData exploding = Spawn(EnemyType.Charger, 1.5f);
        EnemyData neighbour = Spawn(EnemyType.Charger, 3f);
        EnemyData far = Spawn(EnemyType.Charger, 10);
        int health = Manager.Health;

        exploding.Exploding(5, 0);
        Strike(exploding);

        Assert.False(neighbour.isAlive);
        Assert.True(far.isAlive);
        Assert.Equal(health, Manager.Health);
    }

    [Fact]
    public void AnEnemyKillingTheLastPlayerEndsTheRun()
    {
        EnterFloor();
        Spawn(EnemyType.Charger, 6);

        // Up to 2000 frames for the lone charger to kill the only player, after which GameOver
        // must be set.
        StepUntil(() => !Player.isAlive, 2000);

        Assert.False(Player.isAlive);
        Assert.True(PlayerManager.GameOver);
    }

    [Fact]
    public void RarityRollsFollowTheTrackAndDifficulty()
    {
        EnterFloor();
        GameData data = PlayerDataManager.instance.Data;
        // The unlock flags are set for each batch of rolls and both turned off at the end. 150 to
        // 190 of 200 surrounds 170 (85 %), and 140 to 180 surrounds 160 (80 %).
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
        EnterFloor();
        Room room = RoomOf(RoomTypes.Enemy);
        // Thirty Satanic groups for room 9 of 13 are gathered together. Custom passives are left
        // out of the passive checks.
        LocalDungeonData.TotalRooms = 13;
        room._RoomNum = 9;
        var rolled = new List<EnemyObj>();
        for (int i = 0; i < 30; i++) rolled.AddRange(enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Satanic, room));

        var passives = rolled.Where(e => e.Data.Passive != EnemyPassive.Custom).Select(e => e.Data.Passive).ToList();
        Assert.Contains(EnemyPassive.Explosive, passives);
        Assert.Contains(EnemyPassive.Overcharge, passives);
        Assert.Contains(EnemyPassive.None, passives);
        Assert.All(rolled.Where(e => e.Data.Type == EnemyType.Slime), e => Assert.Contains(e.Data.Passive, new[] { EnemyPassive.None, EnemyPassive.Overcharge }));

        // an early medium room rolls none, as does a group asked for with no room
        room._RoomNum = 2;
        for (int i = 0; i < 10; i++)
            Assert.All(enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Medium, room).Where(e => e.Data.Passive != EnemyPassive.Custom),
                e => Assert.Equal(EnemyPassive.None, e.Data.Passive));
        // A group asked for with no room argument.
        Assert.All(enemies.SelectEnemyGroup(PlayerDataManager.DifficultyTypes.Medium).Where(e => e.Data.Passive != EnemyPassive.Custom),
            e => Assert.Equal(EnemyPassive.None, e.Data.Passive));
    }

    [Fact]
    public void ABossEnragesOnceAtHalfHealth()
    {
        EnterFloor();
        EnemyData boss = Spawn(EnemyType.Charger, 8);
        boss.isBoss = true;
        // After SetHealth(10), 4 damage leaves 6 and sets no state. One more brings it to 5, half
        // of 10, which sets "enrage". Once the state is set to "fight", a further hit must not set
        // "enrage" again.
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

