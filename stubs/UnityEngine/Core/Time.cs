// Stand-in for the Unity engine: Time, advanced by the host one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            realtimeSinceStartup += unscaled;
            // deltaTime here is the step times timeScale with no upper cap, unlike Unity, which
            // limits it to Time.maximumDeltaTime.
            deltaTime = unscaled * s_TimeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void ResetTime()
        {
            s_TimeScale = 1f; deltaTime = 0f; unscaledDeltaTime = 0f; time = 0f; fixedTime = 0f; fixedDeltaTime = 0.02f;
            realtimeSinceStartup = 0f; timeSinceLevelLoad = 0f; frameCount = 0;
        }
    }
}
