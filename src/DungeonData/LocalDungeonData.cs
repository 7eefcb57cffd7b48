/*
 * Turns a generated grid dungeon into gameplay data and then runs the rooms during play. Start
 * picks the track's data and a difficulty index, then RebuildDungeon seeds and builds the dungeon.
 * The layout callback sorts rooms into starting, boss, shop, treasure, Abberant, shrine and enemy
 * types and groups hallway cells. The post-build callback collects doors, places the boss portal
 * and merges map pieces registered through AddOverlayMapObject. It then runs CheckDungeonReroll,
 * which rerolls the dungeon if the room count or pathfinding fails. After setup, PlayerMoveRoom,
 * ForceRoomLock and RoomCleared use _Rooms, _HallwayGroups, gridModel and CurrentRoom to reveal
 * the map, lock doors, spawn enemies and rescan the A* grid.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Enemies;
using UnityEngine;
using DungeonArchitect;
using DungeonArchitect.Builders.Grid;
using DungeonArchitect.Graphs;
using Pathfinding;
using PlayerData;
using Random = UnityEngine.Random;

#endregion

namespace DungeonData
{
    /// <summary>
    /// Dungeon Architect calls OnPostDungeonLayoutBuild and OnPostDungeonBuild on this listener,
    /// and every later step reads the room and hallway lists those callbacks fill.
    /// </summary>
    public class LocalDungeonData : DungeonEventListener
    {
        #region GameData

        /// <summary>
        /// Holds one DungeonTrackData per track, and Start copies one of them into Data.
        /// </summary>
        public GameData gameData;
        /// <summary>
        /// Chosen in Start from the current track. If no case matches, it keeps its serialized
        /// value, and the lists below keep theirs when it is null.
        /// </summary>
        public DungeonTrackData Data;
        /// <summary>
        /// Theme graphs indexed by DungeonDifficulty. Start places exactly one entry from this list
        /// and one from _LayoutThemes into the dungeon.
        /// </summary>
        public List<Graph> _Themes = new List<Graph>();
        public List<Graph> _LayoutThemes = new List<Graph>();
        public List<Room> _Rooms = new List<Room>();
        public Vector3 StartingLocation;

        public List<Hallway> _Hallways = new List<Hallway>();
        public List<HallwayGroup> _HallwayGroups = new List<HallwayGroup>();
        public List<DoorObj> _Doors = new List<DoorObj>();

        /// <summary>
        /// NumCells for the grid builder, indexed by DungeonDifficulty, so the difficulty changes
        /// how many cells the dungeon gets before rooms are formed.
        /// </summary>
        public List<int> _CellNums = new List<int>();

        /// <summary>
        /// Per difficulty, x is the minimum and y the maximum room count that CheckDungeonReroll
        /// accepts, both inclusive.
        /// </summary>
        public List<Vector2> _RoomLimits = new List<Vector2>();

        /// <summary>
        /// Guaranteed counts per difficulty for treasure, Abberant and shrine rooms. SetRoomTypes
        /// stops early if it runs out of candidate rooms.
        /// </summary>
        public List<int> _TreasureNums = new List<int>();
        public List<int> _AbberantNums = new List<int>();
        public List<int> _ShrineNums = new List<int>();
        /// <summary>
        /// Bonus values are percentage thresholds that SetRoomTypes tests against a roll from 0 to
        /// 100, stacked treasure first, then Abberant, then shrine.
        /// </summary>
        public List<int> _BonusTreasureNums = new List<int>();
        public List<int> _BonusAbberantNums = new List<int>();
        public List<int> _BonusShrineNums = new List<int>();

        /// <summary>
        /// Set from the sum of the smallest and largest room-centre coordinate on each axis, with
        /// zero included in both, first in GetDungeonCenter and again in CheckDungeonReroll.
        /// </summary>
        [HideInInspector]
        public Vector3 DungeonCenter;

        [HideInInspector]
        public float DungeonWidth;

        [HideInInspector]
        public float DungeonDepth;

        /// <summary>
        /// Parent objects for the merged overlay meshes. RerollDungeon empties both before a
        /// rebuild, so merged map objects do not pile up across rerolls.
        /// </summary>
        public GameObject OverlayMap_Ground;
        public GameObject OverlayMap_Walls;

        /// <summary>
        /// Moved to the starting room and used to path to every other room as a reachability check.
        /// It is deactivated once the dungeon passes.
        /// </summary>
        public Seeker seeker;

        [HideInInspector]
        public Room StartingRoom;

        [HideInInspector]
        public Room EndingRoom;

        /// <summary>
        /// The boss-room portal from the last build. OnPostDungeonBuild destroys it before placing
        /// a new one, so only one exists after a reroll.
        /// </summary>
        private GameObject _BossTeleporter;

        /// <summary>
        /// The room the players are in. Set to StartingRoom after each build and updated by
        /// PlayerMoveRoom and ForceRoomLock. RoomCleared marks this room cleared.
        /// </summary>
        [HideInInspector]
        public Room CurrentRoom;

        [HideInInspector]
        public EntryRoom bossPortalEntryRoom;

        /// <summary>
        /// Static so other classes can read the room count of the last layout. It is set before
        /// rooms are typed.
        /// </summary>
        public static int TotalRooms;

        public List<HallwayPiece> _Pieces = new List<HallwayPiece>();

        /// <summary>
        /// Becomes true only after CheckDungeonReroll has passed the room-count and path checks and
        /// set up enemies, pools and shrines.
        /// </summary>
        [HideInInspector]
        public bool DungeonBuildComplete = false;

        /// <summary>
        /// CheckDungeonReroll returns at once, without checking or finishing setup, once
        /// rebuildCount reaches this value.
        /// </summary>
        public static readonly int REBUILDLIMIT = 100;
        /// <summary>
        /// Assigned in Awake, so it is only valid after this component has woken.
        /// </summary>
        public static LocalDungeonData instance { get; private set; }

        #endregion

        public Material _MapGroundMaterial;
        public Material _MapWallMaterial;

        /// <summary>
        /// If assigned, OnPostDungeonLayoutBuild builds terrain from the grid model before rooms
        /// are read.
        /// </summary>
        [HideInInspector]
        public LandscapeTransformerGrid _CurrentLandscape;

        private Dungeon _Dungeon;
        /// <summary>
        /// The grid model of the last layout. All world-to-cell conversions in this class divide by
        /// its GridCellSize.
        /// </summary>
        private GridDungeonModel gridModel;

        private AstarPath astarPath;
        /// <summary>
        /// The first graph of the active AstarPath. It is resized either to the whole dungeon for
        /// the reachability check or to a single room for combat.
        /// </summary>
        private GridGraph gridGraph;

        [HideInInspector]
        public MarkerEmitterEmptySpace emptySpaceEmitter;

        public bool isTutorial = false;

        /// <summary>
        /// These three are reset to false, false and zero at the start of every rebuild.
        /// </summary>
        public bool Medical;
        public int Wanderer;
        public bool Guide;

        /// <summary>
        /// Filled in OnPostDungeonBuild. PlayerMoveRoom and ForceRoomLock index it by player
        /// number, so it must be filled before either is called.
        /// </summary>
        private GameObject[] _Players;
        /// <summary>
        /// The room centre the current reachability path targets. OnPathComplete measures the
        /// path's end against it.
        /// </summary>
        private Vector3 curEndPoint;
        /// <summary>
        /// Counts rerolls since this component started. Only RerollDungeon increases it, and
        /// nothing here resets it.
        /// </summary>
        private int rebuildCount;
        /// <summary>
        /// A handshake between CheckDungeonReroll and OnPathComplete. The coroutine clears it,
        /// starts a path and waits until the callback sets it.
        /// </summary>
        private bool dungeonCheckCanGo;

        /// <summary>
        /// Used as the index into every per-difficulty list. Start derives it from the player's
        /// difficulty with a per-track offset.
        /// </summary>
        public PlayerDataManager.DifficultyTypes DungeonDifficulty;


        #region Setup

        /// <summary>
        /// Resets Unity's global random state to the same seed every time. The draw after each call
        /// therefore depends only on its range, not on earlier draws.
        /// </summary>
        private void SetSeed()
        {
            // Seed plus seedindex. RebuildDungeon builds the dungeon config seed from the same
            // sum, so layout and room typing follow the same value.
            Random.seed = SeedManager.seed + SeedManager.seedindex;
        }

        private void Awake()
        {
            // Sets the singleton and caches the Dungeon and empty-space emitter on this object.
            // Start uses _Dungeon right away.
            instance = this;
            _Dungeon = GetComponent<Dungeon>();
            emptySpaceEmitter = GetComponent<MarkerEmitterEmptySpace>();

            SeedManager.SetSeed();
        }

        private void Update()
        {
        }

        /// <summary>
        /// In tutorial mode nothing is built. Otherwise this picks the data, installs two themes,
        /// binds the A* graph and starts the first build.
        /// </summary>
        private void Start()
        {
            if (isTutorial)
                return;

            // Forest uses the player difficulty as is, Coastal subtracts 2 and Mountain 3. For
            // example, an underlying difficulty value of 3 on Coastal gives index 1 into every
            // per-difficulty list.
            switch (PlayerDataManager._CurrentTrack)
            {
                case PlayerDataManager.TrackTypes.Forest:
                    Data = gameData.ForestDungeon;
                    DungeonDifficulty = PlayerDataManager._CurrentDifficulty;
                    break;
                case PlayerDataManager.TrackTypes.Coastal:
                    Data = gameData.CoastalDungeon;
                    DungeonDifficulty = PlayerDataManager._CurrentDifficulty - 2;
                    break;
                case PlayerDataManager.TrackTypes.Mountain:
                    Data = gameData.MountainDungeon;
                    DungeonDifficulty = PlayerDataManager._CurrentDifficulty - 3;
                    break;
            }

            // Copies list references, not contents, so the per-difficulty lists read below are the
            // asset's own lists.
            if (Data != null)
            {
                _Themes = Data.Themes;
                _LayoutThemes = Data.LayoutThemes;
                _CellNums = Data.CellNums;
                _RoomLimits = Data.RoomLimits;
                _TreasureNums = Data.TreasureNums;
                _AbberantNums = Data.AbberantNums;
                _ShrineNums = Data.ShrineNums;
                _BonusTreasureNums = Data.BonusTreasureNums;
                _BonusAbberantNums = Data.BonusAbberantNums;
                _BonusShrineNums = Data.BonusShrineNums;
            }

            // The dungeon ends up with exactly two themes, both picked by the same difficulty
            // index.
            _Dungeon.dungeonThemes.Clear();
            _Dungeon.dungeonThemes.Add(_Themes[(int) DungeonDifficulty]);
            _Dungeon.dungeonThemes.Add(_LayoutThemes[(int) DungeonDifficulty]);

            if (EnvironmentManager.instance)
            {
                EnvironmentManager.instance.SetEnvironment(PlayerDataManager._CurrentTrack);
            }

            astarPath = AstarPath.active;
            // Assumes graph 0 is a GridGraph. CheckDungeonReroll and SetAstar both resize it.
            gridGraph = AstarPath.active.graphs[0] as GridGraph;

            StartCoroutine(RebuildDungeon());
        }

        /// <summary>
        /// Resets shrine and per-run flags, tears down the old dungeon and waits a frame. It then
        /// applies the seed and cell count and calls Build, which drives the two listener
        /// callbacks.
        /// </summary>
        private IEnumerator RebuildDungeon()
        {
            Shrines.ShrineManager.SetShrineList();
            Medical = false;
            Guide = false;
            Wanderer = 0;

            if (_Dungeon != null)
            {
                _Dungeon.DestroyDungeon();

                // Destroyed objects are only removed at the end of the frame, so this wait lets
                // the old dungeon go before the new one is built.
                yield return 0;

                var config = _Dungeon.Config;

                if (config != null)
                {
                    // Uses the same seed sum as SetSeed, so a reroll gives a new layout only if
                    // SeedManager.SetSeed has changed that sum.
                    config.Seed = (uint) (SeedManager.seed + SeedManager.seedindex);
                    var gridConfig = config as GridDungeonConfig;
                    // The cell count comes from the difficulty index. Fewer cells tend to give
                    // fewer rooms, which CheckDungeonReroll then checks against _RoomLimits.
                    gridConfig.NumCells = _CellNums[(int) DungeonDifficulty];

                    _Dungeon.Build();
                }

                // Runs after Build returns, so the weapon manager sees the new dungeon's data.
                WeaponCreationManager.instance.DungeonSetupData();
            }
        }

        //build was wrong, so do it again
        private void RerollDungeon()
        {
            // The count is raised before rebuilding, so the REBUILDLIMIT check in the next
            // CheckDungeonReroll sees this attempt.
            rebuildCount++;
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and each child is reached by index.
            for (var a = 0; a < OverlayMap_Ground.transform.childCount; a++)
            {
                Destroy(OverlayMap_Ground.transform.GetChild(a).gameObject);
            }
            for (var a = 0; a < OverlayMap_Walls.transform.childCount; a++)
            {
                Destroy(OverlayMap_Walls.transform.GetChild(a).gameObject);
            }

            // Clears weapon state from the failed build before the new seed is drawn and the
            // dungeon rebuilt.
            if (WeaponCreationManager.instance)
            {
                WeaponCreationManager.instance.ResetWeaponTypes();
                WeaponCreationManager.instance.ReaperExists = false;
            }
            SeedManager.SetSeed();
            StartCoroutine(RebuildDungeon());
        }

        #endregion

        #region Dungeon Setup

        public override void OnPostDungeonLayoutBuild(Dungeon dungeon, DungeonModel model)
        {
            // Clearing first keeps rooms, hallways and doors from a previous build or reroll from
            // mixing with the new layout.
            _Rooms.Clear();
            _Hallways.Clear();
            _HallwayGroups.Clear();
            _Pieces.Clear();
            _Doors.Clear();

            gridModel = model as GridDungeonModel;
            // For any non-grid model, the lists stay empty and no rooms or hallways are set.
            if (gridModel == null)
            {
                return;
            }

            if (_CurrentLandscape != null)
            {
                _CurrentLandscape.BuildTerrain(gridModel);
            }

            // Rooms must be typed before StartingRoom is read on the next line. SetRooms is what
            // assigns StartingRoom.
            SetRooms();
            SetHallways();

            StartingLocation = StartingRoom.Center;

            // Sets the centre and size from the new rooms, for use before CheckDungeonReroll
            // recomputes them.
            GetDungeonCenter();
        }

        /// <summary>
        /// Turns each grid room into a Room with world-space centre and size. Index 0 becomes
        /// Starting, the last index becomes Boss and a random middle index becomes Shop. The rest
        /// are sorted into candidate pools for SetRoomTypes, and anything left untyped becomes
        /// Enemy.
        /// </summary>
        private void SetRooms()
        {
            var roomIds = gridModel.GetRoomIDs();
            TotalRooms = roomIds.Length;

            SetSeed();
            // Integer Random.Range excludes the upper bound, so with 8 rooms shopNum falls in 1 to
            // 6 and never hits the start or boss index. With 2 rooms the range collapses to 1, and
            // since the Shop assignment runs last, the final room ends up typed Shop.
            var shopNum = Random.Range(1, TotalRooms - 1);
            var SingleRooms = new List<Room>();
            var DoubleRooms = new List<Room>();
            var OtherRooms = new List<Room>();
            for (var i = 0; i < roomIds.Length; i++)
            {
                var tempCell = gridModel.GetCell(roomIds[i]);

                var roomy = new Room();
                // Cell-space centre multiplied per axis by the cell size gives world units. For
                // example, a centre x of 4.5 with a cell size of 4 gives 18.
                roomy.Center = new Vector3(tempCell.CenterF.x*gridModel.Config.GridCellSize.x, tempCell.CenterF.y*gridModel.Config.GridCellSize.y,
                    tempCell.CenterF.z*gridModel.Config.GridCellSize.z);
                roomy.Size = tempCell.Bounds.Size*gridModel.Config.GridCellSize;
                roomy._Cell = tempCell;
                roomy._RoomNum = i;

                // Start, boss and shop rooms never enter the pools, so special types can only go
                // to the other rooms.
                if (i != 0 && i != roomIds.Length - 1 && i != shopNum)
                {
                    // A room with one fixed connection and width under 25 counts as single, one
                    // with two connections and width under 25 as double, and everything else as
                    // other.
                    if (roomy._Cell.FixedRoomConnections.Count == 1 && roomy.Size.x < 25)
                    {
                        SingleRooms.Add(roomy);
                    }
                    else if (roomy._Cell.FixedRoomConnections.Count == 2 && roomy.Size.x < 25)
                    {
                        DoubleRooms.Add(roomy);
                    }
                    else
                    {
                        OtherRooms.Add(roomy);
                    }
                }

                if (i == 0)
                    roomy._Type = RoomTypes.Starting;
                if (i == roomIds.Length - 1)
                    roomy._Type = RoomTypes.Boss;
                if (i == shopNum)
                {
                    roomy._Type = RoomTypes.Shop;
                }

                _Rooms.Add(roomy);
            }

            StartingRoom = _Rooms[0];
            // The start, boss and shop rooms are marked cleared, so entering them never locks
            // doors or spawns enemies.
            StartingRoom.isCleared = true;

            EndingRoom = _Rooms[_Rooms.Count - 1];
            EndingRoom.isCleared = true;

            _Rooms[shopNum].isCleared = true;


            // Pulls rooms out of the three pools and types them. Any room it does not take keeps
            // type None until the loop below.
            SetRoomTypes(SingleRooms, DoubleRooms, OtherRooms);

            //check for remaining rooms and set the as Enemy Rooms
            for (var i = 0; i < _Rooms.Count; i++)
            {
                if (_Rooms[i]._Type == RoomTypes.None)
                    _Rooms[i]._Type = RoomTypes.Enemy;
            }
        }

        /// <summary>
        /// Hands out the guaranteed treasure, Abberant and shrine rooms, always drawing from single
        /// rooms first, then double, then other. It then gives one leftover single room and one
        /// leftover double room a chance at a bonus type. Treasure and shrine rooms are marked
        /// cleared, while Abberant rooms stay uncleared so entering them starts combat.
        /// </summary>
        private void SetRoomTypes(List<Room> _SingleRooms, List<Room> _DoubleRooms, List<Room> _OtherRooms)
        {
            //TreasureNum
            var treasureNum = _TreasureNums[(int) DungeonDifficulty];
            var abberantNum = _AbberantNums[(int) DungeonDifficulty];
            var shrineNum = _ShrineNums[(int) DungeonDifficulty];
            //TreasureRooms
            while (treasureNum > 0 && _SingleRooms.Count + _DoubleRooms.Count + _OtherRooms.Count > 0)
            {
                if (_SingleRooms.Count > 0)
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Treasure;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = true;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    treasureNum--;
                }
                else if (_DoubleRooms.Count > 0)
                {
                    _DoubleRooms[_DoubleRooms.Count - 1]._Type = RoomTypes.Treasure;
                    _DoubleRooms[_DoubleRooms.Count - 1].isCleared = true;
                    _DoubleRooms.RemoveAt(_DoubleRooms.Count - 1);
                    treasureNum--;
                }
                else if (_OtherRooms.Count > 0)
                {
                    _OtherRooms[_OtherRooms.Count - 1]._Type = RoomTypes.Treasure;
                    _OtherRooms[_OtherRooms.Count - 1].isCleared = true;
                    _OtherRooms.RemoveAt(_OtherRooms.Count - 1);
                    treasureNum--;
                }
            }

            //Abberant Rooms
            while (abberantNum > 0 && _SingleRooms.Count + _DoubleRooms.Count + _OtherRooms.Count > 0)
            {
                if (_SingleRooms.Count > 0)
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Abberant;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = false;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    abberantNum--;
                }
                else if (_DoubleRooms.Count > 0)
                {
                    _DoubleRooms[_DoubleRooms.Count - 1]._Type = RoomTypes.Abberant;
                    _DoubleRooms[_DoubleRooms.Count - 1].isCleared = false;
                    _DoubleRooms.RemoveAt(_DoubleRooms.Count - 1);
                    abberantNum--;
                }
                else if (_OtherRooms.Count > 0)
                {
                    SetSeed();
                    // The exclusive upper bound makes orMm 1 or 2, which picks the last or
                    // second-to-last other room. When only one other room remains, the range is 1
                    // to 2 and orMm is 1.
                    var orMm = Random.Range(1, Mathf.Min(3, _OtherRooms.Count + 1));
                    _OtherRooms[_OtherRooms.Count - (orMm)]._Type = RoomTypes.Abberant;
                    _OtherRooms[_OtherRooms.Count - (orMm)].isCleared = false;
                    _OtherRooms.RemoveAt(_OtherRooms.Count - (orMm));
                    abberantNum--;
                }
            }

            //Shrine Rooms
            while (shrineNum > 0 && _SingleRooms.Count + _DoubleRooms.Count + _OtherRooms.Count > 0)
            {
                if (_SingleRooms.Count > 0)
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Shrine;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = true;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    shrineNum--;
                }
                else if (_DoubleRooms.Count > 0)
                {
                    SetSeed();
                    // Shrines taken from double or other rooms use a random index across the whole
                    // pool instead of the last entry.
                    var orMm = Random.Range(0, _DoubleRooms.Count);
                    _DoubleRooms[orMm]._Type = RoomTypes.Shrine;
                    _DoubleRooms[orMm].isCleared = true;
                    _DoubleRooms.RemoveAt(orMm);
                    shrineNum--;
                }
                else if (_OtherRooms.Count > 0)
                {
                    SetSeed();
                    var orMm = Random.Range(0, _OtherRooms.Count);
                    _OtherRooms[orMm]._Type = RoomTypes.Shrine;
                    _OtherRooms[orMm].isCleared = true;
                    _OtherRooms.RemoveAt(orMm);
                    shrineNum--;
                }
            }

            // Bonus Rooms
            if (_SingleRooms.Count > 0)
            {
                SetSeed();
                var orMm = Random.Range(0, 101);

                var treasureNumth = _BonusTreasureNums[(int) DungeonDifficulty];
                var abberantNumth = _BonusAbberantNums[(int) DungeonDifficulty];
                var shrineNumth = _BonusShrineNums[(int) DungeonDifficulty];

                if (orMm < treasureNumth)
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Treasure;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = true;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    abberantNumth += treasureNumth / 2;
                    shrineNumth += treasureNumth / 2;
                    treasureNumth = 0;
                }
                else if (orMm < (treasureNumth + abberantNumth))
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Abberant;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = false;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    treasureNumth += abberantNumth / 2;
                    shrineNumth += abberantNumth / 2;
                    abberantNumth = 0;
                }
                else if (orMm < (treasureNumth + abberantNumth + shrineNumth))
                {
                    _SingleRooms[_SingleRooms.Count - 1]._Type = RoomTypes.Shrine;
                    _SingleRooms[_SingleRooms.Count - 1].isCleared = true;
                    _SingleRooms.RemoveAt(_SingleRooms.Count - 1);
                    treasureNumth += shrineNumth / 2;
                    abberantNumth += shrineNumth / 2;
                    shrineNumth = 0;
                }
            }

            if (_DoubleRooms.Count > 0)
            {
                // SetSeed restores the same seed as before the single-room roll, so this draw over
                // the same range returns the same number.
                SetSeed();
                var orMm = Random.Range(0, 101);

                // Reread from the lists, so the double-room roll uses the original thresholds.
                var treasureNumth = _BonusTreasureNums[(int) DungeonDifficulty];
                var abberantNumth = _BonusAbberantNums[(int) DungeonDifficulty];
                var shrineNumth = _BonusShrineNums[(int) DungeonDifficulty];

                if (orMm < treasureNumth)
                {
                    _DoubleRooms[_DoubleRooms.Count - 1]._Type = RoomTypes.Treasure;
                    _DoubleRooms[_DoubleRooms.Count - 1].isCleared = true;
                    _DoubleRooms.RemoveAt(_DoubleRooms.Count - 1);
                }
                else if (orMm < (treasureNumth + abberantNumth))
                {
                    _DoubleRooms[_DoubleRooms.Count - 1]._Type = RoomTypes.Abberant;
                    _DoubleRooms[_DoubleRooms.Count - 1].isCleared = false;
                    _DoubleRooms.RemoveAt(_DoubleRooms.Count - 1);
                }
                else if (orMm < (treasureNumth + abberantNumth + shrineNumth))
                {
                    _DoubleRooms[_DoubleRooms.Count - 1]._Type = RoomTypes.Shrine;
                    _DoubleRooms[_DoubleRooms.Count - 1].isCleared = true;
                    _DoubleRooms.RemoveAt(_DoubleRooms.Count - 1);
                }
            }
        }

        /// <summary>
        /// Only Enemy and Abberant rooms get an enemy group, chosen with the player's difficulty
        /// rather than DungeonDifficulty. Pools are built after all groups are chosen.
        /// </summary>
        private void SetRoomsEnemies()
        {
            for (var i = 0; i < _Rooms.Count; i++)
            {
                if (_Rooms[i]._Type == RoomTypes.Enemy || _Rooms[i]._Type == RoomTypes.Abberant)
                {
                    _Rooms[i]._Enemies = EnemyDataManager.instance.SelectEnemyGroup(PlayerDataManager._CurrentDifficulty, _Rooms[i]);
                }
            }
            EnemyDataManager.instance.SetEnemyPools();
        }

        /// <summary>
        /// Each non-empty hallway ID array becomes one HallwayGroup of pieces and cells.
        /// AddOverlayMapObject and GetNearbyHallwayGroup later search these groups by piece
        /// distance or cell.
        /// </summary>
        private void SetHallways()
        {
            var hallwayIds = gridModel.GetHallwayIDs();

            //Hallways
            for (var i = 0; i < hallwayIds.Count; i++)
            {
                if (hallwayIds[i].Length > 0)
                {
                    var tempGroup = new HallwayGroup();

                    for (var j = 0; j < hallwayIds[i].Length; j++)
                    {
                        var tempMain = new HallwayPiece();
                        tempMain._Cell = gridModel.GetCell(hallwayIds[i][j]);
                        // Only x and z are scaled by the cell size here, so a piece centre's y
                        // stays in cell units.
                        tempMain.Center = new Vector3(tempMain._Cell.CenterF.x*gridModel.Config.GridCellSize.x, tempMain._Cell.CenterF.y,
                            tempMain._Cell.CenterF.z*gridModel.Config.GridCellSize.z);

                        tempGroup._Pieces.Add(tempMain);
                        tempGroup._List.Add(tempMain._Cell);
                    }

                    _HallwayGroups.Add(tempGroup);
                }
            }
        }

        /// <summary>
        /// Finds the extreme room-centre coordinates per axis, starting from zero. For example,
        /// room x centres from 10 to 90 give xPos (0, 90), a centre x of 90 and a width of 90.
        /// </summary>
        private void GetDungeonCenter()
        {
            var zPos = Vector2.zero;
            var xPos = Vector2.zero;

            for (var i = 0; i < _Rooms.Count; i++)
            {
                if (_Rooms[i].Center.x < xPos.x)
                {
                    xPos.x = _Rooms[i].Center.x;
                }
                if (_Rooms[i].Center.x > xPos.y)
                {
                    xPos.y = _Rooms[i].Center.x;
                }

                if (_Rooms[i].Center.z < zPos.x)
                {
                    zPos.x = _Rooms[i].Center.z;
                }
                if (_Rooms[i].Center.z > zPos.y)
                {
                    zPos.y = _Rooms[i].Center.z;
                }
            }

            DungeonCenter = new Vector3(xPos.x + xPos.y, 1, zPos.x + zPos.y);
            DungeonWidth = Mathf.Abs(xPos.x) + Mathf.Abs(xPos.y);
            DungeonDepth = Mathf.Abs(zPos.x) + Mathf.Abs(zPos.y);
        }

        #endregion

        #region Doors/Spawns

        /// <summary>
        /// Runs after the full build. It gathers and unlocks doors, starts in the starting room and
        /// replaces the boss portal. It then merges the overlay map and, in play mode only, chooses
        /// the boss and starts the validation coroutine.
        /// </summary>
        public override void OnPostDungeonBuild(Dungeon dungeon, DungeonModel model)
        {
            //Get all connecting doors
            GameObject[] obj = GameObject.FindGameObjectsWithTag("Door");
            // Each Door-tagged object must carry a DoorObj, because the component is read without
            // a null check.
            for (var i = 0; i < obj.Length; i++)
            {
                _Doors.Add(obj[i].GetComponent<DoorObj>());
                obj[i].GetComponent<DoorObj>().Lock(false);
            }

            CurrentRoom = StartingRoom;

            if (_BossTeleporter != null)
            {
                Destroy(_BossTeleporter);
            }
            // The portal is placed at the boss room centre, turned 45 degrees about the vertical
            // axis, and set to neither act as a hub teleporter nor load the next level.
            var temp = Instantiate(Resources.Load("Environment/PortalDoor"), EndingRoom.Center + (Vector3.up*0), Quaternion.Euler(new Vector3(0, 45, 0))) as GameObject;
            temp.GetComponentInChildren<DistortPortal>().isHubTeleporter = false;
            temp.GetComponentInChildren<DistortPortal>().loadNextLevel = false;
            _BossTeleporter = temp;
            _Players = PlayersManagementSystem.instance.GetPlayerObjects();

            // Runs after _Players is filled, and before CheckDungeonReroll, which calls
            // PlayerMoveRoom and needs the merged map objects.
            CombineMap();

            if (Application.isPlaying)
            {
                BossSpawnManager.instance.ChooseBoss();
                temp.GetComponentInChildren<DistortPortal>().SetUp();
                StartCoroutine(CheckDungeonReroll());
            }
        }

        /// <summary>
        /// Validates the build and then brings the players in. It rerolls if the room count is
        /// outside _RoomLimits or a path to any room falls short. Otherwise it sizes and scans the
        /// A* grid, paths to each room in turn, sets up enemies, pools and shrines, and runs the
        /// fade-in, holding the loading screen for at least five seconds from the start of the
        /// check.
        /// </summary>
        private IEnumerator CheckDungeonReroll()
        {
            var startTime = Time.time;

            if (rebuildCount >= REBUILDLIMIT)
            {
                yield break;
            }

            var minRoomNum = 0;
            var maxRoomNum = 0;
            minRoomNum = (int) _RoomLimits[(int) DungeonDifficulty].x;
            maxRoomNum = (int) _RoomLimits[(int) DungeonDifficulty].y;


            // Both limits are inclusive. With limits (8, 12), 7 or 13 rooms reroll, while 8 to 12
            // pass.
            if (_Rooms.Count < minRoomNum || _Rooms.Count > maxRoomNum)
            {
                RerollDungeon();
                yield break;
            }

            // The seeker starts from the starting room at height 1, and every reachability path
            // begins from here.
            seeker.gameObject.transform.position = new Vector3(StartingRoom.Center.x, 1, StartingRoom.Center.z);


            var zPos = Vector2.zero;
            var xPos = Vector2.zero;

            for (var i = 0; i < _Rooms.Count; i++)
            {
                if (_Rooms[i].Center.x < xPos.x)
                {
                    xPos.x = _Rooms[i].Center.x;
                }
                if (_Rooms[i].Center.x > xPos.y)
                {
                    xPos.y = _Rooms[i].Center.x;
                }

                if (_Rooms[i].Center.z < zPos.x)
                {
                    zPos.x = _Rooms[i].Center.z;
                }
                if (_Rooms[i].Center.z > zPos.y)
                {
                    zPos.y = _Rooms[i].Center.z;
                }
            }

            // Node counts are the coordinate span divided by node size plus a margin of 100 nodes.
            // For example, x centres from 0 to 120 with node size 1 give 220. The span along x
            // feeds depth and the span along z feeds width.
            var depth = (int) ((Mathf.Abs(xPos.x) + xPos.y)/gridGraph.nodeSize) + 100;
            var width = (int) ((Mathf.Abs(zPos.x) + zPos.y)/gridGraph.nodeSize) + 100;

            DungeonCenter = new Vector3(xPos.x + xPos.y, 1, zPos.x + zPos.y);
            DungeonWidth = xPos.x + xPos.y;
            DungeonDepth = zPos.x + zPos.y;

            gridGraph.Width = width;
            gridGraph.Depth = depth;
            gridGraph.width = width;
            gridGraph.depth = depth;
            gridGraph.center = new Vector3(xPos.x + xPos.y, 1, zPos.x + zPos.y);
            // Both spellings of width and depth are set before UpdateSizeFromWidthDepth, so the
            // graph's size matches the new node counts.
            gridGraph.UpdateSizeFromWidthDepth();

            // Waiting on the scan coroutine ensures the graph has been scanned before any path is
            // requested.
            yield return StartCoroutine(ScanRoomAstar(astarPath));

            // Rooms are checked one at a time from index 1, since the seeker starts in room 0. If
            // a room fails, OnPathComplete stops this coroutine and rerolls, so the steps below
            // run only when every room is reachable.
            for (var i = 1; i < _Rooms.Count; i++)
            {
                dungeonCheckCanGo = false;
                curEndPoint = _Rooms[i].Center;
                seeker.StartPath(seeker.gameObject.transform.position, _Rooms[i].Center, OnPathComplete);

                while (!dungeonCheckCanGo)
                {
                    yield return null;
                }
            }

            SetRoomsEnemies();

            DralaVia.Pooling.ObjectPoolingManager.instance.CreatePoolsFromData();

            Shrines.ShrineManager.SetShrines();

            // The boss statue appears beside the start room only when the boss has not yet taken
            // damage and difficulty is not Easy.
            if (!PlayerManager.BossDamageTaken && PlayerDataManager._CurrentDifficulty != PlayerDataManager.DifficultyTypes.Easy)
            {
                Instantiate((GameObject) Resources.Load("Shrines/DungeonShrineBossStatue"),
                    new Vector3(StartingRoom.Center.x + 5, StartingRoom.Center.y, StartingRoom.Center.z + 5), Quaternion.Euler(new Vector3(0, -135, 0)));
            }

            DungeonBuildComplete = true;
            seeker.gameObject.SetActive(false);
            PlayerDataManager.instance.Analytics.DungeonStart();

            //fade in
            if (PlayerDataManager._CurrentDifficulty != PlayerDataManager.DifficultyTypes.Easy || (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Easy && (PlayerDataManager.FromHub || PlayerDataManager._CurrentTrack != PlayerDataManager.TrackTypes.Forest)))
            {
                CameraController.Get.disableTracking = true;
                CameraController.Get.transform.position =
                    CameraController.Get.GetOffsetPositionFromPoint(new Vector3(StartingRoom.Center.x, PlayersManagementSystem.instance.GetPlayerController(0).gameObject.transform.position.y + 0.4f, StartingRoom.Center.z));
                CameraController.Get.ResetCamVelocity();
                for (var i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayersManagementSystem.instance.GetPlayerController(i).DisappearImmediate();
                    PlayersManagementSystem.instance.GetPlayerController(i).gameObject.transform.position = new Vector3(StartingRoom.Center.x, 1.533228f, StartingRoom.Center.z);
                    if (PlayerDataManager.coopMode)
                    {
                        // In co-op, player 0 is moved half a unit to the camera's left and player
                        // 1 half a unit to its right, so they do not overlap.
                        PlayersManagementSystem.instance.GetPlayerController(i).transform.position += (i == 0 ? -.5f : .5f) * CameraController.Get.transform.right;
                    }
                    
                    PlayersManagementSystem.instance.GetPlayerController(i).gameObject.transform.eulerAngles = new Vector3(0, 225, 0);
                }

                if (NugBuddy.Get)
                {
                    NugBuddy.Get.gameObject.transform.position = new Vector3(StartingRoom.Center.x + 1, NugBuddy.Get.gameObject.transform.position.y,
                        StartingRoom.Center.z);
                }
                Instantiate(Resources.Load("UI/MapStartOverlay"),
                    new Vector3(StartingRoom.Center.x, 0.05f, StartingRoom.Center.z), Quaternion.Euler(new Vector3(90, 0, 0)));

                EnvironmentManager.instance.EntrySpawn();
                // Uses player 0 to open the starting room's map. The starting room is cleared, so
                // no enemies spawn.
                PlayerMoveRoom(0);

                // Keeps the loading screen up until at least five seconds after the check began.
                while (startTime + 5 > Time.time)
                {
                    yield return null;
                }
                UI.UI_Manager.instance.EnableLoading(false, 0);
                

                if (AudioHQ.instance)
                {
                    AudioHQ.instance.PlayBiomeMusic();
                }

                // Music starts, then the recall sound plays after 1.25 seconds, and players
                // reappear 0.5 seconds later.
                yield return new WaitForSeconds(1.25f);
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Player_Teleporter_Recall();
                }
                yield return new WaitForSeconds(0.5f);
                for (var i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayersManagementSystem.instance.GetPlayerController(i).Recall(true);
                }
                UI.UI_Manager.instance._TitleUI.ShowTitle(false);
                CameraController.Get.Recall();
                for (var i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayersManagementSystem.instance.GetPlayerController(i).Appear();
                }
                CameraController.Get.disableTracking = false;
            }
            else
            {
                while (startTime + 5 > Time.time)
                {
                    yield return null;
                }

                UI.UI_Manager.instance.EnableLoading(false, 0);
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.PlayBiomeMusic();
                }
            }
            // Reached on both branches, so movement and camera tracking always come back after a
            // successful check.
            PlayersManagementSystem.instance.EnableAllPlayersMovement();
            CameraController.Get.disableTracking = false;
        }

        //DungeonCheck

        #region Reroll

        public void OnPathComplete(Path p)
        {
            // An errored or empty path counts as infinitely far. Otherwise the distance runs from
            // the target centre to the position of the path's last node.
            var dis = p.error || p.path == null || p.path.Count == 0
                ? float.MaxValue
                : Vector3.Distance(curEndPoint, (Vector3) p.path[p.path.Count - 1].position);

            // A path that ends more than 3 units from the room centre means the room is
            // unreachable. For example, ending 2.5 units away passes, but 4 units rerolls.
            // StopAllCoroutines ends the waiting CheckDungeonReroll before the rebuild starts.
            if (p.error || dis > 3)
            {
                StopAllCoroutines();
                RerollDungeon();
            }
            else
            {
                dungeonCheckCanGo = true;
            }
        }

        #endregion

        /// <summary>
        /// Maps a door's world position to a grid cell and adds the door to each room whose cell
        /// bounds include that cell. A coordinate with a fractional part is first shifted back 2.5.
        /// For example, x 12.5 with cell size 5 becomes 10 and then cell 2.
        /// </summary>
        private void ConnectRoom(GameObject obj)
        {
            var x = (int) obj.transform.position.x;
            var z = (int) obj.transform.position.z;

            if (obj.transform.position.x%1.0f != 0)
            {
                x = (int) (obj.transform.position.x - 2.5f);
            }
            if (obj.transform.position.z%1.0f != 0)
            {
                z = (int) (obj.transform.position.z - 2.5f);
            }
            x = (int) (x/gridModel.Config.GridCellSize.x);
            z = (int) (z/gridModel.Config.GridCellSize.z);

            for (var j = 0; j < _Rooms.Count; j++)
            {
                if (_Rooms[j]._Cell.Bounds.Contains_Inclusive(x, z))
                {
                    _Rooms[j]._Doors.Add(obj);
                }
            }
        }

        /// <summary>
        /// Builds an invisible flat quad with a box collider over the room. The quad is rotated 90
        /// degrees about x, so its second scale axis spans the room's z size.
        /// </summary>
        private void SpawnQuad(Room r)
        {
            var temp = GameObject.CreatePrimitive(PrimitiveType.Quad);
            temp.transform.localScale = new Vector3(r.Size.x, r.Size.z, r.Size.y);
            temp.transform.position = r.Center;
            temp.transform.rotation = Quaternion.Euler(new Vector3(90, 00, 0));
            temp.AddComponent(typeof (BoxCollider));
            temp.GetComponent<MeshRenderer>().enabled = false;
        }

        #endregion

        #region OverlayMap

        /// <summary>
        /// Sorts an overlay map piece into the room or hallway group it belongs to, using its x and
        /// z with y zeroed. Ground pieces go to each room whose cell bounds contain them. Wall
        /// pieces go to each hallway group with a piece within 2.5 units and to each containing
        /// room. Corridor pieces go to at most one hallway group.
        /// </summary>
        public void AddOverlayMapObject(GameObject obj, MapObj.MapObjType type)
        {
            //find room     
            var tempPos = new Vector3(obj.transform.position.x, 0, obj.transform.position.z);

            if (type == MapObj.MapObjType.RoomGround)
            {
                for (var j = 0; j < _Rooms.Count; j++)
                {
                    // World position divided by cell size gives cell coordinates. With inclusive
                    // bounds, a piece on a shared edge can be added to two rooms.
                    if (_Rooms[j]._Cell.Bounds.Contains_Float_Inclusive(tempPos.x/gridModel.Config.GridCellSize.x, tempPos.z/gridModel.Config.GridCellSize.z))
                    {
                        if (type == MapObj.MapObjType.RoomGround)
                        {
                            _Rooms[j]._MapGroundPieces.Add(obj);
                        }
                        else if (type == MapObj.MapObjType.RoomWall)
                        {
                            _Rooms[j]._MapWallPieces.Add(obj);
                        }
                    }
                }
            }
            if (type == MapObj.MapObjType.RoomWall)
            {
                for (var k = 0; k < _HallwayGroups.Count; k++)
                {
                    for (var j = 0; j < _HallwayGroups[k]._Pieces.Count; j++)
                    {
                        var distance = Vector3.Distance(tempPos, _HallwayGroups[k]._Pieces[j].Center);

                        if (distance <= 2.5f)
                        {
                            _HallwayGroups[k]._MapWallPieces.Add(obj);
                        }
                    }
                }

                for (var j = 0; j < _Rooms.Count; j++)
                {
                    if (_Rooms[j]._Cell.Bounds.Contains_Float_Inclusive(tempPos.x/gridModel.Config.GridCellSize.x, tempPos.z/gridModel.Config.GridCellSize.z))
                    {
                        _Rooms[j]._MapWallPieces.Add(obj);
                    }
                }
            }
            if (type == MapObj.MapObjType.CorridorGround || type == MapObj.MapObjType.CorridorWall)
            {
                for (var i = 0; i < _HallwayGroups.Count; i++)
                {
                    // If the piece already sits in this group's ground list, the search stops
                    // without adding it again.
                    if (_HallwayGroups[i]._MapGroundPieces.Contains(obj))
                    {
                        return;
                    }

                    for (var j = 0; j < _HallwayGroups[i]._Pieces.Count; j++)
                    {
                        var distance = Vector3.Distance(tempPos, _HallwayGroups[i]._Pieces[j].Center);

                        // A match by distance under one unit to a piece centre is tried before the
                        // bounds test below. Either match returns at once, so only the first
                        // matching group gets the piece.
                        if (distance < 1f)
                        {
                            if (type == MapObj.MapObjType.CorridorGround)
                            {
                                _HallwayGroups[i]._MapGroundPieces.Add(obj);
                            }
                            else if (type == MapObj.MapObjType.CorridorWall)
                            {
                                _HallwayGroups[i]._MapWallPieces.Add(obj);
                            }
                            return;
                        }
                    }

                    for (var j = 0; j < _HallwayGroups[i]._Pieces.Count; j++)
                    {
                        if (_HallwayGroups[i]._Pieces[j]._Cell.Bounds.Contains_Float_Inclusive(tempPos.x/gridModel.Config.GridCellSize.x,
                            tempPos.z/gridModel.Config.GridCellSize.z))
                        {
                            if (type == MapObj.MapObjType.CorridorGround)
                            {
                                _HallwayGroups[i]._MapGroundPieces.Add(obj);
                            }
                            else if (type == MapObj.MapObjType.CorridorWall)
                            {
                                _HallwayGroups[i]._MapWallPieces.Add(obj);
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the registered map pieces into one ground object and one wall object per room and
        /// per hallway group, then destroys the originals. It then links each room to the hallway
        /// groups in its adjacent corridor cells so that entering the room also reveals them. It
        /// does nothing outside play mode.
        /// </summary>
        private void CombineMap()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            var _extraObj = new List<GameObject>();
            var _filters = new List<MeshFilter>();

            //Room First
            for (var i = 0; i < _Rooms.Count; i++)
            {
                for (var j = 0; j < _Rooms[i]._MapGroundPieces.Count; j++)
                {
                    if (_Rooms[i]._MapGroundPieces[j].GetComponent<MeshFilter>())
                    {
                        _filters.Add(_Rooms[i]._MapGroundPieces[j].GetComponent<MeshFilter>());
                    }
                    // Every registered piece is queued for destruction, even one without a
                    // MeshFilter, because the merged objects replace them.
                    _extraObj.Add(_Rooms[i]._MapGroundPieces[j]);
                }
                _Rooms[i]._MapGround = CombineFilters(_filters, OverlayMap_Ground, MapObj.MapObjType.RoomGround);
                _filters.Clear();
                for (var j = 0; j < _Rooms[i]._MapWallPieces.Count; j++)
                {
                    if (_Rooms[i]._MapWallPieces[j].GetComponent<MeshFilter>())
                    {
                        _filters.Add(_Rooms[i]._MapWallPieces[j].GetComponent<MeshFilter>());
                    }
                    _extraObj.Add(_Rooms[i]._MapWallPieces[j]);
                }
                
                _Rooms[i]._MapWall = CombineFilters(_filters, OverlayMap_Walls, MapObj.MapObjType.RoomWall);
                _filters.Clear();
                
            }

            //Hallway Second
            for (var i = 0; i < _HallwayGroups.Count; i++)
            {
                for (var j = 0; j < _HallwayGroups[i]._MapGroundPieces.Count; j++)
                {
                    if (_HallwayGroups[i]._MapGroundPieces[j].GetComponent<MeshFilter>())
                    {
                        _filters.Add(_HallwayGroups[i]._MapGroundPieces[j].GetComponent<MeshFilter>());
                    }
                    _extraObj.Add(_HallwayGroups[i]._MapGroundPieces[j]);
                }
                // Hallway pieces are merged with the room types. CombineFilters picks the material
                // by ground or wall type only, so hallways get the same materials as rooms.
                _HallwayGroups[i]._MapGround = CombineFilters(_filters, OverlayMap_Ground, MapObj.MapObjType.RoomGround);
                _filters.Clear();
                for (var j = 0; j < _HallwayGroups[i]._MapWallPieces.Count; j++)
                {
                    if (_HallwayGroups[i]._MapWallPieces[j].GetComponent<MeshFilter>())
                    {
                        _filters.Add(_HallwayGroups[i]._MapWallPieces[j].GetComponent<MeshFilter>());
                    }
                    _extraObj.Add(_HallwayGroups[i]._MapWallPieces[j]);
                }
                _HallwayGroups[i]._MapWall = CombineFilters(_filters, OverlayMap_Walls, MapObj.MapObjType.RoomWall);
                _filters.Clear();
            }

            //Get Rid of Map Objects
            for (var i = 0; i < _extraObj.Count; i++)
            {
                Destroy(_extraObj[i]);
            }
            
            for (var i = 0; i < _Rooms.Count; i++)
            {
                // Each room cell's adjacent cells are checked, and only corridor or corridor
                // padding cells can link a hallway group.
                var _cells = _Rooms[i]._Cell.AdjacentCells.ToList();
                for (var j = 0; j < _cells.Count; j++)
                {
                    var _cell = gridModel.GetCell(_cells[j]);

                    if (_cell.CellType == CellType.CorridorPadding || _cell.CellType == CellType.Corridor)
                    {
                        GetNearbyHallwayGroup(_Rooms[i], _cell);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a hallway group's ground and wall objects to the room's nearby list when the group
        /// contains the given cell. The ground-object check keeps a group from being added twice
        /// when several adjacent cells belong to it.
        /// </summary>
        private void GetNearbyHallwayGroup(Room r, Cell c)
        {
            for (var i = 0; i < _HallwayGroups.Count; i++)
            {
                if (!r._NearbyMap.Contains(_HallwayGroups[i]._MapGround))
                {
                    if (_HallwayGroups[i]._List.Contains(c))
                    {
                        r._NearbyMap.Add(_HallwayGroups[i]._MapGround);
                        r._NearbyMap.Add(_HallwayGroups[i]._MapWall);
                    }
                }
            }
        }

        /// <summary>
        /// Bakes the given filters into one new mesh using each source's shared mesh and world
        /// matrix, then turns off the sources. The result goes on the Map layer under the given
        /// parent and starts inactive until a room is entered or the map is revealed. An empty list
        /// yields an object with an empty mesh.
        /// </summary>
        private GameObject CombineFilters(List<MeshFilter> list, GameObject parent, MapObj.MapObjType type)
        {
            var filters = list.ToArray();
            var combine = new CombineInstance[filters.Length];

            for (var i = 0; i < filters.Length; i++)
            {
                combine[i].mesh = filters[i].sharedMesh;
                combine[i].transform = filters[i].transform.localToWorldMatrix;
                filters[i].gameObject.SetActive(false);
            }
            var temp = new GameObject();
            temp.name = ("OverlayMap");
            temp.AddComponent<MeshFilter>();
            temp.AddComponent<MeshRenderer>();
            temp.GetComponent<MeshFilter>().mesh = new Mesh();
            temp.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
            temp.layer = LayerMask.NameToLayer("Map");
            // Ground types get the ground material and every other type gets the wall material.
            if (type == MapObj.MapObjType.RoomGround || type == MapObj.MapObjType.CorridorGround)
            {
                temp.GetComponent<MeshRenderer>().material = _MapGroundMaterial;
            }
            else
            {
                temp.GetComponent<MeshRenderer>().material = _MapWallMaterial;
            }
            temp.transform.SetParent(parent.transform);
            temp.SetActive(false);
            return temp;
        }

        #endregion

        #region Map/Lock Revealed

        /// <summary>
        /// Applies the same lock state to every door collected in OnPostDungeonBuild.
        /// </summary>
        public void LockDoors(bool locked)
        {
            for (var i = 0; i < _Doors.Count; i++)
            {
                _Doors[i].Lock(locked);
            }
        }

        /// <summary>
        /// Shows the wall outline of every room and hallway group but not the floors, and places
        /// overlays on boss, treasure, shrine, Abberant and shop rooms.
        /// </summary>
        public void RevealMap()
        {
            for (var i = 0; i < _Rooms.Count; i++)
            {
                _Rooms[i]._MapWall.SetActive(true);

                if (_Rooms[i]._Type == RoomTypes.Boss || _Rooms[i]._Type == RoomTypes.Treasure || _Rooms[i]._Type == RoomTypes.Shrine ||
                    _Rooms[i]._Type == RoomTypes.Abberant || _Rooms[i]._Type == RoomTypes.Shop)
                {
                    SpawnOverlay(_Rooms[i].Center, _Rooms[i]._Type);
                }
            }
            for (var i = 0; i < _HallwayGroups.Count; i++)
            {
                _HallwayGroups[i]._MapWall.SetActive(true);
            }
        }

        /// <summary>
        /// Called when a player enters a room. It finds the first room whose cell bounds contain
        /// that player, reveals its map and nearby hallways, and starts combat if the room is not
        /// cleared. It needs _Players and gridModel from a finished build.
        /// </summary>
        public void PlayerMoveRoom(int playerNum)
        {
            //Enable room we are spawned in
            for (var i = 0; i < _Rooms.Count; i++)
            {
                var tempR = _Rooms[i]._Cell.Bounds;
                if (tempR.Contains_Float(_Players[playerNum].transform.position.x/gridModel.Config.GridCellSize.x, _Players[playerNum].transform.position.z/gridModel.Config.GridCellSize.z))
                {
                    var dirRoom = _Rooms[i]._Cell.Bounds;
                    // The door direction is worked out from the player's cell position in the room
                    // and passed to the enemy spawner.
                    var playerDir = dirRoom.GetPlayerDoorDirection(_Players[playerNum].transform.position.x/gridModel.Config.GridCellSize.x, _Players[playerNum].transform.position.z/gridModel.Config.GridCellSize.z);
                    CurrentRoom = _Rooms[i];
                    CurrentRoom._MapGround.SetActive(true);
                    CurrentRoom._MapWall.SetActive(true);

                    for (var j = 0; j < CurrentRoom._NearbyMap.Count; j++)
                    {
                        CurrentRoom._NearbyMap[j].SetActive(true);
                    }

                    //Spawn Enemies
                    if (!CurrentRoom.isCleared)
                    {
                        for (var j = 0; j < PlayersManagementSystem.instance.playerCount; j++)
                        {
                            PlayersManagementSystem.instance.GetPlayerManager(j).ResetSpecials();
                        }

                        if (CurrentRoom._Type == RoomTypes.Abberant)
                        {
                            SpawnOverlay(CurrentRoom.Center, CurrentRoom._Type);
                        }
                        // Resizes and rescans the A* grid around this room before enemies spawn,
                        // so their pathing covers the room.
                        SetAstar();
                        LockDoors(true);
                        if (AudioHQ.instance)
                        {
                            AudioHQ.instance.Set_Player_Combat_RTPC(100);
                        }
                        UI.UI_Manager.instance.MapShow(false);
                        EnemySpawnManager.instance.SpawnEnemies(CurrentRoom, playerDir);
                        
                       
                        // In co-op, the other player, if alive, is pulled to 0.01 units behind the
                        // entering player, so both end up inside the locked room.
                        if (PlayerDataManager.coopMode)
                        {
                            if (playerNum == 0 && PlayersManagementSystem.instance.GetPlayerController(1).isAlive)
                            {
                                PlayersManagementSystem.instance.GetPlayerController(1).transform.position =
                                    PlayersManagementSystem.instance.GetPlayerController(0).transform.position - PlayersManagementSystem.instance.GetPlayerController(0).transform.forward * 0.01f;
                            }
                            if (playerNum == 1 && PlayersManagementSystem.instance.GetPlayerController(0).isAlive)
                            {
                                PlayersManagementSystem.instance.GetPlayerController(0).transform.position =
                                  PlayersManagementSystem.instance.GetPlayerController(1).transform.position - PlayersManagementSystem.instance.GetPlayerController(1).transform.forward * 0.01f;
                            }
                        }
                    }
                    else
                    {
                        if (CurrentRoom._Type == RoomTypes.Boss || CurrentRoom._Type == RoomTypes.Treasure ||
                            CurrentRoom._Type == RoomTypes.Shrine || _Rooms[i]._Type == RoomTypes.Shop)
                        {
                            SpawnOverlay(CurrentRoom.Center, CurrentRoom._Type);
                        }
                    }
                    // Stops at the first containing room, so overlapping bounds resolve to the
                    // lower index.
                    break;
                }
            }
        }

        /// <summary>
        /// forces lock on the room the given player is standing in
        /// </summary>
        public void ForceRoomLock(int playerNum)
        {
            // Declared outside the loop because it is reused below for the player loop.
            int i;
            for (i = 0; i < _Rooms.Count; i++)
            {
                var tempR = _Rooms[i]._Cell.Bounds;
                if (tempR.Contains_Float(_Players[playerNum].transform.position.x / gridModel.Config.GridCellSize.x, _Players[playerNum].transform.position.z / gridModel.Config.GridCellSize.z))
                {
                    var dirRoom = _Rooms[i]._Cell.Bounds;
                    var playerDir = dirRoom.GetPlayerDoorDirection(_Players[playerNum].transform.position.x / gridModel.Config.GridCellSize.x, _Players[playerNum].transform.position.z / gridModel.Config.GridCellSize.z);


                    // Unlike PlayerMoveRoom, this pulls the partner in without checking whether
                    // they are alive.
                    if (PlayerDataManager.coopMode)
                    {
                        if (playerNum == 0)
                        {
                            PlayersManagementSystem.instance.GetPlayerController(1).transform.position =
                            PlayersManagementSystem.instance.GetPlayerController(0).transform.position - PlayersManagementSystem.instance.GetPlayerController(0).transform.forward * 0.01f;
                        }
                        else
                        {
                            PlayersManagementSystem.instance.GetPlayerController(0).transform.position =
                              PlayersManagementSystem.instance.GetPlayerController(1).transform.position - PlayersManagementSystem.instance.GetPlayerController(1).transform.forward * 0.01f;
                        }
                    }

                    CurrentRoom = _Rooms[i];
                    break;
                }

            }

            // If no room contains the player, the loop ends without changing CurrentRoom, and the
            // lock below applies to the room already held.
            CurrentRoom.isCleared = false;
            for (i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerManager(i).ResetSpecials();
            }

            SetAstar();
            LockDoors(true);
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Set_Player_Combat_RTPC(100);
            }
            UI.UI_Manager.instance.MapShow(false);
        }

        /// <summary>
        /// Shrine overlays that SpawnOverlay reactivates instead of creating a new one when one
        /// lies within 3 units of the target.
        /// </summary>
        [HideInInspector]
        public List<GameObject> shrineOverlays = new List<GameObject>();

        /// <summary>
        /// Places an overlay for a room type at ground height unless one was already placed at that
        /// exact position. The prefab path is built from the enum name, so Treasure loads
        /// "UI/TreasureOverlay".
        /// </summary>
        public void SpawnOverlay(Vector3 pos, RoomTypes roomType)
        {
            // A fixed height keeps the position comparisons below from depending on the room
            // centre's y.
            pos.y = 0.05f;

            for (var i = 0; i < specialRoomOverlayPositions.Count; i++)
            {
                if (specialRoomOverlayPositions[i] == pos)
                {
                    return;
                }
            }
            if (roomType == RoomTypes.Shrine)
            {
                for (var i = 0; i < shrineOverlays.Count; i++)
                {
                    if (Vector3.Distance(shrineOverlays[i].transform.position, pos) < 3)
                    {
                        shrineOverlays[i].SetActive(true);
                        specialRoomOverlayPositions.Add(pos);
                        return;
                    }
                }
            }
            DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load(string.Concat(@"UI/", roomType, @"Overlay")) as GameObject, pos, Quaternion.identity);
            Instantiate(Resources.Load(string.Concat(@"UI/", roomType, @"Overlay")), pos, Quaternion.identity);
            specialRoomOverlayPositions.Add(pos);
        }

        /// <summary>
        /// Positions that already have an overlay. Matches are by exact Vector3 equality after y is
        /// fixed.
        /// </summary>
        private List<Vector3> specialRoomOverlayPositions = new List<Vector3>();

        /// <summary>
        /// Centres the grid graph on the current room and sizes it to twice the room size in nodes.
        /// The cast applies before the doubling, so a size of 17.6 gives 17 and then 34.
        /// </summary>
        private void SetAstar()
        {
            gridGraph.center = new Vector3(CurrentRoom.Center.x, 1, CurrentRoom.Center.z);
            gridGraph.Width = (int) CurrentRoom.Size.x*2;
            gridGraph.Depth = (int) CurrentRoom.Size.z*2;
            gridGraph.width = (int) CurrentRoom.Size.x*2;
            gridGraph.depth = (int) CurrentRoom.Size.z*2;
            gridGraph.UpdateSizeFromWidthDepth();
            StartCoroutine(ScanRoomAstar(astarPath));
        }

        /// <summary>
        /// Waits one frame before scanning, so the size change from the caller is in place first.
        /// </summary>
        private IEnumerator ScanRoomAstar(AstarPath p)
        {
            yield return 0;
            p.Scan();
        }

        /// <summary>
        /// Ends combat in CurrentRoom. It marks the room cleared, hides every player's shield,
        /// unlocks all doors, shows the map and sets the combat audio parameter back to zero.
        /// </summary>
        public void RoomCleared()
        {
            CurrentRoom.isCleared = true;
            for (var i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerManager(i).shieldModel.SetActive(false);
            }

            LockDoors(false);
            UI.UI_Manager.instance.MapShow(true);
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Set_Player_Combat_RTPC(0);
            }
        }

        #endregion

        #region Additional Stuff

        /// <summary>
        /// Groups every scene-provider item by NodeId under a new parent named after the first item
        /// of that group, all placed under the provider's item parent. Peek cannot fail, because
        /// each queue is created only when an item is added.
        /// </summary>
        private void ObjectCombine()
        {
            var par = GetComponent<DungeonArchitect.PooledDungeonSceneProvider>().itemParent;

            var list = new Dictionary<string, Queue<GameObject>>();

            var items = FindObjectsOfType<DungeonSceneProviderData>();

            foreach (var t in items)
            {
                if (t == null)
                {
                    continue;
                }

                if (!list.ContainsKey(t.NodeId))
                {
                    list.Add(t.NodeId, new Queue<GameObject>());
                }
                list[t.NodeId].Enqueue(t.gameObject);
            }

            foreach (var pair in list)
            {
                var temp = new GameObject();
                temp.name = (pair.Value.Peek().name);
                temp.transform.SetParent(par.transform);

                var tempQ = pair.Value;

                while (tempQ.Count > 0)
                {
                    var temp2 = tempQ.Dequeue();
                    temp2.transform.SetParent(temp.transform);
                }
            }
        }

        /// <summary>
        /// Hides the map and deactivates the dungeon's item parent, which holds the built dungeon
        /// objects.
        /// </summary>
        public void HideDungeon()
        {
            UI.UI_Manager.instance.MapShow(false);
            GetComponent<PooledDungeonSceneProvider>().itemParent.SetActive(false);
        }

        #endregion
    }
}
