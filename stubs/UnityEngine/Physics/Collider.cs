// Stand-in for the Unity engine: Collider, the base of the shapes the physics queries and simulation see.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        PhysicMaterial m_SharedMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>
        /// This stub computes the box even when the collider is disabled or its object is inactive;
        /// Unity gives an empty box in those cases.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                GetAabb(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public PhysicMaterial sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min, max;
            GetAabb(out min, out max);
            return Geometry.AabbClosest(min, max, position);
        }

        // The shape, in world space; each collider type gives its own.
        internal virtual void GetAabb(out Vector3 min, out Vector3 max) { min = max = transform.position; }
        internal virtual bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            return false;
        }
        internal virtual Vector3 ClosestPoint(Vector3 position) { return ClosestPointOnBounds(position); }

        internal bool IsLive { get { return !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
        internal PhysicMaterial EffectiveMaterial { get { return m_SharedMaterial ?? PhysicMaterial.s_Default; } }
    }
}
