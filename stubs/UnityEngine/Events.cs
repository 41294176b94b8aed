// Stand-in for the Unity engine API (UnityEngine.Events): UnityEvent and UnityAction keep their listeners and
// call them in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _calls = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) _calls.Add(d); }
        protected void Remove(Delegate d) { _calls.RemoveAll(c => c.Equals(d)); }
        public void RemoveAllListeners() { _calls.Clear(); }
        protected IEnumerable<T> Calls<T>() where T : Delegate { foreach (var d in _calls.ToArray()) yield return (T)d; }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (var c in Calls<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this one has no RemoveListener, so a listener added
        /// here can only be removed through RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (var c in Calls<UnityAction<T0>>()) c(arg0); }
    }
}
