// Stand-in for the Unity engine: Light and Projector, which light and project nothing; a light
// keeps its colour.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public sealed class Projector : Behaviour { }
}
