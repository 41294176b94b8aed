// Stand-in for the Unity engine API (UnityEngine): JsonUtility over public and [SerializeField] fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject); b = b.BaseType) chain.Insert(0, b);
            return chain.SelectMany(b => b.GetFields(Flags | BindingFlags.DeclaredOnly)).Where(Cloner.IsSerialized);
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new System.IO.MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType())) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1); }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t.IsPrimitive) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); return; }
            var elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                w.WriteStartArray();
                if (v is IList list) foreach (var x in list) WriteValue(w, x, elem, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (depth > 10) { w.WriteNullValue(); return; }
            WriteObject(w, v ?? Cloner.New(t), depth);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = Cloner.New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            // Malformed JSON makes JsonDocument.Parse throw a System.Text.Json.JsonException here,
            // where Unity's JsonUtility throws an ArgumentException.
            using (var doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
        }

        static void Fill(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            foreach (var f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var p))
                    f.SetValue(obj, Read(p, f.FieldType, f.GetValue(obj)));
        }

        static object Read(JsonElement e, Type t, object current)
        {
            try
            {
                if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? current : e.GetRawText();
                if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
                if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString());
                if (t.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble(), t, CultureInfo.InvariantCulture);
                if (typeof(Object).IsAssignableFrom(t)) return current;
                if (t.IsArray)
                {
                    if (e.ValueKind != JsonValueKind.Array) return current;
                    var items = e.EnumerateArray().Select(x => Read(x, t.GetElementType(), null)).ToArray();
                    var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (e.ValueKind != JsonValueKind.Array) return current;
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in e.EnumerateArray()) list.Add(Read(x, t.GetGenericArguments()[0], null));
                    return list;
                }
                if (e.ValueKind != JsonValueKind.Object) return current;
                var obj = current ?? Cloner.New(t);
                Fill(e, obj);
                return obj;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException) { return current; }
        }
    }
}
