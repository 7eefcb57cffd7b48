// Stand-in for Unity's renderers, meshes and materials (UnityEngine, UnityEngine.Rendering): value holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        // A renderer with no material set gets one blank placeholder, as every renderer of a Unity prefab has one.
        Material[] Mats => mats != null && mats.Length > 0 ? mats : (mats = new[] { new Material("Default-Material") });

        // The asset; setting it replaces slot 0.
        public Material sharedMaterial { get => Mats[0]; set { var m = (Material[])Mats.Clone(); m[0] = value; mats = m; } }

        // This renderer's own copy of slot 0, made on first read as Unity does; setting it is like setting sharedMaterial.
        public Material material { get => Instance(0); set => sharedMaterial = value; }

        // Copies of all slots, each this renderer's own instance.
        public Material[] materials
        {
            get
            {
                var result = new Material[Mats.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
        }

        Material Instance(int i)
        {
            Material m = Mats[i];
            if (m == null || m.owner == this) return m;
            var inst = new Material(m) { name = m.name + " (Instance)", owner = this };
            var copy = (Material[])mats.Clone(); // never write into an array a clone may share
            copy[i] = inst;
            mats = copy;
            return inst;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        internal List<Vector3> positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };
        internal float startWidth = 1f, endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index) positions.Add(Vector3.zero);
            positions[index] = position;
        }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; } // obsolete in Unity
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        internal CombineInstance[] combined;
        // No geometry is kept; the parts combined are recorded.
        public void CombineMeshes(CombineInstance[] combine) => combined = (CombineInstance[])combine.Clone();
    }

    public class Material : Object
    {
        Dictionary<string, object> props;
        internal Renderer owner; // the renderer whose instance this is
        Dictionary<string, object> P => props ??= new Dictionary<string, object>();

        internal Material() { }
        internal Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.P); }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => P[name] = value;
        public Color GetColor(string name) => P.TryGetValue(name, out object v) && v is Color c ? c : default;
        public void SetFloat(string name, float value) => P[name] = value;
        public float GetFloat(string name) => P.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTexture(string name, Texture value) => P[name] = value;
    }

    public class Texture : Object
    {
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class Sprite : Object { }
}
