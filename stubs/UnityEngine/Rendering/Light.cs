// Stand-in for the Unity engine: Light and Projector, which light and project nothing but keep
// their settings.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        LightType m_Type = LightType.Point;
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        float m_Range = 10f;
        int m_CullingMask = -1;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
    }

    public sealed class Projector : Behaviour
    {
        Material m_Material;
        float m_NearClipPlane = 0.1f;
        float m_FarClipPlane = 100f;
        float m_FieldOfView = 60f;
        bool m_Orthographic;
        float m_OrthographicSize = 10f;

        public Material material { get { return m_Material; } set { m_Material = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
}
