// Stand-in for the Unity engine: the immediate-mode GUI's looks. The game only declares a field of
// GUIStyle, so it holds nothing.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
    }
}
