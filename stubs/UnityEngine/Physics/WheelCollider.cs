// Stand-in for the Unity engine: WheelCollider, a wheel that finds the ground with a ray down from its
// centre and drives its Rigidbody along its forward with motorTorque; WheelHit, its ground contact.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        float m_Radius = 0.5f;
        float m_SuspensionDistance = 0.3f;
        float m_MotorTorque;
        float m_BrakeTorque;
        float m_Rpm;
        bool m_Grounded;
        WheelHit m_Hit;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float suspensionDistance { get { return m_SuspensionDistance; } set { m_SuspensionDistance = value; } }
        public float motorTorque { get { return m_MotorTorque; } set { m_MotorTorque = value; } }
        public float brakeTorque { get { return m_BrakeTorque; } set { m_BrakeTorque = value; } }
        public float rpm { get { return m_Rpm; } }
        public bool isGrounded { get { return m_Grounded; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = m_Grounded ? m_Hit : new WheelHit();
            return m_Grounded;
        }

        void World(out Vector3 c, out float r)
        {
            Geometry.SpherePose(transform, Vector3.zero, m_Radius, out c, out r);
        }

        internal override void GetAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 c; float r;
            World(out c, out r);
            min = c - Vector3.one * r; max = c + Vector3.one * r;
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c; float r;
            World(out c, out r);
            return Geometry.SphereClosest(c, r, position);
        }

        Vector3 DriveDirection(Vector3 groundNormal)
        {
            Vector3 forward = transform.forward;
            Vector3 along = Vector3.ProjectOnPlane(forward, groundNormal).normalized;
            return along == Vector3.zero ? forward : along;
        }

        // Run by Physics.Simulate before the body moves: ground contact, motor force and brakes.
        internal void Simulate(Rigidbody body, float dt)
        {
            Vector3 c; float r;
            World(out c, out r);
            RaycastHit hit = new RaycastHit();
            m_Grounded = body != null && Physics.CastFiltered(c, -transform.up, r + Mathf.Max(m_SuspensionDistance, 0f) + 0.01f, body, out hit);
            if (!m_Grounded) { m_Hit = new WheelHit(); return; }
            Vector3 forward = DriveDirection(hit.normal);
            // WheelHit.force is the whole body's weight, mass times gravity, on each grounded
            // wheel alike; Unity reports the force the wheel's contact actually applies.
            m_Hit = new WheelHit
            {
                point = hit.point, normal = hit.normal, collider = hit.collider, forwardDir = forward,
                sidewaysDir = Vector3.Cross(hit.normal, forward), force = body.mass * Physics.gravity.magnitude
            };
            if (body.isKinematic || r <= 0f) return;
            // Unlike Unity, with its suspension spring and tyre friction, this pushes the body
            // along the ground by torque over radius (100 at radius 0.5 gives 200) and brakes only
            // by cutting speed.
            body.m_Force += forward * (m_MotorTorque / r);
            float speed = Vector3.Dot(body.m_Velocity, forward);
            float brake = Mathf.Min(Mathf.Abs(speed), Mathf.Abs(m_BrakeTorque) / r / body.mass * dt);
            body.m_Velocity -= forward * (Mathf.Sign(speed) * brake);
        }

        // Run after the body moved: the wheel turns with the ground speed.
        internal void UpdateRpm(Rigidbody body)
        {
            Vector3 c; float r;
            World(out c, out r);
            if (!m_Grounded || body == null || r <= 0f) return;
            m_Rpm = Vector3.Dot(body.GetPointVelocity(c), m_Hit.forwardDir) / (2f * Mathf.PI * r) * 60f;
        }
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
        public float force { get; set; }
        public Collider collider { get; set; }
    }
}
