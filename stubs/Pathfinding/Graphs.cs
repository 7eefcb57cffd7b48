// Stand-in for the A* Pathfinding Project's grid graph (Pathfinding): nodes, scanning against the colliders, nearest node and A* search.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        public const int Precision = 1000;
        public int x, y, z;

        public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public static explicit operator Vector3(Int3 i) => new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
        public static explicit operator Int3(Vector3 v) =>
            new Int3((int)System.Math.Round(v.x * Precision), (int)System.Math.Round(v.y * Precision), (int)System.Math.Round(v.z * Precision));
    }

    public class GraphNode
    {
        public Int3 position;
        internal bool walkable = true;
        internal readonly int index;

        internal GraphNode(int index, Vector3 pos) { this.index = index; position = (Int3)pos; }
    }

    public abstract class NavGraph
    {
        internal abstract void ScanInternal();
    }

    public class GridGraph : NavGraph
    {
        public Vector3 center;
        public Vector3 rotation;
        public float nodeSize = 1f;
        public int width = 10, depth = 10;

        public int Width { get => width; set => width = value; }
        public int Depth { get => depth; set => depth = value; }

        // The graph's size in world units is width/depth times nodeSize; nothing else is cached between scans.
        public void UpdateSizeFromWidthDepth()
        {
            width = Mathf.Max(1, width);
            depth = Mathf.Max(1, depth);
        }

        // Collision testing as the asset's default: a capsule of one node's diameter, 2 units high, standing on each node.
        // Obstacles: enabled non-trigger colliders of active objects on any layer but "Ignore Raycast", except colliders moving
        // with a Rigidbody (players, enemies, projectiles): the game's obstacle layer numbers are not known here.
        const float CollisionHeight = 2f;
        const int ObstacleMask = UnityEngine.Physics.DefaultRaycastLayers;

        // The geometry of the last scan (changes to the fields take effect on the next Scan, as in the asset).
        GraphNode[] nodes;
        int gw, gd;
        float ns;
        Vector3 origin;
        Quaternion rot, inv;

        Vector3 NodeWorld(int x, int z) => origin + rot * new Vector3((x + 0.5f - gw * 0.5f) * ns, 0f, (z + 0.5f - gd * 0.5f) * ns);
        bool Walkable(int x, int z) => x >= 0 && z >= 0 && x < gw && z < gd && nodes[z * gw + x].walkable;

        internal override void ScanInternal()
        {
            gw = Mathf.Max(1, width); gd = Mathf.Max(1, depth); ns = nodeSize > 0f ? nodeSize : 1f;
            origin = center; rot = Quaternion.Euler(rotation); inv = Quaternion.Inverse(rot);
            nodes = new GraphNode[gw * gd];
            for (int z = 0; z < gd; z++)
                for (int x = 0; x < gw; x++) nodes[z * gw + x] = new GraphNode(z * gw + x, NodeWorld(x, z));

            float r = 0.5f * ns;
            Vector3 up = rot * Vector3.up * CollisionHeight;
            foreach (Collider c in UnityEngine.Physics.colliders.ToArray())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || c.gameObject.isAsset || c.isTrigger
                    || (ObstacleMask & (1 << c.gameObject.layer)) == 0 || c.attachedRigidbody != null) continue;
                Shape s = c.WorldShape();
                s.GetAABB(out Vector3 min, out Vector3 max);
                // The collider's bounds in the graph's space give the range of nodes it can touch.
                Vector3 lo = Vector3.one * float.MaxValue, hi = -lo;
                for (int k = 0; k < 8; k++)
                {
                    Vector3 l = inv * (new Vector3((k & 1) == 0 ? min.x : max.x, (k & 2) == 0 ? min.y : max.y, (k & 4) == 0 ? min.z : max.z) - origin);
                    lo = Vector3.Min(lo, l); hi = Vector3.Max(hi, l);
                }
                if (hi.y < -r || lo.y > CollisionHeight + r) continue;
                int x0 = Mathf.Max(0, (int)System.Math.Floor((lo.x - r) / ns + gw * 0.5f - 0.5f)), x1 = Mathf.Min(gw - 1, Mathf.CeilToInt((hi.x + r) / ns + gw * 0.5f - 0.5f));
                int z0 = Mathf.Max(0, (int)System.Math.Floor((lo.z - r) / ns + gd * 0.5f - 0.5f)), z1 = Mathf.Min(gd - 1, Mathf.CeilToInt((hi.z + r) / ns + gd * 0.5f - 0.5f));
                for (int z = z0; z <= z1; z++)
                    for (int x = x0; x <= x1; x++)
                    {
                        GraphNode n = nodes[z * gw + x];
                        if (!n.walkable) continue;
                        Vector3 p = NodeWorld(x, z);
                        if (Shape.Touch(Shape.Round(p, p + up, r), s, out _, out _)) n.walkable = false;
                    }
            }
        }

        // The walkable node nearest to p (searching rings of nodes outwards), or null.
        internal GraphNode GetNearest(Vector3 p)
        {
            if (nodes == null) return null;
            Vector3 l = inv * (p - origin);
            float fx = l.x / ns + gw * 0.5f - 0.5f, fz = l.z / ns + gd * 0.5f - 0.5f;
            int cx = Mathf.Clamp(Mathf.RoundToInt(fx), 0, gw - 1), cz = Mathf.Clamp(Mathf.RoundToInt(fz), 0, gd - 1);
            float e = Mathf.Sqrt((fx - cx) * (fx - cx) + (fz - cz) * (fz - cz));
            GraphNode best = null;
            float bd = float.MaxValue;
            for (int r = 0, rmax = Mathf.Max(gw, gd); r <= rmax && (best == null || r - e <= bd); r++)
                for (int dz = -r; dz <= r; dz++)
                    for (int dx = -r; dx <= r; dx += (dz == -r || dz == r || r == 0) ? 1 : 2 * r)
                    {
                        int x = cx + dx, z = cz + dz;
                        if (!Walkable(x, z)) continue;
                        float d = Mathf.Sqrt((x - fx) * (x - fx) + (z - fz) * (z - fz));
                        if (d < bd) { bd = d; best = nodes[z * gw + x]; }
                    }
            return best;
        }

        // The point of node n's square closest to p, at the node's height.
        internal Vector3 ClosestOnNode(GraphNode n, Vector3 p)
        {
            Vector3 c = (Vector3)n.position, l = inv * (p - c);
            float h = ns * 0.5f;
            return c + rot * new Vector3(Mathf.Clamp(l.x, -h, h), 0f, Mathf.Clamp(l.z, -h, h));
        }

        static readonly int[] DX = { 1, -1, 0, 0, 1, 1, -1, -1 }, DZ = { 0, 0, 1, -1, 1, -1, 1, -1 };

        // A* over the grid: 8 neighbours, straight steps cost 1000 and diagonal ones 1414 (per node), no corner cutting
        // (a diagonal step needs both side nodes walkable). Returns the nodes from start to end, or null if end is unreachable.
        internal List<GraphNode> Search(GraphNode start, GraphNode end)
        {
            int n = gw * gd, ex = end.index % gw, ez = end.index / gw;
            var g = new int[n];
            var from = new int[n];
            var closed = new bool[n];
            for (int i = 0; i < n; i++) g[i] = int.MaxValue;
            var open = new PriorityQueue<int, long>();
            long H(int i) { int ax = System.Math.Abs(i % gw - ex), az = System.Math.Abs(i / gw - ez); return 1000L * System.Math.Max(ax, az) + 414L * System.Math.Min(ax, az); }
            g[start.index] = 0; from[start.index] = -1;
            open.Enqueue(start.index, H(start.index));
            while (open.TryDequeue(out int cur, out _))
            {
                if (closed[cur]) continue;
                closed[cur] = true;
                if (cur == end.index) break;
                int cx = cur % gw, cz = cur / gw;
                for (int d = 0; d < 8; d++)
                {
                    int x = cx + DX[d], z = cz + DZ[d];
                    if (!Walkable(x, z) || (d >= 4 && (!Walkable(x, cz) || !Walkable(cx, z)))) continue;
                    int j = z * gw + x, ng = g[cur] + (d >= 4 ? 1414 : 1000);
                    if (closed[j] || ng >= g[j]) continue;
                    g[j] = ng; from[j] = cur;
                    long h = H(j);
                    open.Enqueue(j, ((ng + h) << 24) | h); // lowest f first, then nearest to the goal
                }
            }
            if (!closed[end.index]) return null;
            var path = new List<GraphNode>();
            for (int i = end.index; i != -1; i = from[i]) path.Add(nodes[i]);
            path.Reverse();
            return path;
        }
    }
}
