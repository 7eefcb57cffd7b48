// Stand-in for Unity's Rigidbody (UnityEngine): velocity integration with gravity, drag and constraints, forces, sleeping; a falling
// body comes to rest on the top of a static collider under it (Physics.Floor), the only contact response.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        Vector3 m_Velocity, m_AngularVelocity;
        Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW; // applied at the next physics step
        bool m_Awake = true;

        public Rigidbody() { Physics.bodies.Add(this); }

        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Awake = true; } }
        public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; m_Awake = true; } }

        public bool IsSleeping() => !m_Awake;
        public void WakeUp() => m_Awake = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Awake = true;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / m; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / m; break;
                default: m_DeltaV += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        // The inertia tensor is taken as mass along every axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_Awake = true;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: m_AngAccel += torque / m; break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: m_DeltaW += torque / m; break;
                default: m_DeltaW += torque; break;
            }
        }

        // Pushes away from the explosion, scaled down linearly with the distance to the body's nearest collider point.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 near = transform.position;
            float best = (near - explosionPosition).sqrMagnitude;
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 p = c.WorldShape().Closest(explosionPosition);
                float d2 = (p - explosionPosition).sqrMagnitude;
                if (d2 < best) { best = d2; near = p; }
            }
            float dist = Mathf.Sqrt(best);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            Vector3 dir = near - (explosionPosition - Vector3.up * upwardsModifier);
            AddForce((dir.sqrMagnitude > 1e-8f ? dir.normalized : Vector3.up) * f, mode);
        }

        internal void Step(float dt)
        {
            Vector3 accel = m_Accel, dv = m_DeltaV, aaccel = m_AngAccel, dw = m_DeltaW;
            m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
            // Sleeping bodies are stepped too, so gravity still acts on them each step, unlike
            // Unity, which leaves a sleeping body still until something wakes it.
            if (isKinematic) return;
            if (useGravity) accel += Physics.gravity;
            Vector3 v = (m_Velocity + accel * dt + dv) * Mathf.Max(0f, 1f - drag * dt);
            Vector3 w = (m_AngularVelocity + aaccel * dt + dw) * Mathf.Max(0f, 1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            v = Freeze(v, (int)constraints >> 0);
            w = Freeze(w, (int)constraints >> 3);
            transform.position += v * dt;
            // Landing zeroes all linear and angular velocity, horizontal parts included, so the
            // body stops dead where Unity's solver would let it slide, roll or bounce.
            if (v.y < 0f && Physics.Floor(this, v.y * dt, out float lift)) { transform.position += Vector3.up * lift; v = w = Vector3.zero; }
            float speed = w.magnitude;
            if (speed > 0f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
            // Falls asleep (and stops) when its mass-normalised kinetic energy drops under Unity's default threshold.
            m_Awake = 0.5f * (v.sqrMagnitude + w.sqrMagnitude) >= 0.005f;
            m_Velocity = m_Awake ? v : Vector3.zero;
            m_AngularVelocity = m_Awake ? w : Vector3.zero;
        }

        static Vector3 Freeze(Vector3 v, int bits)
        {
            if ((bits & 2) != 0) v.x = 0f;
            if ((bits & 4) != 0) v.y = 0f;
            if ((bits & 8) != 0) v.z = 0f;
            return v;
        }
    }
}
