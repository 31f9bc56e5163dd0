// Stand-in for the Unity engine: renderers, which draw nothing but keep their materials (with
// Unity's per-renderer material instances) and their switches.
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
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer { }
}
