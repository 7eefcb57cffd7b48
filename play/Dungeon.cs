// The dungeon scene (build index 1, "_Dungeon") as Unity loads it: the floor's object (LocalDungeonData driving Dungeon Architect, with
// its marker emitters and A* seeker), the enemy, environment and boss-lair managers, A*, the end-of-run stage (EndGame.cs), and the
// managers every scene holds (Hub.Managers).
using System.Linq;
using DungeonArchitect;
using DungeonArchitect.Builders.Grid;
using DungeonData;
using UnityEngine;

public static class DungeonScene
{
    public const int BuildIndex = 1;

    /// <summary>Builds the dungeon scene whenever the game loads build index 1.</summary>
    public static void Register() => SceneWiring.OnLoad(BuildIndex, Load);

    public static void Load()
    {
        EnemyGroups.Managers("DungeonManagers");
        GameObject lair = BossLairScene.Create(typeof(TombsSealEvents));
        BossLairScene.TombsSeal(lair.GetComponent<TombsSealEvents>());
        lair.transform.position = new Vector3(0, 0, -400);   // the boss lair, away from the floor
        lair.SetActive(true);
        Hub.Managers();
        EndGameStage.Load();
        Floor().SetActive(true);
    }

    /// <summary>The floor's object, inactive: LocalDungeonData driving Dungeon Architect, with its marker emitters.</summary>
    public static GameObject Floor()
    {
        GameObject floor = SceneWiring.Create("LocalDungeonData", typeof(Dungeon), typeof(GridDungeonConfig), typeof(GridDungeonModel), typeof(GridDungeonBuilder),
            typeof(PooledDungeonSceneProvider), typeof(MarkerEmitterEmptySpace), typeof(LocalDungeonData), typeof(MarkerEmitterRoomTypes));
        floor.GetComponent<GridDungeonConfig>().GridCellSize = new Vector3(5, 2, 5);   // rooms 10 to 40 wide, in steps of 5
        MarkerEmitterRoomTypes markers = floor.GetComponent<MarkerEmitterRoomTypes>();
        markers.MarkerName_RoomLayout = "RoomLayout";
        markers.MarkerName_Treasure = "TreasureRoom";
        markers.MarkerName_Abberant = "AbberantRoom";
        markers.MarkerName_Shrine = "ShrineRoom";
        markers.MarkerName_Boss = "BossRoom";
        return floor;
    }
}
