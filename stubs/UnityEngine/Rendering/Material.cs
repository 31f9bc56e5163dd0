// Stand-in for the Unity engine: Material and Shader. A material keeps its shader and its property
// values by name; nothing is drawn with them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        // Every name is found, as one asset per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unlike Unity, which gives null for a name no shader has, an unknown name here makes
            // and keeps a new shader.
            if (!s_Shaders.TryGetValue(name, out Shader shader)) s_Shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        // Transparent and particle shaders draw in the Transparent queue, the rest in Geometry.
        public int renderQueue
        {
            // Unity takes the queue from the shader's Queue tag, not from its name; here a name
            // such as Particles/Additive gives 3000.
            get { return name.Contains("Transparent") || name.StartsWith("Particles/") ? 3000 : 2000; }
        }
    }

    public class Material : Object
    {
        Shader m_Shader;
        int m_RenderQueue = -1;
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();
        List<string> m_Keywords = new List<string>();

        Material() : this(Shader.Find("Diffuse")) { }
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
        // A colour never set reads as the shader's default: white for _Color, half grey for _TintColor.
        public Color GetColor(string propertyName)
        {
            if (m_Colors.TryGetValue(propertyName, out Color c)) return c;
            if (m_Vectors.TryGetValue(propertyName, out Vector4 v)) return v;
            if (propertyName == "_Color") return Color.white;
            if (propertyName == "_TintColor") return new Color(0.5f, 0.5f, 0.5f, 0.5f);
            return new Color(0f, 0f, 0f, 0f);
        }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return m_Floats.TryGetValue(propertyName, out float f) ? f : 0f; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Matrices[propertyName] = matrix; }
        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return m_Textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_TextureOffsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return m_TextureOffsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_TextureScales[propertyName] = scale; }

        // Without the shader's property list: what has been set, and the main colour and texture.
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || m_Colors.ContainsKey(propertyName)
                || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName) || m_Matrices.ContainsKey(propertyName)
                || m_Textures.ContainsKey(propertyName) || m_TextureOffsets.ContainsKey(propertyName) || m_TextureScales.ContainsKey(propertyName);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_RenderQueue = mat.m_RenderQueue;
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Matrices = new Dictionary<string, Matrix4x4>(mat.m_Matrices);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_TextureOffsets = new Dictionary<string, Vector2>(mat.m_TextureOffsets);
            m_TextureScales = new Dictionary<string, Vector2>(mat.m_TextureScales);
            m_Keywords = new List<string>(mat.m_Keywords);
        }
    }
}
