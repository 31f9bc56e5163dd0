// Stand-in for the Unity engine: TextAsset and Font, assets holding text and glyphs.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_Text = "";

        public TextAsset() { }
        // For scenes built in code: the text a project file would have held.
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
        public override string ToString() { return text; }
    }

    public sealed class Font : Object
    {
        Material m_Material;
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }
}
