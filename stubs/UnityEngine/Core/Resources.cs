// Stand-in for the Unity engine: Resources, whose assets are blank placeholders named after the path.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            // A path with no asset still yields a fresh blank asset here, where Unity returns
            // null.
            Object asset;
            if (systemTypeInstance == typeof(GameObject)) asset = new GameObject(path, false);
            else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(Texture) || systemTypeInstance.IsAbstract) asset = new Texture2D(1, 1);
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) asset = ScriptableObject.CreateInstance(systemTypeInstance);
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance)) asset = new GameObject(path, false).AddComponent(systemTypeInstance);
            else asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            MethodInfoCall(so, "Awake");
            MethodInfoCall(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        static void MethodInfoCall(ScriptableObject so, string name)
        {
            var m = so.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == 0) m.Invoke(so, null);
        }
    }
}
