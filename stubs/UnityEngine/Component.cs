// Stand-in for the Unity engine API (UnityEngine): Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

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
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public Component GetComponent(string type) => _go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _go.TryGetComponent(out component);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => _go.GetComponents(results);
        public Component[] GetComponents(Type type) => _go.GetComponents(type);
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => _go.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => _go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => _go.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _go.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => _go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => _go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => _go.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => _go.GetComponentsInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => _go.GetComponentsInParent(type, includeInactive);

        public bool CompareTag(string tag) => _go.CompareTag(tag);
        public void SendMessage(string methodName) => _go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => _go.SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => _go.BroadcastMessage(methodName, null, options);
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
