// Stand-in for the A* Pathfinding Project's Seeker and Path (Pathfinding): path requests from start to end on the grid graph.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        internal Vector3 start, end;
        bool m_Error;

        public bool error => m_Error;
        public List<Vector3> vectorPath;
        public List<GraphNode> path;

        internal Path(Vector3 start, Vector3 end) { this.start = start; this.end = end; }

        // Nearest walkable nodes to start and end, then A*; vectorPath is the node positions with its first and last points
        // moved to the closest points of the start and end nodes (the asset's default start/end modifier). Unreachable: error.
        internal void Calculate(GridGraph graph)
        {
            vectorPath = new List<Vector3>();
            path = new List<GraphNode>();
            GraphNode a = graph?.GetNearest(start), b = a == null ? null : graph.GetNearest(end);
            List<GraphNode> nodes = b == null ? null : graph.Search(a, b);
            if (nodes == null) { m_Error = true; return; }
            path = nodes;
            foreach (GraphNode n in nodes) vectorPath.Add((Vector3)n.position);
            if (vectorPath.Count == 1) vectorPath.Add(vectorPath[0]);
            vectorPath[0] = graph.ClosestOnNode(a, start);
            vectorPath[vectorPath.Count - 1] = graph.ClosestOnNode(b, end);
        }

        internal void Fail() { vectorPath = new List<Vector3>(); path = new List<GraphNode>(); m_Error = true; }
    }

    public class Seeker : MonoBehaviour
    {
        Path current;

        // The path is calculated and the callback called by AstarPath.active on the next frame; a newer request from the same
        // seeker cancels a pending one (its callback is not called). With no AstarPath in the scene the path fails at once.
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var p = new Path(start, end);
            current = p;
            if (AstarPath.active == null) { p.Fail(); callback?.Invoke(p); return p; }
            AstarPath.active.Enqueue(p, q => { if (this != null && q == current) callback?.Invoke(q); });
            return p;
        }
    }
}
