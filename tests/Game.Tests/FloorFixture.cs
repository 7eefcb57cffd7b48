using System.Collections.Generic;
using System.Linq;
using DungeonArchitect.Builders.Grid;
using DungeonData;
using PlayerData;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>A floor of the dungeon scene as the hub's portal leads to it (build index 1, built by play/), at a fixed seed, track and
/// difficulty, past its fade-in (the player walks into the hub's portal and interacts); the player walks with the stick along the corridors from room to room.</summary>
public abstract class FloorTest : HubTest
{
    /// <summary>
    /// Always the current floor's LocalDungeonData instance, so it follows whichever floor was last
    /// built.
    /// </summary>
    protected LocalDungeonData Floor => LocalDungeonData.instance;

    protected LocalDungeonData EnterFloor(int seed = 1234, PlayerDataManager.TrackTypes track = PlayerDataManager.TrackTypes.Forest,
        PlayerDataManager.DifficultyTypes difficulty = PlayerDataManager.DifficultyTypes.Easy)
    {
        // Track and difficulty are set before the portal is used, so the floor built beyond it
        // takes them.
        PlayerDataManager._CurrentTrack = track;
        PlayerDataManager._CurrentDifficulty = difficulty;
        PlayerManager.BossActivated = false;
        PlayersManagementSystem.instance.SaveStats();   // the players' health and shield carried into the run, as the hub's portal keeps them
        DungeonScene.Register();
        Player.transform.position = Object.FindObjectOfType<DistortPortal>().transform.position;
        // Two frames let the portal see the player standing in it before Interact is pressed.
        Engine.Step(2);
        Press("Interact");
        // Waits at most 200 frames for the dungeon scene. Running out does not fail here, and the
        // steps below go on regardless.
        for (int i = 0; i < 200 && SceneManager.GetActiveScene().buildIndex != DungeonScene.BuildIndex; i++) Engine.Step(1);
        // The seed and its index are set only once the dungeon scene is active and before the
        // build is awaited.
        SeedManager.seed = seed;
        SeedManager.seedindex = 0;
        // Allows up to 2000 frames for the build, then 400 more to get past the fade-in.
        for (int i = 0; i < 2000 && !Floor.DungeonBuildComplete; i++) Engine.Step(1);
        Engine.Step(400);
        return Floor;
    }

    /// <summary>
    /// Throws if the floor has no room of that type.
    /// </summary>
    protected Room RoomOf(RoomTypes type) => Floor._Rooms.First(r => r._Type == type);

    /// <summary>Whether the point lies within the room's bounds on the ground, widened by the margin.</summary>
    protected static bool Inside(Room room, Vector3 p, float margin = 0f) =>
        Mathf.Abs(p.x - room.Center.x) <= room.Size.x / 2 + margin && Mathf.Abs(p.z - room.Center.z) <= room.Size.z / 2 + margin;

    /// <summary>Walks from the current room into the room through corridors and cleared rooms, tile by tile where no wall, door or cover
    /// stands between two tiles' middles.</summary>
    protected void WalkInto(Room room)
    {
        foreach (Vector3 tile in PathInto(room)) Program.WalkTo(pad, tile);
    }

    /// <summary>The middles of the tiles from the player's tile into the room's middle one, or null if no way leads there.</summary>
    protected List<Vector3> PathInto(Room room)
    {
        GridDungeonModel model = Object.FindObjectOfType<GridDungeonModel>();
        Vector3 size = model.Config.GridCellSize;
        // Maps a tile to its world middle. With a cell size of 5, tile (2, 3) has its middle at
        // (12.5, 1, 17.5).
        Vector3 Middle((int x, int z) t) => new Vector3((t.x + 0.5f) * size.x, 1f, (t.z + 0.5f) * size.z);
        // The test uses cell bounds in grid units. A room cell counts only if it is the target
        // room, a cleared room or the current room, so the walk never crosses an uncleared room.
        bool Open((int x, int z) t) => model.Cells.Any(c => c.Bounds.Contains_Float(t.x + 0.5f, t.z + 0.5f)
            && (c.CellType != CellType.Room || c == room._Cell || Floor._Rooms.Any(r => r._Cell == c && (r.isCleared || r == Floor.CurrentRoom))));
        Vector3 p = Player.transform.position;
        (int x, int z) start = ((int)System.Math.Floor(p.x / size.x), (int)System.Math.Floor(p.z / size.z));
        var goal = (room._Cell.Center.x, room._Cell.Center.z);
        // The start maps to itself so the walk back along the path stops there.
        var from = new Dictionary<(int, int), (int, int)> { [start] = start };
        var queue = new Queue<(int x, int z)>(new[] { start });
        // The search is breadth-first, so the path found has the fewest tiles, and it stops as
        // soon as the goal is reached.
        while (queue.Count > 0 && !from.ContainsKey(goal))
        {
            var t = queue.Dequeue();
            // A step is taken only if a sphere of radius 0.6, swept between the two middles, hits
            // nothing on layers 9 and 29 (512 is 1 << 9).
            foreach (var n in new[] { (t.x + 1, t.z), (t.x - 1, t.z), (t.x, t.z + 1), (t.x, t.z - 1) })
                if (!from.ContainsKey(n) && Open(n) && !Physics.SphereCast(Middle(t), 0.6f, Middle(n) - Middle(t), out _, (Middle(n) - Middle(t)).magnitude, 512 | 1 << 29))
                { from[n] = t; queue.Enqueue(n); }
        }
        if (!from.ContainsKey(goal)) return null;
        var path = new List<Vector3>();
        // The path leaves out the start tile and ends on the goal. If the player already stands on
        // the goal tile, the path is empty, not null.
        for (var t = goal; !t.Equals(start); t = from[t]) path.Insert(0, Middle(t));
        return path;
    }
}
