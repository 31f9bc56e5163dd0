// Stand-in for the Unity engine: the Unity 4 cloth, InteractiveCloth and ClothRenderer. The cloth
// is not simulated: it keeps its mesh, which stays as given.
namespace UnityEngine
{
    public class Cloth : Component { }

    public sealed class InteractiveCloth : Cloth
    {
        Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class ClothRenderer : Renderer { }
}
