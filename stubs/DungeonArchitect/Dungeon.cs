// Stand-in for Dungeon Architect (asset store): the Dungeon component, config/model/builder bases, markers, event hooks, grid geometry.
// Build() lays out the dungeon (GridDungeonBuilder), calls the listeners' OnPostDungeonLayoutBuild, runs the marker emitters, then
// OnPostDungeonBuild. Themes are built in their plainest form: each theme's marker nodes place their template on the matching markers,
// placed, turned and scaled by the marker's transform, by the nodes' affinity and consume-on-attach.
using System.Collections.Generic;
using UnityEngine;
using DungeonArchitect.Builders.Grid;
using DungeonArchitect.Graphs;

namespace DungeonArchitect
{
    public struct IntVector
    {
        public int x, y, z;
        public IntVector(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator *(IntVector a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    // A rectangle of grid cells on the XZ plane: Location is its min corner, Size its extent (y unused, 0).
    public class Rectangle
    {
        public IntVector Location, Size;
        public Rectangle(int x, int z, int width, int length) { Location = new IntVector(x, 0, z); Size = new IntVector(width, 0, length); }

        internal int X => Location.x;
        internal int Z => Location.z;
        internal int Width => Size.x;
        internal int Length => Size.z;
        public IntVector Center => new IntVector(X + Width / 2, Location.y, Z + Length / 2);
        public Vector3 CenterF => new Vector3(X + Width / 2f, Location.y, Z + Length / 2f);

        public IntVector[] GetCorners() => new[]
        {
            new IntVector(X, 0, Z), new IntVector(X + Width, 0, Z), new IntVector(X + Width, 0, Z + Length), new IntVector(X, 0, Z + Length)
        };

        public bool Contains_Inclusive(int x, int z) => x >= X && x <= X + Width && z >= Z && z <= Z + Length;
        public bool Contains_Float(float x, float z) => x >= X && x < X + Width && z >= Z && z < Z + Length;
        public bool Contains_Float_Inclusive(float x, float z) => x >= X && x <= X + Width && z >= Z && z <= Z + Length;

        // The side of the room nearest to a point (grid units), as the index of the door direction it faces:
        // 0 = +Z side, 1 = -Z side, 2 = +X side, 3 = -X side (the order of DoorDirection, DoorObj.cs).
        public int GetPlayerDoorDirection(float x, float z)
        {
            float[] d = { Z + Length - z, z - Z, X + Width - x, x - X };
            int best = 0;
            for (int i = 1; i < 4; i++) if (d[i] < d[best]) best = i;
            return best;
        }

        internal bool Overlaps(Rectangle o) => X < o.X + o.Width && o.X < X + Width && Z < o.Z + o.Length && o.Z < Z + Length;
    }

    public class DungeonConfig : MonoBehaviour
    {
        public uint Seed;
    }

    public abstract class DungeonModel : MonoBehaviour
    {
        public virtual void ResetModel() { }
    }

    // A marker (prop socket) emitted on the layout; the themes would place art on them.
    public class PropSocket
    {
        public int Id;
        public string SocketType;
        public Matrix4x4 Transform;
        public IntVector gridPosition;
        public int cellId;
    }

    public abstract class DungeonBuilder : MonoBehaviour
    {
        protected DungeonModel model;
        readonly List<PropSocket> propSockets = new List<PropSocket>();
        public DungeonModel Model => model;
        public List<PropSocket> PropSockets => propSockets;

        public virtual void BuildDungeon(DungeonConfig config, DungeonModel model) { this.model = model; propSockets.Clear(); }

        public void EmitMarker(string SocketType, Matrix4x4 _transform, IntVector gridPosition, int cellId) =>
            propSockets.Add(new PropSocket { Id = propSockets.Count, SocketType = SocketType, Transform = _transform, gridPosition = gridPosition, cellId = cellId });

        internal void ClearSockets() => propSockets.Clear();
    }

    public class DungeonEventListener : MonoBehaviour
    {
        public virtual void OnPostDungeonLayoutBuild(Dungeon dungeon, DungeonModel model) { }
        public virtual void OnPostDungeonBuild(Dungeon dungeon, DungeonModel model) { }
    }

    public class DungeonMarkerEmitter : MonoBehaviour
    {
        public virtual void EmitMarkers(DungeonBuilder builder) { }
    }

    public class Dungeon : MonoBehaviour
    {
        public List<Graph> dungeonThemes = new List<Graph>();

        // The config, model and builder are components on the dungeon's object; a grid one is added if none is there.
        public DungeonConfig Config => GetComponent<DungeonConfig>() ?? gameObject.AddComponent<GridDungeonConfig>();
        DungeonModel Model => GetComponent<DungeonModel>() ?? gameObject.AddComponent<GridDungeonModel>();
        DungeonBuilder Builder => GetComponent<DungeonBuilder>() ?? gameObject.AddComponent<GridDungeonBuilder>();

        readonly List<GameObject> built = new List<GameObject>();

        public void Build()
        {
            DungeonConfig config = Config;
            DungeonModel model = Model;
            DungeonBuilder builder = Builder;
            builder.BuildDungeon(config, model);
            foreach (var listener in GetComponents<DungeonEventListener>())
                if (listener.enabled) listener.OnPostDungeonLayoutBuild(this, model);
            foreach (var emitter in GetComponents<DungeonMarkerEmitter>())
                if (emitter.enabled) emitter.EmitMarkers(builder);
            var random = new System.Random(unchecked((int)config.Seed));
            foreach (Graph theme in dungeonThemes)
                if (theme != null)
                    foreach (PropSocket socket in builder.PropSockets)
                        foreach (MarkerNode node in theme.Markers)
                        {
                            if (node.Caption != socket.SocketType || node.Template == null || random.NextDouble() >= node.Affinity) continue;
                            Matrix4x4 m = socket.Transform;
                            GameObject placed = Instantiate(node.Template, m.MultiplyPoint3x4(Vector3.zero), Quaternion.LookRotation(m.MultiplyVector(Vector3.forward)));
                            placed.transform.localScale = new Vector3(m.MultiplyVector(Vector3.right).magnitude, m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude);
                            built.Add(placed);
                            if (node.ConsumeOnAttach) break;
                        }
            foreach (var listener in GetComponents<DungeonEventListener>())
                if (listener.enabled) listener.OnPostDungeonBuild(this, model);
        }

        public void DestroyDungeon()
        {
            foreach (GameObject go in built) if (go != null) DestroyImmediate(go);
            built.Clear();
            GetComponent<DungeonModel>()?.ResetModel();
            GetComponent<DungeonBuilder>()?.ClearSockets();
        }
    }

    public class DungeonSceneProvider : MonoBehaviour
    {
        public GameObject itemParent;
    }

    public class PooledDungeonSceneProvider : DungeonSceneProvider { }

    // Put by the scene provider on each object a theme node spawns.
    public class DungeonSceneProviderData : MonoBehaviour
    {
        public string NodeId;
    }
}

namespace DungeonArchitect.Graphs
{
    // A theme graph asset. Stand-in only: its marker nodes, each with the one game object (template) it places on its markers.
    public class Graph : ScriptableObject
    {
        public List<MarkerNode> Markers = new List<MarkerNode>();
    }

    // As the asset's visual nodes: placed with the chance of its affinity (from the dungeon's seed), in order; one that consumes
    // the marker leaves it to no node after it.
    [System.Serializable]
    public class MarkerNode
    {
        public string Caption;
        public GameObject Template;
        public float Affinity = 1f;
        public bool ConsumeOnAttach;
    }
}
