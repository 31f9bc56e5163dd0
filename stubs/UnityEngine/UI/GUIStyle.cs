// Stand-in for the Unity engine: the immediate-mode GUI's looks. The game only declares a field of
// GUIStyle, so it holds nothing.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
}
