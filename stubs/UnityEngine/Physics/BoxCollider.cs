// Stand-in for the Unity engine: BoxCollider, an oriented box.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        void World(out Vector3 c, out Quaternion q, out Vector3 h)
        {
            // The box always sits on the transform's position, because the local centre passed is
            // zero; Unity's BoxCollider also has a center property that offsets it.
            Geometry.BoxPose(transform, Vector3.zero, m_Size, out c, out q, out h);
        }

        internal override void GetAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 c, h; Quaternion q;
            World(out c, out q, out h);
            Geometry.BoxAabb(c, q, h, out min, out max);
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            Vector3 c, h; Quaternion q;
            World(out c, out q, out h);
            return Geometry.BoxCast(c, q, h, origin, dir, inflate, out distance, out normal);
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c, h; Quaternion q;
            World(out c, out q, out h);
            return Geometry.BoxClosest(c, q, h, position);
        }
    }
}
