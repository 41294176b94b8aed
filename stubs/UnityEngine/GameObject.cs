// Stand-in for the Unity engine API (UnityEngine): GameObject, its components and active state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal int _scene;
        string _tag = "Untagged";

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform { _go = this };
            _components.Add(_transform);
            Engine.RegisterGameObject(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _transform;
        /// <summary>
        /// Any int is stored as the layer here; Unity accepts only 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted as a tag, and null becomes "Untagged". Unity throws when the tag
        /// is not defined in the tag manager.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent._go.activeInHierarchy);
        public Scene scene => new Scene(RootScene);
        internal int RootScene => _transform.root._go._scene;
        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null && !rc.m_Type0.IsAbstract) AddComponent(rc.m_Type0);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp._go = this;
            if (comp is Transform t) { t.TakeOver(_transform); _components[0] = t; _transform = t; return t; }
            _components.Add(comp);
            Engine.Refresh(comp);
            return comp;
        }

        static bool Match<T>(Component c) => c is T && !c._destroyed;
        public T GetComponent<T>() { foreach (var c in _components) if (c is T t && !c._destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in _components) if (type.IsInstanceOfType(c) && !c._destroyed) return c; return null; }
        public T[] GetComponents<T>() => _components.Where(Match<T>).Cast<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in _transform._children.ToArray())
                foreach (var g in ch._go.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = _transform; t != null; t = t._parent)
                if (includeInactive || t._go.activeInHierarchy) yield return t._go;
        }
        static IEnumerable<Component> All(IEnumerable<GameObject> gos) => gos.SelectMany(g => g._components.ToArray()).Where(c => !c._destroyed);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => All(SelfAndDescendants(includeInactive)).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => All(SelfAndDescendants(includeInactive)).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => All(SelfAndAncestors(includeInactive)).OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in _components.ToArray())
                    if (c is MonoBehaviour && !c._destroyed && Messages.Send(c, methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            // Unlike Unity, no MeshFilter or mesh is added. Plane and Quad get a BoxCollider here,
            // where Unity gives them a MeshCollider.
            g.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) g.AddComponent<CapsuleCollider>();
            else g.AddComponent<BoxCollider>();
            return g;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[0]) continue;
                if (name.StartsWith("/") && g.transform.parent != null) continue;
                if (parts.Length == 1) return g;
                var t = g.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
