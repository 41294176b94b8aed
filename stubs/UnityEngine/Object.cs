// Stand-in for the Unity engine API (UnityEngine): Object, the base of everything the engine owns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        int _id;
        internal bool _destroyed;
        string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";
        /// <summary>
        /// IDs are handed out on the first call, counting up from 1, so their order follows first
        /// request and not creation; in Unity every object has its ID from the moment it is
        /// created, and IDs can be negative.
        /// </summary>
        public int GetInstanceID() => _id != 0 ? _id : (_id = ++_nextId);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.DontDestroy(target);

        public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, (position, rotation));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindAll(typeof(T), false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)Engine.FindAll(typeof(T), includeInactive).FirstOrDefault();
    }
}
