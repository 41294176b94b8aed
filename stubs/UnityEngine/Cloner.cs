// Stand-in for the Unity engine API (UnityEngine): the serialization copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Copies what Unity serializes: for the game's types public and [SerializeField] fields of serializable
    /// types; for engine types all their state. References to copied objects are remapped to the copies.</summary>
    internal static class Cloner
    {
        static readonly Assembly Stubs = typeof(Object).Assembly;
        static bool IsEngine(Type t) => t.Assembly == Stubs && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static readonly HashSet<Type> Skip = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Transform), typeof(MonoBehaviour), typeof(GameObject), typeof(ScriptableObject) };
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            if (src is Behaviour sb && dst is Behaviour db) db._enabled = sb._enabled;
            for (var t = src.GetType(); t != null && !Skip.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour)) continue;
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(Flags))
                {
                    if (!engine && !IsSerialized(f)) continue;
                    if (engine && f.IsInitOnly && !f.FieldType.IsValueType) { CopyInto(f.GetValue(src), f.GetValue(dst), map, depth, true); continue; }
                    f.SetValue(dst, Copy(f.GetValue(src), map, depth, engine));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested containers such as List<List<int>> or int[][] pass here, but Unity does not
            // serialize them.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return IsEngine(t) && !t.IsInterface;
            return IsEngine(t) || t.IsSerializable;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            switch (v)
            {
                // A null stays null here, while Unity fills a null field of a serializable class
                // with a new instance when it copies.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate _: return v;
                case Type _: return v;
                case MemberInfo _: return v;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1, engine), i);
                return r;
            }
            bool system = t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System");
            if (t.IsValueType && (system || IsEngine(t))) return v;
            if (system ? v is IList || v is IDictionary : IsEngine(t) || t.IsSerializable && t.Assembly != Stubs)
            {
                object r;
                // The copy takes the value's runtime type, whereas Unity copies a serializable
                // class field as its declared type and drops derived-type data.
                try { r = New(t); } catch { return v; }
                CopyInto(v, r, map, depth, engine);
                return r;
            }
            return v;
        }

        static void CopyInto(object src, object dst, Dictionary<Object, Object> map, int depth, bool engine)
        {
            if (src == null || dst == null) return;
            if (src is IList sl && dst is IList dl && !(src is Array)) { dl.Clear(); foreach (var x in sl) dl.Add(Copy(x, map, depth + 1, engine)); return; }
            if (src is IDictionary sd && dst is IDictionary dd) { dd.Clear(); foreach (DictionaryEntry e in sd) dd[e.Key] = Copy(e.Value, map, depth + 1, engine); return; }
            CopyFields(src, dst, map, depth + 1);
        }
    }
}
