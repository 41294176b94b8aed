// Stand-in for the Unity engine API (UnityEngine): Component and Behaviour.
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>
    /// Only these lookups are kept; Unity's Component also has TryGetComponent,
    /// GetComponentsInParent, BroadcastMessage and more SendMessage overloads.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken, _onEnabled, _started;

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public string tag { get => _go.tag; set => _go.tag = value; }
        internal override string GetName() => _go != null ? _go.name : base.GetName();
        internal override void SetName(string value) { if (_go != null) _go.name = value; else base.SetName(value); }
        /// <summary>True when this component takes part in the loop now (Behaviour: enabled).</summary>
        internal virtual bool IsEnabledSelf => true;

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();

        public bool CompareTag(string tag) => _go.CompareTag(tag);
        public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal override bool IsEnabledSelf => _enabled;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy && _onEnabled;
    }
}
