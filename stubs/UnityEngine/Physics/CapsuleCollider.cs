// Stand-in for the Unity engine: CapsuleCollider, along the local X (0), Y (1) or Z (2) axis.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// Nothing here changes radius, height or axis, so each capsule is 0.5 by 2 along local Y
        /// and centred on the transform; Unity lets these and the centre be set.
        /// </summary>
        float m_Radius = 0.5f;
        float m_Height = 2f;
        int m_Direction = 1;

        void World(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 c, scale; Quaternion q;
            Geometry.Pose(transform, Vector3.zero, out c, out q, out scale);
            int axis = Mathf.Clamp(m_Direction, 0, 2);
            float axisScale = Mathf.Abs(scale[axis]);
            float radiusScale = Mathf.Max(Mathf.Abs(scale[(axis + 1) % 3]), Mathf.Abs(scale[(axis + 2) % 3]));
            r = Mathf.Abs(m_Radius) * radiusScale;
            Vector3 up = Vector3.zero;
            up[axis] = 1f;
            Vector3 half = q * up * Mathf.Max(Mathf.Abs(m_Height) * axisScale * 0.5f - r, 0f);
            a = c - half; b = c + half;
        }

        internal override void GetAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 a, b; float r;
            World(out a, out b, out r);
            min = Vector3.Min(a, b) - Vector3.one * r; max = Vector3.Max(a, b) + Vector3.one * r;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            Vector3 a, b; float r;
            World(out a, out b, out r);
            return Geometry.CapsuleCast(a, b, r + inflate, origin, dir, out distance, out normal);
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 a, b; float r;
            World(out a, out b, out r);
            return Geometry.CapsuleClosest(a, b, r, position);
        }
    }
}
