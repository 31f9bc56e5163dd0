// Stand-in for the Unity engine: LayerMask, with the layer names of the project's ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        static Dictionary<int, string> s_Names;
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        /// <summary>
        /// Names come from the table that Load builds once and caches, unlike Unity, which takes
        /// them from the project's layer settings; an unknown name gives -1 in both.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> entry in Names) if (entry.Value == layerName) return entry.Key;
            return -1;
        }

        static Dictionary<int, string> Names
        {
            get
            {
                if (s_Names == null) s_Names = Load();
                return s_Names;
            }
        }

        // The layer table: "index: Name" lines, '#' comments; Unity's built-in layers when no file is found.
        static Dictionary<int, string> Load()
        {
            var names = new Dictionary<int, string>();
            string file = FindTagManager();
            if (file == null)
            {
                names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
                return names;
            }
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.Length == 0 || line.StartsWith("#") || colon <= 0) continue;
                int index;
                string name = line.Substring(colon + 1).Trim();
                if (int.TryParse(line.Substring(0, colon).Trim(), out index) && index >= 0 && index < 32 && name.Length > 0) names[index] = name;
            }
            return names;
        }

        static string FindTagManager()
        {
            string relative = Path.Combine("ProjectSettings", "TagManager.asset");
            string beside = Path.Combine(AppContext.BaseDirectory, relative);
            if (File.Exists(beside)) return beside;
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, relative);
                    if (File.Exists(candidate)) return candidate;
                }
            }
            return null;
        }
    }
}
