// Stand-in for the Unity engine: the GUI elements placed in viewport space by their transform,
// GUIText and GUITexture. They draw nothing; their screen rectangles are computed for hit tests.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        internal virtual Rect ScreenRect(float screenWidth, float screenHeight) { return new Rect(0f, 0f, 0f, 0f); }

        public Rect GetScreenRect() { return GetScreenRect(null); }
        public Rect GetScreenRect(Camera camera)
        {
            if (camera != null) return ScreenRect(camera.pixelWidth, camera.pixelHeight);
            return ScreenRect(Screen.width, Screen.height);
        }
        public bool HitTest(Vector3 screenPosition) { return HitTest(screenPosition, null); }
        public bool HitTest(Vector3 screenPosition, Camera camera)
        {
            return isActiveAndEnabled && GetScreenRect(camera).Contains(new Vector2(screenPosition.x, screenPosition.y));
        }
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
        TextAnchor m_Anchor;
        float m_LineSpacing = 1f;
        float m_TabSize = 4f;
        Vector2 m_PixelOffset;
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
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
        public Vector2 pixelOffset { get { return m_PixelOffset; } set { m_PixelOffset = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }

        // The text's box, by a plain font (glyphs half the font size wide), placed by its anchor.
        internal override Rect ScreenRect(float screenWidth, float screenHeight)
        {
            var style = new GUIStyle { fontSize = m_FontSize > 0 ? m_FontSize : 16 };
            Vector2 size = style.CalcSize(new GUIContent(m_Text));
            size.y *= m_LineSpacing;
            Vector3 p = transform.position;
            float x = p.x * screenWidth + m_PixelOffset.x, y = p.y * screenHeight + m_PixelOffset.y;
            int column = (int)m_Anchor % 3, row = (int)m_Anchor / 3;
            x -= size.x * column * 0.5f;
            y -= size.y * (2 - row) * 0.5f;
            return new Rect(x, y, size.x, size.y);
        }
    }

    public sealed class GUITexture : GUIElement
    {
        Texture m_Texture;
        Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Rect m_PixelInset;
        RectOffset m_Border = new RectOffset();

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }
        public RectOffset border { get { return m_Border; } set { m_Border = value; } }

        // Centred on the position, the transform's scale in screens wide and high, plus the inset.
        internal override Rect ScreenRect(float screenWidth, float screenHeight)
        {
            Vector3 p = transform.position, s = transform.localScale;
            float w = s.x * screenWidth, h = s.y * screenHeight;
            return new Rect(p.x * screenWidth - w * 0.5f + m_PixelInset.x, p.y * screenHeight - h * 0.5f + m_PixelInset.y,
                w + m_PixelInset.width, h + m_PixelInset.height);
        }
    }
}
