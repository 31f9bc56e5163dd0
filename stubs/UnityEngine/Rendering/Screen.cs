// Stand-in for the Unity engine: Screen and QualitySettings, a 1024 x 768 window and Unity's six
// default quality levels, kept as settings.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static readonly Resolution[] s_Resolutions =
        {
            Make(640, 480), Make(800, 600), Make(1024, 768), Make(1280, 720), Make(1280, 800), Make(1280, 1024),
            Make(1366, 768), Make(1440, 900), Make(1600, 900), Make(1680, 1050), Make(1920, 1080)
        };
        static int s_Width = 1024, s_Height = 768;
        static bool s_FullScreen;
        static bool s_ShowCursor = true;

        static Resolution Make(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get { return s_FullScreen; } set { s_FullScreen = value; } }
        public static bool showCursor { get { return s_ShowCursor; } set { s_ShowCursor = value; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// The refresh rate is ignored and width and height change at once, unlike Unity, which
        /// applies a resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
            s_FullScreen = fullscreen;
        }

        internal static void ResetScreen()
        {
            s_Width = 1024; s_Height = 768; s_FullScreen = false; s_ShowCursor = true;
        }
    }

    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        const int DefaultLevel = 3;
        static int s_Level = DefaultLevel;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// applyExpensiveChanges is ignored and only the level index is stored; in Unity, changing
        /// the level also applies that level's settings such as antiAliasing and shadowDistance.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }

        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static int pixelLightCount { get; set; } = 2;
        public static int masterTextureLimit { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 1;
        public static int maximumLODLevel { get; set; }
        public static float lodBias { get; set; } = 1f;

        internal static void ResetQuality()
        {
            s_Level = DefaultLevel; antiAliasing = 0; vSyncCount = 1; pixelLightCount = 2; masterTextureLimit = 0;
            shadowDistance = 40f; shadowCascades = 1; lodBias = 1f; maximumLODLevel = 0;
        }
    }
}
