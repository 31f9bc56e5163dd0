// Stand-in for the Unity engine: the GUI elements placed in viewport space by their transform,
// GUIText and GUITexture. They draw nothing and keep their settings.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
    }

    public sealed class GUIText : GUIElement
    {
        string m_Text = "";
        Material m_Material;
        Color m_Color = Color.white;
        Font m_Font;
        int m_FontSize;
        FontStyle m_FontStyle;
        TextAlignment m_Alignment;
        bool m_RichText = true;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" }); }
            set { m_Material = value; }
        }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
    }

    public sealed class GUITexture : GUIElement
    {
        Texture m_Texture;
        Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        RectOffset m_Border = new RectOffset();

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public RectOffset border { get { return m_Border; } set { m_Border = value; } }
    }
}
