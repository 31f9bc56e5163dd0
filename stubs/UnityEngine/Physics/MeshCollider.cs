// Stand-in for the Unity engine: MeshCollider, taken as the oriented box of its mesh's bounds.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        // The bounds of the object's MeshFilter mesh, or a unit box when there is none.
        void World(out Vector3 c, out Quaternion q, out Vector3 h)
        {
            Vector3 center = Vector3.zero, size = Vector3.one;
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            if (mesh != null)
            {
                Bounds b = mesh.bounds;
                center = b.center; size = b.size;
            }
            Geometry.BoxPose(transform, center, size, out c, out q, out h);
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
