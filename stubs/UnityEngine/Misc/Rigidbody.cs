// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>
    /// Minimal body. Forces added with AddForce take effect at the next step (as in Unity, the
    /// velocity read right after AddForce does not include them yet). A step runs each frame with
    /// the scaled delta time: a non-kinematic body that was launched upwards flies under gravity and
    /// lands back at the height it left from (velocity becomes zero there). A body at rest stays where
    /// the game puts it. A frozen position axis is held still (no gravity, no movement) and keeps its velocity.
    /// </summary>
    public class Rigidbody : Component
    {
        private Vector3 m_Velocity;
        private Vector3 pendingVelocityChange;
        private bool m_IsKinematic;
        private bool airborne;
        private float groundY;

        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                if (value.y > 0f && !m_IsKinematic) Launch();
            }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                m_IsKinematic = value;
                if (value) { airborne = false; pendingVelocityChange = Vector3.zero; }
            }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            float safeMass = mass > 0f ? mass : 1f;
            const float step = 0.02f;
            switch (mode)
            {
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / safeMass; break;
                case ForceMode.Acceleration: pendingVelocityChange += force * step; break;
                default: pendingVelocityChange += force * (step / safeMass); break;
            }
        }

        private void Launch()
        {
            if (airborne) return;
            airborne = true;
            groundY = transform.position.y;
        }

        // Called every frame by the stand-in's lifecycle (Update by reflection).
        private void Update()
        {
            Step(Time.deltaTime);
        }

        /// <summary>One physics step of dt seconds (the frame loop calls it; public for the host and tests).</summary>
        public void Step(float dt)
        {
            if (m_IsKinematic) { pendingVelocityChange = Vector3.zero; return; }
            if (pendingVelocityChange != Vector3.zero)
            {
                m_Velocity += pendingVelocityChange;
                pendingVelocityChange = Vector3.zero;
                if (m_Velocity.y > 0f) Launch();
            }
            if (!airborne || dt <= 0f) return;
            bool fx = (constraints & RigidbodyConstraints.FreezePositionX) != 0;
            bool fy = (constraints & RigidbodyConstraints.FreezePositionY) != 0;
            bool fz = (constraints & RigidbodyConstraints.FreezePositionZ) != 0;
            // A frozen axis is held still: no gravity, no movement, its velocity is kept for later.
            Vector3 v = m_Velocity;
            if (useGravity)
            {
                Vector3 g = Physics.gravity * dt;
                if (!fx) v.x += g.x;
                if (!fy) v.y += g.y;
                if (!fz) v.z += g.z;
            }
            if (drag > 0f) v *= 1f / (1f + drag * dt);
            m_Velocity = v;
            Vector3 p = transform.position;
            if (!fx) p.x += v.x * dt;
            if (!fy) p.y += v.y * dt;
            if (!fz) p.z += v.z * dt;
            if (!fy && p.y <= groundY && m_Velocity.y <= 0f)
            {
                p.y = groundY;
                m_Velocity = Vector3.zero;
                airborne = false;
            }
            transform.position = p;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
