// Stand-in for the Unity engine: Instantiate's deep copy. Scripts' serialized fields are copied as
// Unity serializes them; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var map0 = new Dictionary<object, object>();
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, map0, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { }
                return copy;
            }

            var map = new Dictionary<object, object>();
            var pairs = new List<(GameObject from, GameObject to)>();
            GameObject root = CopyTree(source.transform, null, map, pairs);
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.localPosition = position.Value;
            if (rotation.HasValue) root.transform.localRotation = rotation.Value;
            foreach (var (from, to) in pairs)
                for (int i = 1; i < from.m_Components.Count; i++) CopyFields(from.m_Components[i], to.m_Components[i], map, 0);
            foreach (var (_, to) in pairs) EngineHost.Register(to);
            EngineHost.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform from, Transform parent, Dictionary<object, object> map, List<(GameObject, GameObject)> pairs)
        {
            GameObject src = from.gameObject;
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[from] = go.transform;
            Transform t = go.transform;
            if (parent != null) { t.SetParentRaw(parent); }
            t.localPosition = from.localPosition; t.localRotation = from.localRotation; t.localScale = from.localScale;
            foreach (Component c in src.m_Components.Skip(1))
            {
                var copy = (Component)New(c.GetType());
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            pairs.Add((src, go));
            foreach (Transform child in from.m_Children) CopyTree(child, t, map, pairs);
            return go;
        }

        static object New(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // Copies the fields Unity would serialize (all fields of the engine's own types).
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth, engine));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays and lists of lists pass this test here and get copied, while Unity
            // serializes no nested collection.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Dictionary<,> is marked Serializable in .NET, so a script's public or SerializeField
            // dictionary passes here and its entries reach the clone; Unity does not serialize
            // dictionaries, so its clones do not get the original's entries.
            return IsEngineType(t) && t.IsValueType || t.IsSerializable;
        }

        static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth, bool engine)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return engine || !(value is Delegate) ? value : null;
            if (depth > 7) return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), t.GetElementType(), map, depth + 1, engine), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, t.GetGenericArguments()[0], map, depth + 1, engine));
                return copy;
            }
            if (value is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, typeof(object), map, depth + 1, engine);
                return copy;
            }
            if (t.IsValueType && !engine && !IsEngineType(t) && !t.IsSerializable) return value;
            if (t.IsValueType && IsEngineType(t)) return value;
            // A plain object reached twice gives one shared copy here, so shared references and
            // cycles survive the clone; Unity serializes such objects inline, so each field that
            // held the shared object gets its own copy.
            if (map.TryGetValue(value, out object done)) return done;
            object clone = New(t);
            map[value] = clone;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                {
                    if (f.IsLiteral) continue;
                    if (!engine && !IsEngineType(bt) && !IsSerialized(f)) continue;
                    f.SetValue(clone, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, engine || IsEngineType(bt)));
                }
            return clone;
        }
    }
}
