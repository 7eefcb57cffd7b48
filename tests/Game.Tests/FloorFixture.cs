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
    protected LocalDungeonData Floor => LocalDungeonData.instance;

    protected LocalDungeonData EnterFloor(int seed = 1234, PlayerDataManager.TrackTypes track = PlayerDataManager.TrackTypes.Forest,
        PlayerDataManager.DifficultyTypes difficulty = PlayerDataManager.DifficultyTypes.Easy)
    {
        PlayerDataManager._CurrentTrack = track;
        PlayerDataManager._CurrentDifficulty = difficulty;
        PlayerManager.BossActivated = false;
        PlayersManagementSystem.instance.SaveStats();   // the players' health and shield carried into the run, as the hub's portal keeps them
        DungeonScene.Register();
        Player.transform.position = Object.FindObjectOfType<DistortPortal>().transform.position;
        Engine.Step(2);
        Press("Interact");
        for (int i = 0; i < 200 && SceneManager.GetActiveScene().buildIndex != DungeonScene.BuildIndex; i++) Engine.Step(1);
        SeedManager.seed = seed;
        SeedManager.seedindex = 0;
        for (int i = 0; i < 2000 && !Floor.DungeonBuildComplete; i++) Engine.Step(1);
        Engine.Step(400);
        return Floor;
    }

    protected Room RoomOf(RoomTypes type) => Floor._Rooms.First(r => r._Type == type);

    /// <summary>Walks from the current room into the room through corridors and cleared rooms, by the middle of each edge the path crosses.</summary>
    protected void WalkInto(Room room)
    {
        GridDungeonModel model = Object.FindObjectOfType<GridDungeonModel>();
        var from = new Dictionary<Cell, Cell> { [Floor.CurrentRoom._Cell] = null };
        var queue = new Queue<Cell>(new[] { Floor.CurrentRoom._Cell });
        while (queue.Count > 0 && !from.ContainsKey(room._Cell))
        {
            Cell c = queue.Dequeue();
            foreach (Cell n in c.AdjacentCells.OrderBy(i => i).Select(model.GetCell))
                if (!from.ContainsKey(n) && (n.CellType != CellType.Room || n == room._Cell || Floor._Rooms.Any(r => r._Cell == n && r.isCleared))) { from[n] = c; queue.Enqueue(n); }
        }
        var path = new List<Cell>();
        for (Cell c = room._Cell; c != null; c = from[c]) path.Insert(0, c);
        Vector3 size = model.Config.GridCellSize;
        for (int i = 1; i < path.Count; i++)
        {
            Program.WalkTo(pad, Vector3.Scale(SharedEdgeMiddle(path[i - 1].Bounds, path[i].Bounds), size));
            Program.WalkTo(pad, Vector3.Scale(path[i].CenterF, size));
        }
    }

    static Vector3 SharedEdgeMiddle(DungeonArchitect.Rectangle a, DungeonArchitect.Rectangle b)
    {
        float x0 = Mathf.Max(a.Location.x, b.Location.x), x1 = Mathf.Min(a.Location.x + a.Size.x, b.Location.x + b.Size.x);
        float z0 = Mathf.Max(a.Location.z, b.Location.z), z1 = Mathf.Min(a.Location.z + a.Size.z, b.Location.z + b.Size.z);
        return new Vector3((x0 + x1) / 2f, 0, (z0 + z1) / 2f);
    }
}
