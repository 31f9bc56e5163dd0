// Stand-in for the Unity engine: renderers, which draw nothing but keep their materials (with
// Unity's per-renderer material instances), their switches and their world bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        // The materials, as scenes hold them; a renderer starts with one default material, as the
        // scenes' renderers all had materials.
        Material[] m_Materials = { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
        // Slots holding copies this renderer made (by id, so a copy made by Instantiate makes its own).
        bool[] m_Instanced = { false };
        int m_InstancesOwner;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set
            {
                if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Instanced = new bool[1]; }
                m_Materials[0] = value;
                m_Instanced[0] = false;
            }
        }
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { material = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = new bool[m_Materials.Length];
                m_InstancesOwner = GetInstanceID();
            }
        }

        Material Instance(int slot)
        {
            if (m_InstancesOwner != GetInstanceID())
            {
                m_Instanced = new bool[m_Materials.Length];
                m_InstancesOwner = GetInstanceID();
            }
            Material shared = m_Materials[slot];
            if (shared != null && !m_Instanced[slot])
            {
                m_Materials[slot] = new Material(shared) { name = shared.name + " (Instance)" };
                m_Instanced[slot] = true;
            }
            return m_Materials[slot];
        }

        // The mesh it draws, in local space, for the bounds; none gives a point at the position.
        internal virtual Mesh DrawnMesh() { return null; }

        public Bounds bounds
        {
            get
            {
                Mesh mesh = DrawnMesh();
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                var world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = local.extents;
                    var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(m.MultiplyPoint3x4(local.center + corner));
                }
                return world;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        internal override Mesh DrawnMesh()
        {
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        Mesh m_SharedMesh;
        Transform[] m_Bones = new Transform[0];
        SkinQuality m_Quality = SkinQuality.Auto;
        Bounds m_LocalBounds;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; if (value != null) m_LocalBounds = value.bounds; } }
        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
        public SkinQuality quality { get { return m_Quality; } set { m_Quality = value; } }

        internal override Mesh DrawnMesh() { return m_SharedMesh; }
    }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
}
