// Stand-in for the Unity engine: Light and Projector, which light and project nothing but keep
// their settings.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        LightType m_Type = LightType.Point;
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        float m_Intensity = 1f;
        float m_Range = 10f;
        float m_SpotAngle = 30f;
        LightShadows m_Shadows = LightShadows.None;
        float m_ShadowStrength = 1f;
        int m_CullingMask = -1;
        LightRenderMode m_RenderMode;
        Texture m_Cookie;
        float m_CookieSize = 10f;
        Flare m_Flare;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = Mathf.Clamp(value, 0f, 8f); } }
        public float range { get { return m_Range; } set { m_Range = value; } }
        public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
        public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public LightRenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Texture cookie { get { return m_Cookie; } set { m_Cookie = value; } }
        public float cookieSize { get { return m_CookieSize; } set { m_CookieSize = value; } }
        public Flare flare { get { return m_Flare; } set { m_Flare = value; } }
    }

    public sealed class Flare : Object
    {
    }

    public sealed class Projector : Behaviour
    {
        Material m_Material;
        float m_NearClipPlane = 0.1f;
        float m_FarClipPlane = 100f;
        float m_FieldOfView = 60f;
        float m_AspectRatio = 1f;
        bool m_Orthographic;
        float m_OrthographicSize = 10f;
        int m_IgnoreLayers;

        public Material material { get { return m_Material; } set { m_Material = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float orthoGraphicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public int ignoreLayers { get { return m_IgnoreLayers; } set { m_IgnoreLayers = value; } }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
}
