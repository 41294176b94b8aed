// Stand-in for the Unity engine API (UnityEngine.SceneManagement): scenes built by host-registered builders.
// HOST API (not Unity): SceneManager.Register(string sceneName, Action build).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int _handle;
        internal Scene(int handle) { _handle = handle; }
        internal SceneManager.SceneData Data => SceneManager.Get(_handle);
        public int handle => _handle;
        public string name => Data?.name;
        public bool isLoaded => Data != null;
        public GameObject[] GetRootGameObjects() { var h = _handle; return Engine.SceneObjects().Where(g => g.transform.parent == null && g._scene == h).ToArray(); }
        public bool Equals(Scene other) => _handle == other._handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => _handle;
    }

    public static class SceneManager
    {
        /// <summary>A loaded scene; unloading removes it.</summary>
        internal class SceneData { public int handle; public string name; }
        const int DontDestroyHandle = -1;
        static readonly List<(string name, Action build)> _registered = new List<(string, Action)>();
        static readonly List<SceneData> _scenes = new List<SceneData>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> _pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        static int _nextHandle = 1, _active, _building;

        static SceneManager() => ResetAll();

        /// <summary>HOST: registers a scene; registering a name again replaces its builder.</summary>
        public static void Register(string sceneName, Action build)
        {
            int i = _registered.FindIndex(r => r.name == sceneName);
            if (i >= 0) _registered[i] = (sceneName, build); else _registered.Add((sceneName, build));
        }

        internal static void ResetAll()
        {
            _registered.Clear(); _scenes.Clear(); _pending.Clear();
            _scenes.Add(new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad" });
            _nextHandle = 1; _building = 0;
            _active = NewScene("").handle;
        }
        static SceneData NewScene(string name) { var s = new SceneData { handle = _nextHandle++, name = name }; _scenes.Add(s); return s; }
        internal static SceneData Get(int handle) => _scenes.FirstOrDefault(s => s.handle == handle);
        internal static int SceneForNewObjects => _building != 0 ? _building : _active;
        static IEnumerable<SceneData> Loaded => _scenes.Where(s => s.handle != DontDestroyHandle);

        public static Scene GetActiveScene() => new Scene(_active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyHandle) return false;
            _active = scene.handle;
            return true;
        }
        /// <summary>
        /// With no loaded scene of that name, this returns handle 0, whose isLoaded is false. Unity
        /// returns an invalid Scene and offers IsValid, which this struct lacks.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(Loaded.FirstOrDefault(s => Matches(s.name, name))?.handle ?? 0);
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            if (!scene.isLoaded) throw new ArgumentException("Scene is not loaded");
            go._scene = scene.handle;
        }
        internal static void DontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?._go;
            if (go == null || go._isAsset) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go._scene = DontDestroyHandle;
        }

        /// <summary>A scene is asked for by its name or by its path.</summary>
        static bool Matches(string sceneName, string asked) => sceneName == asked || sceneName == System.IO.Path.GetFileNameWithoutExtension(asked ?? "");
        static int IndexOf(string name) => _registered.FindIndex(r => Matches(r.name, name));
        static bool Check(int index, string what)
        {
            if (index >= 0 && index < _registered.Count) return true;
            Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { int i = IndexOf(sceneName); if (Check(i, sceneName)) _pending.Add((i, mode, null)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int i = IndexOf(sceneName);
            if (!Check(i, sceneName)) return null;
            var op = new AsyncOperation();
            _pending.Add((i, mode, op));
            return op;
        }

        /// <summary>LoadScene happens at the next frame boundary; LoadSceneAsync at the start of a later frame.</summary>
        internal static void ProcessPending(bool includeAsync = false)
        {
            while (true)
            {
                int i = _pending.FindIndex(p => p.op == null || includeAsync);
                if (i < 0) break;
                var p = _pending[i]; _pending.RemoveAt(i);
                Load(p.index, p.mode);
                p.op?.Complete();
            }
        }

        static void Unload(SceneData s)
        {
            foreach (var g in new Scene(s.handle).GetRootGameObjects()) Engine.DestroyNow(g);
            _scenes.Remove(s);
        }

        static void Load(int index, LoadSceneMode mode)
        {
            var (name, build) = _registered[index];
            if (mode == LoadSceneMode.Single) foreach (var s in Loaded.ToArray()) Unload(s);
            var scene = NewScene(name);
            if (mode == LoadSceneMode.Single || Get(_active) == null) _active = scene.handle;
            Engine.Suspend();
            int prev = _building; _building = scene.handle;
            try { build?.Invoke(); }
            catch (Exception e) { Messages.Report(e); }
            finally { _building = prev; Engine.Resume(); }
        }
    }
}
