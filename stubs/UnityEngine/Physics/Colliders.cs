// Stand-in for Unity's colliders (UnityEngine): Collider and the box, sphere, capsule and mesh shapes, placed by their transforms.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Every collider (also clones made by Instantiate) registers itself; destroyed ones are dropped by Physics.
        public Collider() { Physics.colliders.Add(this); }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                WorldShape().GetAABB(out Vector3 min, out Vector3 max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The collider's shape in world space; the base (and MeshCollider) is a unit box scaled by the transform.
        internal virtual Shape WorldShape() => Shape.Box(transform, Vector3.zero, Vector3.one);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape() => Shape.Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 c = Shape.Place(transform, center, out Quaternion q, out Vector3 s);
            return Shape.Round(c, c, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z

        internal override Shape WorldShape()
        {
            Vector3 c = Shape.Place(transform, center, out Quaternion q, out Vector3 s);
            float sx = Mathf.Abs(s.x), sy = Mathf.Abs(s.y), sz = Mathf.Abs(s.z);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? sx : direction == 2 ? sz : sy;
            float across = direction == 0 ? Mathf.Max(sy, sz) : direction == 2 ? Mathf.Max(sx, sy) : Mathf.Max(sx, sz);
            float r = radius * across;
            float half = Mathf.Max(height * along * 0.5f, r) - r;
            Vector3 w = q * axis * half;
            return Shape.Round(c - w, c + w, r);
        }
    }

    // Treated as a unit box scaled by the transform (no mesh data in the stand-in).
    public class MeshCollider : Collider { }
}
