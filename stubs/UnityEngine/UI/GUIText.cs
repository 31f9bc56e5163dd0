// Stand-in for the Unity engine: the GUI elements placed in viewport space by their transform,
// GUIText. It draws nothing and keeps its text.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
    }

    public sealed class GUIText : GUIElement
    {
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
