// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Stay/Exit receive.
namespace UnityEngine
{
    public class Collision
    {
        internal Rigidbody m_Rigidbody;
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
    }
}
