// Stand-in for the Unity engine: renderers, which draw nothing but keep their materials (with
// Unity's per-renderer material instances), their switches and their world bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        bool m_CastShadows = true;
        bool m_ReceiveShadows = true;
        int m_SortingOrder;
        int m_SortingLayerID;
        string m_SortingLayerName = "Default";
        int m_LightmapIndex = -1;
        Transform m_ProbeAnchor;
        bool m_UseLightProbes;
        // The materials, as scenes hold them; a renderer starts with one default material, as the
        // scenes' renderers all had materials.
        Material[] m_Materials = { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
        // Slots holding copies this renderer made (by id, so a copy made by Instantiate makes its own).
        bool[] m_Instanced = { false };
        int m_InstancesOwner;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
        public bool useLightProbes { get { return m_UseLightProbes; } set { m_UseLightProbes = value; } }
        public Transform lightProbeAnchor { get { return m_ProbeAnchor; } set { m_ProbeAnchor = value; } }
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
        Transform m_RootBone;
        SkinQuality m_Quality = SkinQuality.Auto;
        bool m_UpdateWhenOffscreen;
        Bounds m_LocalBounds;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; if (value != null) m_LocalBounds = value.bounds; } }
        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
        public SkinQuality quality { get { return m_Quality; } set { m_Quality = value; } }
        public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }
        public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }

        // The pose is the bind pose: the baked mesh is the shared mesh.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || m_SharedMesh == null) return;
            Mesh copy = m_SharedMesh;
            mesh.Clear();
            mesh.vertices = copy.vertices;
            mesh.normals = copy.normals;
            mesh.tangents = copy.tangents;
            mesh.uv = copy.uv;
            mesh.uv2 = copy.uv2;
            mesh.colors = copy.colors;
            mesh.subMeshCount = copy.subMeshCount;
            for (int i = 0; i < copy.subMeshCount; i++) mesh.SetIndices(copy.GetIndices(i), copy.GetTopology(i), i);
            mesh.RecalculateBounds();
        }

        internal override Mesh DrawnMesh() { return m_SharedMesh; }
    }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
}
