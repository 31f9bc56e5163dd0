// Stand-in for the Unity engine: TextAsset and Font, assets holding text and glyphs.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_Text = "";

        public string text { get { return m_Text; } }
        public override string ToString() { return text; }
    }

    public sealed class Font : Object { }
}
