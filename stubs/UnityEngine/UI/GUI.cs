// Stand-in for the Unity engine: the immediate-mode GUI, GUI and GUILayout. Nothing is drawn; the
// GUI's matrix is kept and a text area gives back its text. GUILayout places its controls one a
// row from the screen's top-left corner, each as wide as the screen and a line of text high; a
// button answers true in the OnGUI pass in which the left mouse button is released over it.
namespace UnityEngine
{
    public class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static string TextArea(Rect position, string text) { return text; }

        internal static void ResetGUI() { matrix = Matrix4x4.identity; }
    }

    public class GUILayout
    {
        const float k_LineHeight = 20f;

        // The top of the next control; the host sets it back to the screen's top before each
        // behaviour's OnGUI.
        internal static float s_Top;

        public static void Label(string text) { s_Top += k_LineHeight; }

        public static bool Button(string text)
        {
            float top = s_Top;
            s_Top += k_LineHeight;
            // GUI y runs down from the top of the screen; the mouse's y runs up from the bottom.
            Vector3 mouse = Input.mousePosition;
            float y = Screen.height - mouse.y;
            return Input.GetMouseButtonUp(0) && mouse.x >= 0f && mouse.x < Screen.width && y >= top && y < top + k_LineHeight;
        }
    }
}
