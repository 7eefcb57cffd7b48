// Stand-in for the A* Pathfinding Project's AstarPath (global namespace): holds the graphs, scans them and returns requested paths.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    readonly NavGraph[] m_Graphs = { new GridGraph() };
    public NavGraph[] graphs => m_Graphs;

    // Paths are calculated and their callbacks called in this object's Update of the frame after the request.
    readonly List<(Path path, OnPathDelegate callback, int frame)> queue = new List<(Path, OnPathDelegate, int)>();

    void Awake() { active = this; }
    void OnEnable() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    public void Scan()
    {
        foreach (NavGraph g in m_Graphs) g.ScanInternal();
    }

    internal void Enqueue(Path p, OnPathDelegate callback) => queue.Add((p, callback, Time.frameCount));

    void Update()
    {
        List<(Path path, OnPathDelegate callback, int frame)> due = queue.FindAll(q => q.frame < Time.frameCount);
        queue.RemoveAll(q => q.frame < Time.frameCount);
        foreach (var q in due)
        {
            q.path.Calculate((GridGraph)m_Graphs[0]);
            q.callback(q.path);
        }
    }
}
