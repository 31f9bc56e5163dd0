// Stand-in for the Unity engine: the Unity 4 cloth, InteractiveCloth and ClothRenderer. The cloth
// is not simulated: it keeps its settings and its mesh, which stays as given.
namespace UnityEngine
{
    public class Cloth : Component
    {
        bool m_Enabled = true;
        float m_Damping, m_Thickness = 0.2f;
        bool m_UseGravity = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public float damping { get { return m_Damping; } set { m_Damping = value; } }
        public float thickness { get { return m_Thickness; } set { m_Thickness = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

        internal virtual Mesh ClothMesh() { return null; }
        public Vector3[] vertices { get { Mesh m = ClothMesh(); return m != null ? m.vertices : new Vector3[0]; } }
        public Vector3[] normals { get { Mesh m = ClothMesh(); return m != null ? m.normals : new Vector3[0]; } }
    }

    public sealed class InteractiveCloth : Cloth
    {
        Mesh m_Mesh;
        float m_Friction = 0.5f;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public float friction { get { return m_Friction; } set { m_Friction = value; } }

        public void AddForceAtPosition(Vector3 force, Vector3 position, float radius) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position, float radius, ForceMode mode) { }

        internal override Mesh ClothMesh() { return m_Mesh; }
    }

    public sealed class ClothRenderer : Renderer
    {
        internal override Mesh DrawnMesh()
        {
            Cloth cloth = gameObject.GetComponent<Cloth>();
            return cloth != null ? cloth.ClothMesh() : null;
        }
    }
}
