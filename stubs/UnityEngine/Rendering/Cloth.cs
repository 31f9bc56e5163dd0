// Stand-in for the Unity engine: the Unity 4 cloth, InteractiveCloth and ClothRenderer. The cloth
// is not simulated: it keeps its settings and its mesh, which stays as given.
namespace UnityEngine
{
    public class Cloth : Component
    {
        bool m_Enabled = true;
        float m_BendingStiffness = 1f, m_StretchingStiffness = 1f, m_Damping, m_Thickness = 0.2f;
        bool m_UseGravity = true, m_SelfCollision;
        Vector3 m_ExternalAcceleration, m_RandomAcceleration;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public float bendingStiffness { get { return m_BendingStiffness; } set { m_BendingStiffness = value; } }
        public float stretchingStiffness { get { return m_StretchingStiffness; } set { m_StretchingStiffness = value; } }
        public float damping { get { return m_Damping; } set { m_Damping = value; } }
        public float thickness { get { return m_Thickness; } set { m_Thickness = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool selfCollision { get { return m_SelfCollision; } set { m_SelfCollision = value; } }
        public Vector3 externalAcceleration { get { return m_ExternalAcceleration; } set { m_ExternalAcceleration = value; } }
        public Vector3 randomAcceleration { get { return m_RandomAcceleration; } set { m_RandomAcceleration = value; } }

        internal virtual Mesh ClothMesh() { return null; }
        public Vector3[] vertices { get { Mesh m = ClothMesh(); return m != null ? m.vertices : new Vector3[0]; } }
        public Vector3[] normals { get { Mesh m = ClothMesh(); return m != null ? m.normals : new Vector3[0]; } }
    }

    public sealed class InteractiveCloth : Cloth
    {
        Mesh m_Mesh;
        float m_Friction = 0.5f, m_Density = 1f, m_Pressure, m_CollisionResponse, m_TearFactor, m_AttachmentTearFactor = 0.5f, m_AttachmentResponse = 0.2f;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public float friction { get { return m_Friction; } set { m_Friction = value; } }
        public float density { get { return m_Density; } set { m_Density = value; } }
        public float pressure { get { return m_Pressure; } set { m_Pressure = value; } }
        public float collisionResponse { get { return m_CollisionResponse; } set { m_CollisionResponse = value; } }
        public float tearFactor { get { return m_TearFactor; } set { m_TearFactor = value; } }
        public float attachmentTearFactor { get { return m_AttachmentTearFactor; } set { m_AttachmentTearFactor = value; } }
        public float attachmentResponse { get { return m_AttachmentResponse; } set { m_AttachmentResponse = value; } }
        public bool isTeared { get { return false; } }

        public void AddForceAtPosition(Vector3 force, Vector3 position, float radius) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position, float radius, ForceMode mode) { }
        public void AttachToCollider(Collider collider) { }
        public void AttachToCollider(Collider collider, bool tearable, bool twoWayInteraction) { }
        public void DetachFromCollider(Collider collider) { }

        internal override Mesh ClothMesh() { return m_Mesh; }
    }

    public sealed class ClothRenderer : Renderer
    {
        bool m_PauseWhenNotVisible = true;
        public bool pauseWhenNotVisible { get { return m_PauseWhenNotVisible; } set { m_PauseWhenNotVisible = value; } }

        internal override Mesh DrawnMesh()
        {
            Cloth cloth = gameObject.GetComponent<Cloth>();
            return cloth != null ? cloth.ClothMesh() : null;
        }
    }
}
