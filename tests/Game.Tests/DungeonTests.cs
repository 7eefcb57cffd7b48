/*
 * Runs the game frame by frame through Engine.Step, loading the dungeon scene and writing
 * SeedManager's seed and index one frame after the load, so that one seed gives the same floor
 * every time. The constructor resets static player data before each test; xUnit builds a new
 * instance for every test, so every test starts from the forest track on easy. Enter waits for
 * Floor.DungeonBuildComplete up to a frame cap and asserts it. Layout turns a floor into room
 * centres and sizes, so two builds can be compared. Tests that change the shared Track asset put
 * its values back in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using DungeonData;
using PlayerData;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Tests that go from the hub into a floor of the dungeon scene (build index 1), as the start loads it.</summary>
public class DungeonTests : FloorTest
{
    /// <summary>
    /// One fixed seed, so a floor built from it can be rebuilt and compared room by room.
    /// </summary>
    const int Seed = 1234;
    /// <summary>
    /// Read from the GameData asset on each access, so a write to RoomLimits, TreasureNums or
    /// ShrineNums changes that asset for every later read.
    /// </summary>
    static DungeonTrackData Track => ((GameData)SceneWiring.Asset(typeof(GameData))).ForestDungeon;

    public DungeonTests()
    {
        // Static fields outlive a test, so each is set again here: forest track, easy difficulty,
        // no boss damage taken, and FromHub true, as for a run entered from the hub.
        PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Forest;
        PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
        PlayerManager.BossDamageTaken = false;
        PlayerDataManager.FromHub = true;
        DungeonScene.Register();
    }

    // Loads the dungeon scene as the hub's portal does, with the floor's seed set once the scene is awake, and waits for the floor
    LocalDungeonData Enter(int seed, System.Action beforeBuild = null, bool waitForFadeIn = false)
    {
        SceneManager.LoadScene(DungeonScene.BuildIndex);
        // One frame lets the loaded scene wake before the seed is written. seedindex goes back to
        // 0, so two Enter calls with one seed start from the same state.
        Engine.Step(1);
        SeedManager.seed = seed;
        SeedManager.seedindex = 0;
        // Runs after the seed is set but before the build is awaited, so anything it creates, such
        // as the rockfall, is in the scene while the floor is built.
        beforeBuild?.Invoke();
        // The loop is capped at 2000 frames so it cannot spin forever; the Assert then fails the
        // run if the build never finished.
        for (int i = 0; i < 2000 && !Floor.DungeonBuildComplete; i++) Engine.Step(1);
        Assert.True(Floor.DungeonBuildComplete);
        // 400 more frames pass for callers that move the player or press a button as soon as Enter
        // returns.
        if (waitForFadeIn) Engine.Step(400);
        return Floor;
    }

    /// <summary>
    /// Assert.Equal on two such lists compares them element by element, so two floors match only if
    /// every room has the same centre and size in the same order.
    /// </summary>
    static List<(Vector3, Vector3)> Layout(LocalDungeonData floor) => floor._Rooms.Select(r => (r.Center, r.Size)).ToList();

    /// <summary>
    /// Only x and z change; the player keeps his own height.
    /// </summary>
    void Place(Vector3 at) => Player.transform.position = new Vector3(at.x, Player.transform.position.y, at.z);

    [Fact]
    public void TheHubPortalLeadsToAFloorFromItsSeed()
    {
        // The first DistortPortal found is used. Interact is pressed two frames after the player
        // is moved onto it.
        Player.transform.position = Object.FindObjectOfType<DistortPortal>().transform.position;
        Engine.Step(2);
        Press("Interact");
        // Waits up to 200 frames for the active scene to change, then checks that scene by name.
        for (int i = 0; i < 200 && SceneManager.GetActiveScene().buildIndex != DungeonScene.BuildIndex; i++) Engine.Step(1);
        Assert.Equal("_Dungeon", SceneManager.GetActiveScene().name);
        // The seed is written after the scene loads, just as Enter does, so this floor can be
        // compared with Enter(Seed) further down.
        SeedManager.seed = Seed;
        SeedManager.seedindex = 0;
        for (int i = 0; i < 400 && !Floor.DungeonBuildComplete; i++) Engine.Step(1);
        Assert.True(Floor.DungeonBuildComplete);
        Engine.Step(400);
        List<(Vector3, Vector3)> first = Layout(Floor);
        Assert.Same(Floor.StartingRoom, Floor.CurrentRoom);
        Assert.True(Floor.StartingRoom._Cell.Bounds.Contains_Float(Player.transform.position.x / 5f, Player.transform.position.z / 5f));
        Assert.NotEmpty(Floor._Doors);

        // The same seed must give back the same layout, and Seed + 1 a different one.
        Assert.Equal(first, Layout(Enter(Seed)));
        Assert.NotEqual(first, Layout(Enter(Seed + 1)));
    }

    [Fact]
    public void AFloorWithAnUnreachableRoomOrTooFewRoomsIsRebuilt()
    {
        List<(Vector3, Vector3)> seeded = Layout(Enter(Seed));
        // The boss room's centre in the unblocked floor, where the block is put next.
        Vector3 boss = Floor.EndingRoom.Center;

        // a block round the boss room's centre: no path reaches it
        Enter(Seed, () =>
        {
            // A 20 by 4 by 20 box collider is placed during beforeBuild, so it stands while the
            // floor is built. The floor that comes out must differ from the seeded layout.
            GameObject rockfall = SceneWiring.Create("Rockfall", typeof(BoxCollider));
            rockfall.GetComponent<BoxCollider>().size = new Vector3(20, 4, 20);
            rockfall.transform.position = boss;
            rockfall.SetActive(true);
        });
        Assert.NotEqual(seeded, Layout(Floor));

        // The first entry's x is set to one more than the seeded room count, so the rebuilt floor
        // must hold more rooms. The old value goes back in finally because the asset is shared.
        Vector2 limits = Track.RoomLimits[0];
        Track.RoomLimits[0] = new Vector2(seeded.Count + 1, 99);
        try
        {
            Assert.True(Enter(Seed)._Rooms.Count > seeded.Count);
        }
        finally { Track.RoomLimits[0] = limits; }
    }

    [Fact]
    public void RoomsAreTypedByPlaceSizeAndConnections()
    {
        LocalDungeonData floor = Enter(Seed);
        // The first room is the start and the last the boss, there is exactly one shop and no room
        // is left as None. A room starts cleared exactly when it is neither Enemy nor Abberant.
        Assert.Equal(RoomTypes.Starting, floor._Rooms[0]._Type);
        Assert.Equal(RoomTypes.Boss, floor._Rooms.Last()._Type);
        Assert.Single(floor._Rooms, r => r._Type == RoomTypes.Shop);
        Assert.DoesNotContain(floor._Rooms, r => r._Type == RoomTypes.None);
        Assert.All(floor._Rooms, r => Assert.Equal(r._Type != RoomTypes.Enemy && r._Type != RoomTypes.Abberant, r.isCleared));
        // the treasure room goes to a small dead end, else to a small room between two others, else to any
        for (int seed = 1; seed <= 8; seed++)
        {
            // For each of the seeds 1 to 8, only rooms other than the start, boss and shop can
            // hold the treasure.
            List<Room> rooms = Enter(seed)._Rooms.Where(r => r._Type != RoomTypes.Starting && r._Type != RoomTypes.Boss && r._Type != RoomTypes.Shop).ToList();
            // A room is small with the given number of fixed connections if it has exactly that
            // many and is under 25 wide. For example, a room 20 wide with one connection is a
            // small dead end.
            bool Small(Room r, int links) => r._Cell.FixedRoomConnections.Count == links && r.Size.x < 25;
            if (rooms.Any(r => Small(r, 1)))
                Assert.Contains(rooms, r => r._Type == RoomTypes.Treasure && Small(r, 1));
            else if (rooms.Any(r => Small(r, 2)))
                Assert.Contains(rooms, r => r._Type == RoomTypes.Treasure && Small(r, 2));
            // Whatever the shapes, at least one treasure room must exist.
            Assert.Contains(rooms, r => r._Type == RoomTypes.Treasure);
        }

        // with treasure for every room left, the bigger and busier rooms get it too
        floor = Enter(Seed);
        int count = floor._Rooms.Count;
        List<int> treasure = Track.TreasureNums, shrines = Track.ShrineNums;
        // Asking for count - 3 treasure rooms and no shrines fills every middle room. For example,
        // 10 rooms leave 8 between the start and the boss; 7 of them get treasure and the last is
        // the shop.
        Track.TreasureNums = new List<int> { count - 3 };
        Track.ShrineNums = new List<int> { 0 };
        try
        {
            Assert.All(Enter(Seed)._Rooms.Skip(1).Take(count - 2), r => Assert.Contains(r._Type, new[] { RoomTypes.Treasure, RoomTypes.Shop }));
        }
        finally { Track.TreasureNums = treasure; Track.ShrineNums = shrines; }
    }

    [Fact]
    public void WallsHoldThePlayerInARoomButForItsDoorwaysWhichLockBehindHimInAnEnemyRoomThatSpawnsItsGroup()
    {
        LocalDungeonData floor = EnterFloor(Seed);
        Room start = floor.StartingRoom, room = RoomOf(RoomTypes.Enemy);
        // While the player is still in the start room, every door's collider is off.
        Assert.All(floor._Doors, d => Assert.False(d.GetComponent<BoxCollider>().enabled));
        // Picks the first of the four axis directions along which no door of the start room sits
        // at the wall. A door counts if it lies inside the room within 0.5 and its offset from the
        // centre along d is more than half the room's extent along d, less 0.5. Abs keeps that
        // extent positive for the negative directions.
        Vector3 side = new[] { Vector3.forward, Vector3.back, Vector3.right, -Vector3.right }.First(d => !floor._Doors.Any(door =>
            Inside(start, door.transform.position, 0.5f) && Vector3.Dot(door.transform.position - start.Center, d) > Mathf.Abs(Vector3.Dot(start.Size, d)) / 2 - 0.5f));
        Program.WalkTo(pad, start.Center + side * 100);   // the stick held towards a side with no door
        // The player is still inside after pushing at that wall.
        Assert.True(Inside(start, Player.transform.position));

        Program.WalkTo(pad, start.Center);
        // The path is taken before walking in; its last point outside the room marks the doorway
        // he used.
        List<Vector3> way = PathInto(room);
        WalkInto(room);

        Assert.Same(room, floor.CurrentRoom);
        // Entering an enemy room turns on every door collider, and the live enemies equal the
        // room's group in number.
        Assert.All(floor._Doors, d => Assert.True(d.GetComponent<BoxCollider>().enabled));
        Assert.Equal(room._Enemies.Count, EnemySpawnManager.AvailableEnemies.Count);
        Assert.NotEmpty(EnemySpawnManager.AvailableEnemies);
        Assert.False(room.isCleared);
        Program.WalkTo(pad, way.Last(p => !Inside(room, p)));   // back out by the doorway it came in
        // He is still inside, because the doorway behind him is now shut.
        Assert.True(Inside(room, Player.transform.position));
    }

    [Fact]
    public void TheBossPortalTakesThePlayersToTheLair()
    {
        LocalDungeonData floor = Enter(Seed, waitForFadeIn: true);
        // Exactly one portal has loadNextLevel false, and it stands at the boss room's x to three
        // decimals.
        DistortPortal portal = Object.FindObjectsOfType<DistortPortal>().Single(p => !p.loadNextLevel);
        Assert.Equal(floor.EndingRoom.Center.x, portal.transform.position.x, 3);

        Place(portal.transform.position);
        Engine.Step(2);
        Press("Interact");
        // 80 frames after the press, the player must be within one decimal of the lair teleport
        // point in x and z.
        Engine.Step(80);

        Vector3 lair = BossSpawnManager.instance.GetDebugBossLairTeleport().position;
        Assert.Equal(lair.x, Player.transform.position.x, 1);
        Assert.Equal(lair.z, Player.transform.position.z, 1);
        Assert.Contains(BossLair.instance.curBoss, new[] { BossLair.BossType.Worm, BossLair.BossType.Dragon });
    }

    [Fact]
    public void TrapsHurtThePlayersInTheirRoom()
    {
        LocalDungeonData floor = Enter(Seed, waitForFadeIn: true);
        Room room = floor._Rooms.First(r => r._Type == RoomTypes.Enemy);
        PlayerManager manager = PlayersManagementSystem.instance.GetPlayerManager(0);
        // Health and shield are summed, so a trap's hit counts whether it takes shield or health.
        int life = manager.Health + manager.Shield;

        Place(room.Center);
        Engine.Step(60);

        Assert.True(manager.Health + manager.Shield < life);
    }

    [Fact]
    public void TeleportersAndTheRecallPortalMoveThePlayer()
    {
        LocalDungeonData floor = Enter(Seed, waitForFadeIn: true);
        Vector3 start = Player.transform.position;
        // Two Recalls, with the player moved to the second room in between, must bring him back to
        // where the floor put him.
        Press("Recall");
        Engine.Step(30);
        Place(floor._Rooms[1].Center);
        Engine.Step(2);
        Press("Recall");
        Engine.Step(30);
        Assert.Equal(start.x, Player.transform.position.x, 2);
        Assert.Equal(start.z, Player.transform.position.z, 2);

        // The check comes straight after the press, with no frames stepped beyond those Press
        // itself takes.
        Place(Object.FindObjectOfType<DungeonTeleporter>().transform.position);   // in the boss room
        Engine.Step(2);
        Press("Interact");
        Vector3 lair = BossSpawnManager.instance.GetDebugBossLairTeleport().position;
        Assert.Equal(lair.x, Player.transform.position.x, 1);
        Assert.Equal(lair.z, Player.transform.position.z, 1);
    }

    [Fact]
    public void TheBossTeleporterTakesBothCoopPlayersToTheLair()
    {
        // Only the first player presses, while the second stays at the start; the second must
        // still end up at the lair.
        PlayersManagementSystem.instance.StartCoop();     // the co-op NPC's yes
        Engine.Step(10);
        Enter(Seed, waitForFadeIn: true);
        PlayerController second = PlayersManagementSystem.instance.GetPlayerController(1);

        Place(Object.FindObjectOfType<DungeonTeleporter>().transform.position);   // in the boss room, player 2 left at the start
        Engine.Step(2);
        Press("Interact");
        Vector3 lair = BossSpawnManager.instance.GetDebugBossLairTeleport().position;
        Assert.Equal(lair.x, second.transform.position.x, 1);
        Assert.Equal(lair.z, second.transform.position.z, 1);
    }

    [Fact]
    public void TheSecondCoopPlayerAloneAtTheBossTeleporterTakesBothToTheLair()
    {
        PlayersManagementSystem.instance.StartCoop();
        Engine.Step(10);
        Enter(Seed, waitForFadeIn: true);
        PlayerController second = PlayersManagementSystem.instance.GetPlayerController(1);
        Rewired.Player secondPad = Rewired.ReInput.players.GetPlayer(1);

        Vector3 teleporter = Object.FindObjectOfType<DungeonTeleporter>().transform.position;
        // Only the second player stands on the teleporter; the first must not be touching it.
        second.transform.position = new Vector3(teleporter.x, second.transform.position.y, teleporter.z);
        Engine.Step(2);
        Assert.False(Player.isTouchingDungeonTeleporter);
        // The second pad holds Interact for one frame and then lets go, and the first player must
        // be carried to the lair.
        secondPad.SetActionState("Interact", true, 1f);
        Engine.Step(1);
        secondPad.SetActionState("Interact", false, 0f);
        Engine.Step(2);
        Vector3 lair = BossSpawnManager.instance.GetDebugBossLairTeleport().position;
        Assert.Equal(lair.x, Player.transform.position.x, 1);
        Assert.Equal(lair.z, Player.transform.position.z, 1);
    }
}
