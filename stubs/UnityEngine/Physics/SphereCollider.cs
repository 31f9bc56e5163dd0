// Stand-in for the Unity engine: SphereCollider, scaled by the largest axis of the transform's scale.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        /// <summary>
        /// The sphere is always centred on the transform; Unity's SphereCollider also has a center
        /// offset, which this lacks.
        /// </summary>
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

        internal override bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            Vector3 c; float r;
            World(out c, out r);
            return Geometry.SphereCast(c, r + inflate, origin, dir, out distance, out normal);
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c; float r;
            World(out c, out r);
            return Geometry.SphereClosest(c, r, position);
        }
    }
}
