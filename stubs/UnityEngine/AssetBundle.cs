// Stand-in for the Unity engine API (UnityEngine): AssetBundle, AssetBundleManifest, Caching.
// THE STAND-IN'S BUNDLE FORM: a bundle is a ZIP archive; each entry is one asset, found by its entry path or
// by its file name without extension (case-insensitive, as Unity finds assets):
//   *.unity           a scene (its name must be a scene registered with SceneManager.Register)
//   *.prefab          text: the Resources path of a registered prefab (LoadAsset returns that prefab)
//   AssetBundleManifest  text, one bundle a line: `<bundleName> <hash (32 hex digits)> [<dependency> ...]`
//                     (loaded as an AssetBundleManifest, asset name "assetbundlemanifest")
//   _bundle           optional text: the bundle's name
//   anything else     a TextAsset with the entry's bytes
// Loading a second bundle with the same name fails, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> _bundles = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        internal static AssetBundleManifest Parse(string text)
        {
            var m = new AssetBundleManifest { name = "AssetBundleManifest" };
            foreach (var line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                m._bundles[parts[0]] = parts.Skip(2).ToArray();
            }
            return m;
        }
        public string[] GetDirectDependencies(string assetBundleName) => _bundles.TryGetValue(assetBundleName, out var b) ? (string[])b.Clone() : new string[0];
        /// <summary>Dependencies of dependencies too, each once.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var todo = new Queue<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                var d = todo.Dequeue();
                if (result.Contains(d, StringComparer.OrdinalIgnoreCase) || string.Equals(d, assetBundleName, StringComparison.OrdinalIgnoreCase)) continue;
                result.Add(d);
                foreach (var dd in GetDirectDependencies(d)) todo.Enqueue(dd);
            }
            return result.ToArray();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> Loaded = new List<AssetBundle>();
        readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        bool _unloaded;

        /// <summary>Reads the stand-in's bundle form (a ZIP archive, see the top of this file); null if it is not one.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0);
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            var b = new AssetBundle();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)))
                        using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); b._entries[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
            }
            catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            b.name = b._entries.TryGetValue("_bundle", out var n) ? Encoding.UTF8.GetString(n).Trim() : "";
            Loaded.RemoveAll(x => x == null || x._unloaded);
            if (b.name.Length > 0 && Loaded.Any(x => x.name == b.name))
            {
                Debug.LogError("The AssetBundle '" + b.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            Loaded.Add(b);
            return b;
        }

        string Find(string nameOrPath)
        {
            if (_unloaded || string.IsNullOrEmpty(nameOrPath)) return null;
            if (_entries.ContainsKey(nameOrPath)) return nameOrPath;
            return _entries.Keys.FirstOrDefault(k => k != "_bundle" && string.Equals(Path.GetFileNameWithoutExtension(k), nameOrPath, StringComparison.OrdinalIgnoreCase));
        }

        Object Asset(string key)
        {
            if (_assets.TryGetValue(key, out var a)) return a;
            var bytes = _entries[key];
            var text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            if (string.Equals(Path.GetFileName(key), "AssetBundleManifest", StringComparison.OrdinalIgnoreCase)) a = AssetBundleManifest.Parse(text);
            else if (key.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) a = Resources.Load(text.Trim());
            else if (key.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) a = null;
            else a = new TextAsset(bytes) { name = Path.GetFileNameWithoutExtension(key) };
            return _assets[key] = a;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            var key = Find(name);
            if (key == null) return null;
            var a = Asset(key);
            if (a is GameObject go && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return a != null && type.IsInstanceOfType(a) ? a : null;
        }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var a = LoadAsset(name, type);
            var r = new AssetBundleRequest { asset = a };
            r.Complete();
            return r;
        }
    }

    /// <summary>The download cache that WWW.LoadFromCacheOrDownload uses (Application.temporaryCachePath/UnityCache).</summary>
    public static class Caching
    {
        static string Folder => Path.Combine(Application.temporaryCachePath, "UnityCache");
        public static bool ClearCache() { if (Directory.Exists(Folder)) Directory.Delete(Folder, true); return true; }

        /// <summary>The cache file of a URL at a version.</summary>
        internal static string PathFor(string url, string version)
        {
            var key = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(url))).ToLowerInvariant();
            return Path.Combine(Folder, key + "_" + version);
        }
    }
}
