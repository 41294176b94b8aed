// Stand-in for the Unity engine API (UnityEngine): the player loop, object registry, Destroy and Instantiate.
// HOST API (not Unity): Engine.Reset / Frame / Run / RunUntil / Prefab, Engine.Exceptions.
// Like Unity's, the frame's thread has a SynchronizationContext: work posted to it runs in a frame, after Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> _scriptables = new List<ScriptableObject>();
        static readonly List<Object> _destroys = new List<Object>();
        static readonly List<GameObject> _pending = new List<GameObject>();
        static int _suspend, _assetDepth;
        static float _fixedAccumulator;
        static MethodInfo[] _resetters;
        static readonly MainThreadContext _context = new MainThreadContext();

        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Runs once a frame after Update, before coroutines (engine stand-ins hook here).</summary>
        public static event Action AfterUpdate;

        // ---------------- host API ----------------
        public static void Reset()
        {
            foreach (var go in _gameObjects.ToArray()) if (!go._destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (var so in _scriptables.ToArray()) DestroyNow(so);
            _gameObjects.Clear(); _scriptables.Clear(); _destroys.Clear(); _pending.Clear();
            _suspend = 0; _assetDepth = 0; _fixedAccumulator = 0;
            Coroutines.Clear(); Invokes.Clear(); Exceptions.Clear(); _context.Clear();
            AfterUpdate = null;
            // Every stand-in type's static `ResetAll()` (scenes, Resources, Input, Time, PlayerPrefs cache, ...).
            foreach (var m in _resetters ??= typeof(Engine).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                         .Select(t => t.GetMethod("ResetAll", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null))
                         .Where(m => m != null).ToArray())
                m.Invoke(null, null);
        }

        public static void Frame(float dt = 1f / 30f)
        {
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                Time.BeginFrame(dt);
                SceneManager.ProcessPending(includeAsync: true);
                foreach (var c in SceneComponents()) EnsureStarted(c);
                _fixedAccumulator += Time.deltaTime;
                int steps = 0;
                // At most ten FixedUpdate steps run in one frame, and any time left over stays in
                // _fixedAccumulator for later frames; Unity instead limits catch-up by capping
                // deltaTime at Time.maximumDeltaTime.
                while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps++ < 10)
                {
                    _fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    foreach (var c in SceneComponents()) if (Runs(c)) { EnsureStarted(c); Messages.Call(c, "FixedUpdate"); }
                    Time.inFixedTimeStep = false;
                }
                foreach (var c in SceneComponents()) if (Runs(c)) { EnsureStarted(c); if (Runs(c)) Messages.Call(c, "Update"); }
                try { AfterUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                _context.Run();
                Invokes.Run();
                Coroutines.Resume();
                foreach (var c in SceneComponents()) if (Runs(c) && c._started) Messages.Call(c, "LateUpdate");
                ProcessDestroys();
                SceneManager.ProcessPending();
            }
            finally { Time.inFixedTimeStep = false; SynchronizationContext.SetSynchronizationContext(outer); }
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f) Frame(dt);
        }

        /// <summary>Runs frames until done() is true (checked before each frame); false if maxSeconds passed first.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 60f, float dt = 1f / 30f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!done())
            {
                if (Time.unscaledTime >= end - 1e-5f) return false;
                Frame(dt);
            }
            return true;
        }

        /// <summary>Builds a prefab: an asset GameObject outside every scene that gets no messages; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            _assetDepth++;
            try { var go = new GameObject(name); build?.Invoke(go); return go; }
            finally { _assetDepth--; }
        }

        // ---------------- registry ----------------
        internal static void RegisterGameObject(GameObject go)
        {
            if (_assetDepth > 0) { go._isAsset = true; return; }
            go._scene = SceneManager.SceneForNewObjects;
            _gameObjects.Add(go);
            if (_suspend > 0) _pending.Add(go);
        }
        internal static void MarkAsset(GameObject go)
        {
            foreach (var g in go.SelfAndDescendants(true))
            {
                g._isAsset = true;
                _gameObjects.Remove(g);
                foreach (var c in g._components) if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb); }
            }
        }
        internal static IEnumerable<GameObject> SceneObjects() => _gameObjects.Where(g => !g._destroyed).ToArray();
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go._components.ToArray()) if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var so in _scriptables.ToArray()) if (!so._destroyed && type.IsInstanceOfType(so)) yield return so;
        }
        static List<Component> SceneComponents()
        {
            var list = new List<Component>();
            foreach (var go in _gameObjects.ToArray()) if (!go._destroyed && !go._isAsset) list.AddRange(go._components);
            return list;
        }
        static bool Runs(Component c) => !c._destroyed && c._onEnabled;
        static void EnsureStarted(Component c)
        {
            if (c._started || !Runs(c)) return;
            c._started = true;
            Messages.Call(c, "Start");
        }

        // ---------------- activation ----------------
        internal static void Suspend() => _suspend++;
        internal static void Resume()
        {
            if (--_suspend > 0) return;
            while (_pending.Count > 0)
            {
                var list = _pending.ToArray(); _pending.Clear();
                foreach (var go in list) foreach (var c in go._components.ToArray()) Refresh(c);
            }
        }
        /// <summary>Sends Awake / OnEnable / OnDisable as the component's active and enabled state now asks.</summary>
        internal static void Refresh(Component c)
        {
            var go = c._go;
            if (c._destroyed || go == null || go._isAsset || go._destroyed) return;
            if (_suspend > 0) { if (!_pending.Contains(go)) _pending.Add(go); return; }
            bool active = go.activeInHierarchy;
            if (active && !c._awoken)
            {
                c._awoken = true;
                Messages.Call(c, "Awake");
                if (c._destroyed) return;
                active = go.activeInHierarchy;
            }
            bool on = active && c.IsEnabledSelf;
            if (on && !c._onEnabled) { c._onEnabled = true; Messages.Call(c, "OnEnable"); }
            else if (!on && c._onEnabled) { c._onEnabled = false; Messages.Call(c, "OnDisable"); }
            if (!active && c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }
        internal static void RefreshTree(GameObject go)
        {
            foreach (var g in go.SelfAndDescendants(true).ToArray())
                foreach (var c in g._components.ToArray()) Refresh(c);
        }

        // ---------------- destroy ----------------
        /// <summary>Destroy: the object goes at the end of the frame.</summary>
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
            _destroys.Add(obj);
        }
        static void ProcessDestroys()
        {
            var due = _destroys.ToArray();
            _destroys.Clear();
            foreach (var obj in due) DestroyNow(obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.SelfAndDescendants(true).ToArray();
                    foreach (var g in all) foreach (var c in g._components.ToArray()) Disable(c);
                    foreach (var g in all) foreach (var c in g._components.ToArray()) Kill(c);
                    if (go._transform._parent != null) go._transform._parent._children.Remove(go._transform);
                    foreach (var g in all) { g._destroyed = true; _gameObjects.Remove(g); }
                    break;
                case Transform _: break;
                case Component comp:
                    Disable(comp); Kill(comp);
                    comp._go?._components.Remove(comp);
                    break;
                case ScriptableObject so:
                    Messages.Call(so, "OnDisable"); Messages.Call(so, "OnDestroy");
                    so._destroyed = true; _scriptables.Remove(so);
                    break;
                default: obj._destroyed = true; break;
            }
        }
        static void Disable(Component c)
        {
            if (c._onEnabled) { c._onEnabled = false; Messages.Call(c, "OnDisable"); }
        }
        static void Kill(Component c)
        {
            if (c._destroyed) return;
            if (c._awoken) Messages.Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb); }
            c._destroyed = true;
        }

        // ---------------- instantiate ----------------
        internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? place)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._go;
            if (src == null)
            {
                var copy = Cloner.New(original.GetType()) as Object;
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object> { [original] = copy });
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.Register(so);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Suspend();
            try
            {
                var root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                var t = root._transform;
                if (place.HasValue)
                {
                    t._localPosition = place.Value.position; t._localRotation = place.Value.rotation; t._localScale = src._transform.lossyScale;
                    if (parent != null) t.SetParent(parent, true);
                }
                else if (parent != null) t.SetParent(parent, false);
                foreach (var kv in map) Cloner.CopyFields(kv.Key, kv.Value, map);
            }
            finally { Resume(); }
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            if (src._transform.GetType() != typeof(Transform)) go.AddComponent(src._transform.GetType());
            var t = go._transform;
            t._localPosition = src._transform._localPosition; t._localRotation = src._transform._localRotation; t._localScale = src._transform._localScale;
            map[src._transform] = t;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._go = go;
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in src._transform._children.ToArray())
            {
                var cg = CloneTree(ch._go, map);
                cg._transform._parent = t; t._children.Add(cg._transform);
            }
            return go;
        }
    }

    /// <summary>The main thread's SynchronizationContext (Unity's UnitySynchronizationContext): posts wait for the next frame.</summary>
    sealed class MainThreadContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> _posted = new Queue<(SendOrPostCallback, object)>();
        /// <summary>
        /// Send is not overridden, so it runs the callback at once on whichever thread calls it;
        /// Unity's context runs it on the main thread and blocks a caller on another thread until
        /// it has run.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { lock (_posted) _posted.Enqueue((d, state)); }
        public override SynchronizationContext CreateCopy() => this;
        internal void Clear() { lock (_posted) _posted.Clear(); }
        internal void Run()
        {
            (SendOrPostCallback, object)[] work;
            lock (_posted) { work = _posted.ToArray(); _posted.Clear(); }
            foreach (var (d, state) in work)
                try { d(state); } catch (Exception e) { Messages.Report(e); }
        }
    }

    /// <summary>Finds and calls Unity messages by name, as the engine does (private and inherited methods too).</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            return _cache[key] = m;
        }
        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) return mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }
        internal static void Report(Exception e) { Engine.Exceptions.Add(e); Debug.LogException(e); }
        internal static void Call(Object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m != null) Invoke(target, m, null);
        }
        /// <summary>SendMessage: a method with one parameter when a value is given, else one with none; failing that, the other.</summary>
        internal static bool Send(Object target, string name, object value)
        {
            var withValue = Find(target.GetType(), name, 1);
            var without = Find(target.GetType(), name, 0);
            if (without != null && (value == null || withValue == null)) Invoke(target, without, null);
            else if (withValue != null) Invoke(target, withValue, new[] { value });
            else return false;
            return true;
        }
    }
}
