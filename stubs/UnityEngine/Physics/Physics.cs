// Stand-in for Unity's physics (UnityEngine): brute-force queries over the live colliders, and the per-frame step
// that moves rigidbodies and raises OnTrigger*/OnCollision* when colliders begin, keep or stop overlapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;

        // As in Unity: the rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal; // points from the other collider towards this one
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal ContactPoint[] m_Contacts;

        public Collider collider => m_Collider;
        public GameObject gameObject => m_Body != null ? m_Body.gameObject : m_Collider.gameObject;
        public ContactPoint[] contacts => m_Contacts;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Fixed at true in this stub; in Unity, Physics.queriesHitTriggers is a settable property
        /// with that default, so here a UseGlobal query always includes triggers.
        /// </summary>
        const bool QueriesHitTriggers = true;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out _);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true).OrderBy(h => h.distance).ToArray();

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => colliders.Where(c => Queried(c, layerMask, queryTriggerInteraction) && c.WorldShape().Distance(position) <= radius).ToArray();

        static bool Nearest(Vector3 o, Vector3 dir, float radius, float maxDistance, int mask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = default;
            bool found = false;
            foreach (RaycastHit h in Cast(o, dir, radius, maxDistance, mask, q, false))
                if (!found || h.distance < hit.distance) { hit = h; found = true; }
            return found;
        }

        // A prefab asset is not in the scene: its colliders take no part.
        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.isAsset;

        // A live collider that a query with this layer mask and trigger setting reports.
        static bool Queried(Collider c, int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && QueriesHitTriggers);
            return Live(c) && (mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || triggers);
        }

        // Sweeps a sphere of the given radius (0 = ray) along the ray. Colliders the sweep starts inside are skipped,
        // except by the *All queries, which report them at distance 0 with point zero, as Unity does.
        static List<RaycastHit> Cast(Vector3 o, Vector3 dir, float radius, float maxDistance, int mask, QueryTriggerInteraction q, bool all)
        {
            var hits = new List<RaycastHit>();
            if (dir.sqrMagnitude < 1e-12f) return hits;
            Vector3 d = dir.normalized;
            foreach (Collider c in colliders)
            {
                if (!Queried(c, mask, q)) continue;
                Shape s = c.WorldShape();
                if (s.Distance(o) <= radius)
                {
                    if (all && radius > 0f) hits.Add(new RaycastHit { m_Collider = c, point = Vector3.zero, normal = -d, distance = 0f });
                    continue;
                }
                float t = s.Enter(o, d, radius);
                if (t < 0f || t > maxDistance) continue;
                Vector3 p = o + d * t, n = s.Normal(p, -d);
                hits.Add(new RaycastHit { m_Collider = c, point = p - n * radius, normal = n, distance = t });
            }
            return hits;
        }

        // ---- simulation ----

        // How far a body that fell by 'fell' this step must rise to rest on the top of a static solid collider (no rigidbody, not a
        // trigger) that it was above before the step and now sinks into: the floor it lands on.
        static List<(Vector3 min, Vector3 max)> s_Floors;
        /// <summary>
        /// Floors are the axis-aligned bounds of static colliders, so a body comes to rest on the
        /// top of that box even when the collider is a sphere, a capsule or rotated, unlike Unity,
        /// which uses the collider's real shape.
        /// </summary>
        internal static bool Floor(Rigidbody rb, float fell, out float lift)
        {
            lift = 0f;
            if (s_Floors == null)
            {
                s_Floors = new List<(Vector3, Vector3)>();
                foreach (Collider c in colliders)
                    if (Live(c) && !c.isTrigger && c.attachedRigidbody == null) { c.WorldShape().GetAABB(out Vector3 min, out Vector3 max); s_Floors.Add((min, max)); }
            }
            foreach (Collider own in rb.GetComponentsInChildren<Collider>())
            {
                if (!Live(own) || own.isTrigger || own.attachedRigidbody != rb) continue;
                own.WorldShape().GetAABB(out Vector3 bmin, out Vector3 bmax);
                foreach (var (min, max) in s_Floors)
                    if (bmin.x <= max.x && bmax.x >= min.x && bmin.z <= max.z && bmax.z >= min.z && bmin.y < max.y && (bmin.y + bmax.y) / 2f - fell >= max.y)
                        lift = Mathf.Max(lift, max.y - bmin.y);
            }
            return lift > 0f;
        }

        class Pair { public long key; public Collider a, b; public bool trigger; public Vector3 normal, pointOnB, pointOnA; }
        struct Entry { public Collider c; public Shape s; public Vector3 min, max; public Rigidbody rb; }

        static Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>();

        /// <summary>
        /// Contacts here only raise the OnTrigger and OnCollision messages: overlapping colliders
        /// are never pushed apart or bounced, unlike Unity's solver, and the only response is a
        /// falling body resting on a static floor.
        /// </summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0f) return;
            bodies.RemoveAll(b => b == null);
            colliders.RemoveAll(c => c == null);
            s_Floors = null;   // the static colliders are gathered once a step, when a body first falls
            foreach (Rigidbody b in bodies)
                if (b.gameObject.activeInHierarchy && !b.gameObject.isAsset) b.Step(dt);

            var live = new List<Entry>();
            foreach (Collider c in colliders)
            {
                if (!Live(c)) continue;
                var e = new Entry { c = c, s = c.WorldShape(), rb = c.attachedRigidbody };
                e.s.GetAABB(out e.min, out e.max);
                live.Add(e);
            }

            var now = new Dictionary<long, Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                Entry A = live[i];
                if (A.rb == null) continue; // pairs need a rigidbody on at least one side
                for (int j = 0; j < live.Count; j++)
                {
                    Entry B = live[j];
                    if (j == i || (B.rb != null && j < i) || (B.rb != null && A.rb == B.rb)) continue;
                    bool trigger = A.c.isTrigger || B.c.isTrigger;
                    // Unity's matrix: collision messages need a non-kinematic body; trigger messages any body.
                    if (!trigger && A.rb.isKinematic && (B.rb == null || B.rb.isKinematic)) continue;
                    if (A.min.x > B.max.x + 1e-4f || B.min.x > A.max.x + 1e-4f || A.min.y > B.max.y + 1e-4f || B.min.y > A.max.y + 1e-4f
                        || A.min.z > B.max.z + 1e-4f || B.min.z > A.max.z + 1e-4f) continue;
                    if (!Shape.Touch(A.s, B.s, out Vector3 pa, out Vector3 pb)) continue;

                    Vector3 n = pa - pb;
                    if (n.sqrMagnitude < 1e-10f) n = A.s.Center - B.s.Center;
                    n = n.sqrMagnitude < 1e-10f ? Vector3.up : n.normalized;
                    float ra = A.s.box ? 0f : A.s.r, rbR = B.s.box ? 0f : B.s.r;
                    bool aFirst = A.c.GetInstanceID() < B.c.GetInstanceID();
                    Entry first = aFirst ? A : B, second = aFirst ? B : A;
                    long key = ((long)first.c.GetInstanceID() << 32) ^ (uint)second.c.GetInstanceID();
                    now[key] = aFirst
                        ? new Pair { key = key, a = A.c, b = B.c, trigger = trigger, normal = n, pointOnB = pb + n * rbR, pointOnA = pa - n * ra }
                        : new Pair { key = key, a = B.c, b = A.c, trigger = trigger, normal = -n, pointOnB = pa - n * ra, pointOnA = pb + n * rbR };
                }
            }

            Dictionary<long, Pair> prev = s_Pairs;
            s_Pairs = now;
            foreach (Pair p in prev.Values)
                if (!now.TryGetValue(p.key, out Pair cur) || cur.trigger != p.trigger) Send(p, "Exit");
            foreach (Pair p in now.Values)
                Send(p, prev.TryGetValue(p.key, out Pair old) && old.trigger == p.trigger ? "Stay" : "Enter");
        }

        static void Send(Pair p, string phase)
        {
            bool exit = phase == "Exit";
            string msg = (p.trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(p.a, msg, p.trigger ? p.b : (object)MakeCollision(p.b, exit, p.pointOnB, p.normal));
            Deliver(p.b, msg, p.trigger ? p.a : (object)MakeCollision(p.a, exit, p.pointOnA, -p.normal));
        }

        static Collision MakeCollision(Collider other, bool exit, Vector3 point, Vector3 normal) => new Collision
        {
            m_Collider = other,
            m_Body = other != null ? other.attachedRigidbody : null,
            m_Contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { m_Point = point, m_Normal = normal } }
        };

        // To the collider's object and, when its rigidbody sits on a parent, to the rigidbody's object too.
        static void Deliver(Collider self, string msg, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            if (go != null && go.activeInHierarchy) Engine.SendToScripts(go, msg, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) Engine.SendToScripts(rb.gameObject, msg, arg);
        }
    }
}
