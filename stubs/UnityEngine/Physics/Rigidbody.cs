// Stand-in for the Unity engine: Rigidbody, a body that Physics.Simulate moves by velocity, gravity and forces.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal Vector3 m_Velocity;
        internal Vector3 m_AngularVelocity;
        internal Vector3 m_Force, m_Torque, m_VelocityChange, m_AngularVelocityChange;
        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        float m_MaxAngularVelocity = 7f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        bool m_DetectCollisions = true;
        RigidbodyConstraints m_Constraints;
        Vector3 m_CenterOfMass;
        bool m_CenterOfMassSet;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
        public float drag { get { return m_Drag; } set { m_Drag = Mathf.Max(value, 0f); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Mathf.Max(value, 0f); } }
        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        // Local; unless set, the centre of the body's colliders.
        public Vector3 centerOfMass
        {
            // When unset, this is the middle of the world-aligned box around the body's solid
            // colliders, not the centre of their shapes weighted by volume that Unity computes.
            get { return m_CenterOfMassSet ? m_CenterOfMass : transform.InverseTransformPoint(ColliderCenter()); }
            set { m_CenterOfMass = value; m_CenterOfMassSet = true; }
        }
        public Vector3 worldCenterOfMass { get { return m_CenterOfMassSet ? transform.TransformPoint(m_CenterOfMass) : ColliderCenter(); } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * m_Mass; break;
                case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
                case ForceMode.VelocityChange: m_VelocityChange += force; break;
            }
        }

        /// <summary>
        /// Unity also has AddTorque with just a torque, meaning ForceMode.Force; this stub needs
        /// the mode given.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_Torque += torque * (m_Mass * Inertia()); break;
                case ForceMode.Impulse: m_AngularVelocityChange += torque / (m_Mass * Inertia()); break;
                case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass); }

        // The world box around the body's own solid colliders, or a point at its position.
        internal bool ColliderBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
            bool any = false;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.IsLive || c.isTrigger || c.attachedRigidbody != this) continue;
                Vector3 cmin, cmax;
                c.GetAabb(out cmin, out cmax);
                if (any) { min = Vector3.Min(min, cmin); max = Vector3.Max(max, cmax); }
                else { min = cmin; max = cmax; any = true; }
            }
            return any;
        }

        Vector3 ColliderCenter()
        {
            Vector3 min, max;
            ColliderBox(out min, out max);
            return (min + max) * 0.5f;
        }

        // Rotational inertia per unit mass, from the size of the body's colliders (a box's).
        internal float Inertia()
        {
            Vector3 min, max;
            ColliderBox(out min, out max);
            // The box is world-aligned, so this figure changes as the body turns and is one number
            // for all axes; Unity keeps a body-fixed inertia tensor with a value per axis.
            return Mathf.Max((max - min).sqrMagnitude / 12f, 1e-3f);
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }
}
