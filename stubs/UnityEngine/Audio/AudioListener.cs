// Stand-in for the Unity engine: AudioListener, the ears of the scene, with the global volume and pause.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        public static void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }

        internal static void ResetListener() { s_Volume = 1f; pause = false; }
    }

    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
}
