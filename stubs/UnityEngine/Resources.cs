// Stand-in for the Unity engine API (UnityEngine): Resources (a registry the host fills) and TextAsset.
// HOST API (not Unity): Resources.Register(string path, Object asset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() { _bytes = new byte[0]; }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
        public byte[] bytes => _bytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>HOST: makes an asset loadable under a path; a GameObject becomes a prefab (outside every scene).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go._isAsset) Engine.MarkAsset(go);
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
            _assets[Norm(path)] = asset;
        }
        internal static void ResetAll() => _assets.Clear();
        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (_assets.TryGetValue(Norm(path), out var a) && a && systemTypeInstance.IsInstanceOfType(a)) return a;
            // When no registered asset fits and a TextAsset may be returned, this reads a file of
            // that name, with any extension, from a Resources folder beside the program. Unity
            // does not read loose files.
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = FindFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(Norm(path)) };
            }
            return null;
        }
        static string FindFile(string path)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", Norm(path));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }
    }
}
