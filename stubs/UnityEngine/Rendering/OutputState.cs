// Stand-in for the Unity engine: the static settings of the output side (screen, quality, GUI,
// audio listener, active render target, gizmos), set back to their start when the host resets.
namespace UnityEngine
{
    internal static class OutputState
    {
        internal static void Reset()
        {
            Screen.ResetScreen();
            QualitySettings.ResetQuality();
            GUI.ResetGUI();
            AudioListener.ResetListener();
            RenderTexture.ResetActive();
            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
