// Stand-in for Dungeon Architect's grid builder (asset store): config, model, cells and a deterministic layout from the seed.
// Layout: NumCells rectangles scattered round the origin, each pushed outward until it overlaps none; the large ones are rooms. Rooms are
// joined by a minimum spanning tree plus a few loops; each connection is an L-shaped path whose unused cells become Corridor cells,
// with 1x1 CorridorPadding cells where the path crosses empty ground. Rooms are listed from one end of the room graph to its far end.
// A "Door" marker is emitted where a corridor path leaves a room, on the edge between the two cells, turned to face along the path;
// a "Wall" marker on each straight run of room and corridor edges that no path crosses; a "Ground" marker on each cell of the model.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DungeonArchitect.Builders.Grid
{
    public enum CellType { Room, Corridor, CorridorPadding, Unknown }

    public class Cell
    {
        public int Id;
        public Rectangle Bounds;
        public CellType CellType = CellType.Unknown;
        public HashSet<int> FixedRoomConnections = new HashSet<int>();   // ids of the rooms a room is connected to
        public HashSet<int> AdjacentCells = new HashSet<int>();          // ids of the cells sharing an edge with this one
        public IntVector Center => Bounds.Center;
        public Vector3 CenterF => Bounds.CenterF;
    }

    public class GridDungeonConfig : DungeonConfig
    {
        public int NumCells = 150;
        public Vector3 GridCellSize = new Vector3(4, 2, 4);
    }

    public class GridDungeonModel : DungeonModel
    {
        public GridDungeonConfig Config;
        public List<Cell> Cells = new List<Cell>();

        public override void ResetModel() => Cells.Clear();

        public Cell GetCell(int id) => id >= 0 && id < Cells.Count && Cells[id].Id == id ? Cells[id] : Cells.FirstOrDefault(c => c.Id == id);

        // Room ids, the start room first and the room farthest from it (in connections) last.
        public int[] GetRoomIDs() => Cells.Where(c => c.CellType == CellType.Room).Select(c => c.Id).ToArray();

        // The corridor and padding cells, grouped into the connected stretches they form.
        public List<int[]> GetHallwayIDs()
        {
            var groups = new List<int[]>();
            var seen = new HashSet<int>();
            foreach (Cell start in Cells)
            {
                if (start.CellType == CellType.Room || !seen.Add(start.Id)) continue;
                var group = new List<int>();
                var queue = new Queue<Cell>(new[] { start });
                while (queue.Count > 0)
                {
                    Cell c = queue.Dequeue();
                    group.Add(c.Id);
                    foreach (int id in c.AdjacentCells.OrderBy(i => i))
                        if (GetCell(id).CellType != CellType.Room && seen.Add(id)) queue.Enqueue(GetCell(id));
                }
                group.Sort();
                groups.Add(group.ToArray());
            }
            return groups;
        }
    }

    public class GridDungeonBuilder : DungeonBuilder
    {
        const int MinCellSize = 2, MaxCellSize = 8, RoomAreaCutoff = 30, MinRooms = 3, CellsPerRoom = 10, LoopNeighbours = 3;
        const double LoopProbability = 0.15;

        public override void BuildDungeon(DungeonConfig config, DungeonModel model)
        {
            base.BuildDungeon(config, model);
            var cfg = (GridDungeonConfig)config;
            var grid = (GridDungeonModel)model;
            grid.ResetModel();
            grid.Config = cfg;
            var rnd = new System.Random(unchecked((int)cfg.Seed));

            // 1. Scatter the cells round the origin; each is pushed outward until it overlaps none placed before it.
            int n = Math.Max(0, cfg.NumCells);
            double radius = 2 + 1.5 * Math.Sqrt(n);
            var rects = new List<Rectangle>();
            for (int i = 0; i < n; i++)
            {
                int w = CellSize(rnd), l = CellSize(rnd);
                double a = rnd.NextDouble() * 2 * Math.PI, r = radius * Math.Sqrt(rnd.NextDouble());
                double x = r * Math.Cos(a), z = r * Math.Sin(a);
                var rect = new Rectangle((int)Math.Round(x) - w / 2, (int)Math.Round(z) - l / 2, w, l);
                while (rects.Any(rect.Overlaps))
                {
                    x += Math.Cos(a); z += Math.Sin(a);
                    rect.Location = new IntVector((int)Math.Round(x) - w / 2, 0, (int)Math.Round(z) - l / 2);
                }
                rects.Add(rect);
            }

            // 2. Rooms: the cells of large area (at least one room in CellsPerRoom cells, and MinRooms, taking the largest).
            var types = rects.Select(c => c.Width * c.Length >= RoomAreaCutoff ? CellType.Room : CellType.Unknown).ToList();
            foreach (int i in Enumerable.Range(0, rects.Count).OrderByDescending(i => rects[i].Width * rects[i].Length).Take(Math.Max(MinRooms, n / CellsPerRoom)))
                types[i] = CellType.Room;
            List<int> rooms = Enumerable.Range(0, rects.Count).Where(i => types[i] == CellType.Room).ToList();

            // 3. Connections: minimum spanning tree over the room centres, plus some loops between near neighbours.
            var edges = new List<(int a, int b, int d)>();
            for (int i = 0; i < rooms.Count; i++)
                for (int j = i + 1; j < rooms.Count; j++)
                    edges.Add((i, j, Dist2(rects[rooms[i]], rects[rooms[j]])));
            edges = edges.OrderBy(e => e.d).ThenBy(e => e.a).ThenBy(e => e.b).ToList();
            var links = rooms.Select(_ => new SortedSet<int>()).ToList();
            var parent = Enumerable.Range(0, rooms.Count).ToArray();
            int Find(int x) => parent[x] == x ? x : parent[x] = Find(parent[x]);
            var connections = new List<(int a, int b)>();
            foreach (var e in edges)
                if (Find(e.a) != Find(e.b)) { parent[Find(e.a)] = Find(e.b); connections.Add((e.a, e.b)); }
            var near = Enumerable.Range(0, rooms.Count)
                .Select(i => new HashSet<int>(edges.Where(e => e.a == i || e.b == i).Take(LoopNeighbours).Select(e => e.a == i ? e.b : e.a))).ToList();
            foreach (var e in edges)
                if (!connections.Contains((e.a, e.b)) && (near[e.a].Contains(e.b) || near[e.b].Contains(e.a)) && rnd.NextDouble() < LoopProbability)
                    connections.Add((e.a, e.b));
            foreach (var (a, b) in connections) { links[a].Add(b); links[b].Add(a); }

            // 4. Corridors along L-shaped paths between the centres of connected rooms.
            int minX = rects.Count == 0 ? 0 : rects.Min(c => c.X), minZ = rects.Count == 0 ? 0 : rects.Min(c => c.Z);
            int sizeX = rects.Count == 0 ? 1 : rects.Max(c => c.X + c.Width) - minX, sizeZ = rects.Count == 0 ? 1 : rects.Max(c => c.Z + c.Length) - minZ;
            var owner = new int[sizeX, sizeZ];
            for (int x = 0; x < sizeX; x++) for (int z = 0; z < sizeZ; z++) owner[x, z] = -1;
            for (int i = 0; i < rects.Count; i++)
                for (int x = rects[i].X; x < rects[i].X + rects[i].Width; x++)
                    for (int z = rects[i].Z; z < rects[i].Z + rects[i].Length; z++) owner[x - minX, z - minZ] = i;
            var paths = new List<List<(int x, int z)>>();
            foreach (var (a, b) in connections)
            {
                IntVector from = rects[rooms[a]].Center, to = rects[rooms[b]].Center;
                bool xFirst = rnd.Next(2) == 0;
                int elbowX = xFirst ? to.x : from.x, elbowZ = xFirst ? from.z : to.z;
                paths.Add(Line(from.x, from.z, elbowX, elbowZ).Concat(Line(elbowX, elbowZ, to.x, to.z)).ToList());
                foreach (var (x, z) in paths[paths.Count - 1])
                {
                    int o = owner[x - minX, z - minZ];
                    if (o >= 0) { if (types[o] == CellType.Unknown) types[o] = CellType.Corridor; continue; }
                    owner[x - minX, z - minZ] = rects.Count;
                    rects.Add(new Rectangle(x, z, 1, 1));
                    types.Add(CellType.CorridorPadding);
                }
            }

            // Doors: where a path steps out of a room into another cell.
            var crossed = new HashSet<(int, int, int, int)>();
            foreach (var path in paths)
                for (int k = 1; k < path.Count; k++)
                {
                    var (px, pz) = path[k - 1];
                    var (qx, qz) = path[k];
                    int op = owner[px - minX, pz - minZ], oq = owner[qx - minX, qz - minZ];
                    if (!crossed.Add((Math.Min(px, qx), Math.Min(pz, qz), Math.Max(px, qx), Math.Max(pz, qz)))
                        || op == oq || (types[op] != CellType.Room && types[oq] != CellType.Room)) continue;
                    var pos = new Vector3(((px + qx) / 2f + 0.5f) * cfg.GridCellSize.x, 0f, ((pz + qz) / 2f + 0.5f) * cfg.GridCellSize.z);
                    EmitMarker("Door", Matrix4x4.TRS(pos, Quaternion.Euler(0, px != qx ? 90 : 0, 0), Vector3.one), new IntVector(px, 0, pz), -1);
                }

            // Walls: along each edge of a room or corridor tile that borders empty ground, and between a room and another cell where no
            // path crosses; a "Wall" marker on each straight run of such edges, at its middle, turned along it and scaled to its length.
            bool Used(int x, int z) => x >= 0 && z >= 0 && x < sizeX && z < sizeZ && owner[x, z] >= 0 && types[owner[x, z]] != CellType.Unknown;
            bool Walled(int ax, int az, int bx, int bz)
            {
                if (Used(ax, az) != Used(bx, bz)) return true;
                if (!Used(ax, az) || owner[ax, az] == owner[bx, bz]) return false;
                return (types[owner[ax, az]] == CellType.Room || types[owner[bx, bz]] == CellType.Room) && !crossed.Contains((ax + minX, az + minZ, bx + minX, bz + minZ));
            }
            for (int alongZ = 0; alongZ < 2; alongZ++)
                for (int i = -1; i < (alongZ == 1 ? sizeX : sizeZ); i++)
                {
                    int length = alongZ == 1 ? sizeZ : sizeX, run = 0;
                    for (int j = 0; j <= length; j++)
                    {
                        if (j < length && (alongZ == 1 ? Walled(i, j, i + 1, j) : Walled(j, i, j, i + 1))) { run++; continue; }
                        if (run == 0) continue;
                        float middle = j - run / 2f;
                        var pos = alongZ == 1 ? new Vector3((i + 1 + minX) * cfg.GridCellSize.x, 0f, (middle + minZ) * cfg.GridCellSize.z)
                            : new Vector3((middle + minX) * cfg.GridCellSize.x, 0f, (i + 1 + minZ) * cfg.GridCellSize.z);
                        EmitMarker("Wall", Matrix4x4.TRS(pos, Quaternion.Euler(0, alongZ * 90, 0), new Vector3(run * (alongZ == 1 ? cfg.GridCellSize.z : cfg.GridCellSize.x), 1f, 1f)),
                            new IntVector(alongZ == 1 ? i + minX : j + minX, 0, alongZ == 1 ? j + minZ : i + minZ), -1);
                        run = 0;
                    }
                }

            // 5. The model: rooms first (from one end of the room graph to its far end), then corridors and padding.
            List<int> order = RoomOrder(links);
            var ids = Enumerable.Repeat(-1, rects.Count).ToArray();
            var used = order.Select(i => rooms[i]).Concat(Enumerable.Range(0, rects.Count).Where(i => types[i] == CellType.Corridor || types[i] == CellType.CorridorPadding));
            foreach (int i in used)
            {
                ids[i] = grid.Cells.Count;
                grid.Cells.Add(new Cell { Id = ids[i], Bounds = rects[i], CellType = types[i] });
            }
            for (int i = 0; i < rooms.Count; i++)
                foreach (int j in links[i]) grid.Cells[ids[rooms[i]]].FixedRoomConnections.Add(ids[rooms[j]]);
            // The floor: a "Ground" marker on each room and corridor cell, scaled to cover it (the asset emits one per grid tile).
            foreach (Cell c in grid.Cells)
                EmitMarker("Ground", Matrix4x4.TRS(Vector3.Scale(c.CenterF, cfg.GridCellSize), Quaternion.identity,
                    new Vector3(c.Bounds.Size.x * cfg.GridCellSize.x, 1f, c.Bounds.Size.z * cfg.GridCellSize.z)), c.Center, c.Id);
            for (int x = 0; x < sizeX; x++)
                for (int z = 0; z < sizeZ; z++)
                {
                    Adjoin(grid, ids, owner[x, z], x + 1 < sizeX ? owner[x + 1, z] : -1);
                    Adjoin(grid, ids, owner[x, z], z + 1 < sizeZ ? owner[x, z + 1] : -1);
                }
        }

        static int CellSize(System.Random rnd) => MinCellSize + (int)((MaxCellSize - MinCellSize + 1) * Math.Pow(rnd.NextDouble(), 2));

        static int Dist2(Rectangle a, Rectangle b)
        {
            int dx = a.Center.x - b.Center.x, dz = a.Center.z - b.Center.z;
            return dx * dx + dz * dz;
        }

        static IEnumerable<(int, int)> Line(int x0, int z0, int x1, int z1)
        {
            int dx = Math.Sign(x1 - x0), dz = Math.Sign(z1 - z0);
            for (int x = x0, z = z0; ; x += dx, z += dz)
            {
                yield return (x, z);
                if (x == x1 && z == z1) yield break;
            }
        }

        // Breadth-first order from one end of the room graph (the room farthest from room 0), so the last room is the farthest from the first.
        static List<int> RoomOrder(List<SortedSet<int>> links)
        {
            if (links.Count == 0) return new List<int>();
            List<int> Bfs(int start)
            {
                var order = new List<int> { start };
                var seen = new HashSet<int> { start };
                for (int k = 0; k < order.Count; k++)
                    foreach (int j in links[order[k]]) if (seen.Add(j)) order.Add(j);
                return order;
            }
            return Bfs(Bfs(0).Last());
        }

        static void Adjoin(GridDungeonModel grid, int[] ids, int a, int b)
        {
            if (a < 0 || b < 0 || a == b || ids[a] < 0 || ids[b] < 0) return;
            grid.Cells[ids[a]].AdjacentCells.Add(ids[b]);
            grid.Cells[ids[b]].AdjacentCells.Add(ids[a]);
        }
    }

    // Reshapes a terrain under the dungeon; there is no terrain in the stand-in, so nothing to do.
    public class LandscapeTransformerGrid : DungeonEventListener
    {
        public void BuildTerrain(GridDungeonModel model) { }
    }

    // Emits markers in the empty space round the layout for themes; themes are not built, so it emits none.
    public class MarkerEmitterEmptySpace : DungeonMarkerEmitter { }
}
