// Stand-in for the Unity engine: Application (scenes loaded from the host's builders, data path) and AsyncOperation.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");

        public static string persistentDataPath { get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; } }
        public static int loadedLevel { get { return EngineHost.s_LoadedLevel; } }
        public static string loadedLevelName { get { return EngineHost.s_LoadedLevelName; } }
        public static int levelCount { get { return EngineHost.SceneCount; } }

        public static void LoadLevel(int index) { LoadLevelAsync(index); }
        /// <summary>
        /// An unregistered name gives index -1, and the load then still clears the scene and builds
        /// nothing; Unity refuses such a load with an error.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) { return Request(name, EngineHost.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { return Request(null, index); }
        static AsyncOperation Request(string name, int index)
        {
            var op = new AsyncOperation { m_SceneName = name, m_SceneIndex = index };
            EngineHost.RequestLoad(op);
            return op;
        }
        public static void Quit() { EngineHost.Quit(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_SceneName;
        internal int m_SceneIndex;
        internal float m_Progress;
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
