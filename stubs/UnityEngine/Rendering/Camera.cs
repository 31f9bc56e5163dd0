// Stand-in for the Unity engine: Camera. It renders nothing, but its projection is real: points go
// between world, viewport and screen (Screen.width x Screen.height, or its target texture) through
// the same matrices Unity builds, for orthographic and perspective cameras alike.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float m_FieldOfView = 60f;
        float m_NearClipPlane = 0.3f;
        float m_FarClipPlane = 1000f;
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_Aspect = -1f;
        float m_Depth;
        int m_CullingMask = -1;
        int m_EventMask = -1;
        CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        /// <summary>
        /// This rect can only be set through pixelRect; Unity also exposes it as rect.
        /// </summary>
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        RenderTexture m_TargetTexture;
        RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
        TransparencySortMode m_TransparencySortMode;
        bool m_CustomProjection;
        Matrix4x4 m_ProjectionMatrix;
        bool m_CustomWorldToCamera;
        Matrix4x4 m_WorldToCameraMatrix;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.Objects)
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
                }
                return null;
            }
        }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); } }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public int eventMask { get { return m_EventMask; } set { m_EventMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        // The player settings' path is forward rendering.
        public RenderingPath actualRenderingPath { get { return m_RenderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : m_RenderingPath; } }
        public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }

        Vector2 TargetSize()
        {
            if (m_TargetTexture != null) return new Vector2(m_TargetTexture.width, m_TargetTexture.height);
            return new Vector2(Screen.width, Screen.height);
        }
        public Rect pixelRect
        {
            get
            {
                Vector2 size = TargetSize();
                float x0 = Mathf.Clamp01(m_Rect.xMin), x1 = Mathf.Clamp01(m_Rect.xMax);
                float y0 = Mathf.Clamp01(m_Rect.yMin), y1 = Mathf.Clamp01(m_Rect.yMax);
                return new Rect(x0 * size.x, y0 * size.y, (x1 - x0) * size.x, (y1 - y0) * size.y);
            }
            set
            {
                Vector2 size = TargetSize();
                m_Rect = new Rect(value.x / size.x, value.y / size.y, value.width / size.x, value.height / size.y);
            }
        }
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_ProjectionMatrix;
                if (!m_Orthographic) return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
                float h = m_OrthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
            }
            // Once set, this matrix is used for good; Unity's ResetProjectionMatrix goes back to
            // the built one.
            set { m_ProjectionMatrix = value; m_CustomProjection = true; }
        }

        // Camera space looks down -z, as in OpenGL; the transform's scale does not count.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (m_CustomWorldToCamera) return m_WorldToCameraMatrix;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
            // Once set, this matrix is used for good; Unity's ResetWorldToCameraMatrix goes back
            // to the transform's.
            set { m_WorldToCameraMatrix = value; m_CustomWorldToCamera = true; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // Viewport x and y run 0..1 over the camera's rect; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
            float w = Mathf.Abs(clip.w) < 1e-7f ? 1e-7f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 inverse = projectionMatrix.inverse;
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            Vector3 near = Unproject(inverse, x, y, -1f), far = Unproject(inverse, x, y, 1f);
            float span = far.z - near.z;
            float t = Mathf.Abs(span) < 1e-12f ? 0f : (-position.z - near.z) / span;
            return cameraToWorldMatrix.MultiplyPoint3x4(near + (far - near) * t);
        }
        static Vector3 Unproject(Matrix4x4 inverseProjection, float x, float y, float z)
        {
            Vector4 h = inverseProjection * new Vector4(x, y, z, 1f);
            return new Vector3(h.x / h.w, h.y / h.w, h.z / h.w);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // From the near plane, through the point, away from the camera.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 from = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 to = ViewportToWorldPoint(new Vector3(position.x, position.y, m_FarClipPlane));
            return new Ray(from, to - from);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }
}
