// Stand-in for the Unity engine: AudioListener, the ears of the scene, with the global volume and pause.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }

        internal static void ResetListener() { s_Volume = 1f; pause = false; }
    }
}
