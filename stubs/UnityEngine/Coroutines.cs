// Stand-in for the Unity engine API (UnityEngine): coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;
        internal float _resumeAt;
        internal bool _done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float _until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < _until - 1e-5f;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() => _until = -1f;
    }

    public class AsyncOperation
    {
        bool _done;
        /// <summary>
        /// isDone becomes true only when Complete is called; in Unity the engine sets it when its
        /// own loading work finishes.
        /// </summary>
        public virtual bool isDone => _done;
        /// <summary>Marks the operation done.</summary>
        protected internal void Complete()
        {
            _done = true;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> _all = new List<Coroutine>();

        internal static void Clear() => _all.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner._go == null || !owner._go.activeInHierarchy || owner._go._isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _routine = routine };
            co._stack.Push(routine);
            _all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co._wait = null;
            while (!co._done)
            {
                if (co._stack.Count == 0) { Finish(co); return; }
                var e = co._stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Messages.Report(ex); Finish(co); return; }
                if (co._done) return;
                if (!moved) { co._stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator inner) { co._stack.Push(inner); continue; }
                co._wait = y; co._frame = Time.frameCount;
                if (y is WaitForSeconds w) co._resumeAt = Time.time + w._seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co._done = true; _all.Remove(co); }

        static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case WaitForSeconds _: return Time.frameCount > co._frame && Time.time >= co._resumeAt - 1e-5f;
                case Coroutine c: return c._done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co._frame;
            }
        }

        /// <summary>Once a frame after Update: steps the coroutines whose wait is over.</summary>
        internal static void Resume()
        {
            foreach (var co in _all.ToArray())
                if (!co._done && co._owner && Ready(co)) Step(co);
            _all.RemoveAll(c => c._done || !c._owner);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine) { foreach (var c in _all.Where(c => c._owner == owner && c._routine == routine).ToArray()) Finish(c); }
        internal static void StopAll(MonoBehaviour owner) { foreach (var c in _all.Where(c => ReferenceEquals(c._owner, owner)).ToArray()) Finish(c); }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public float at; }
        static readonly List<Entry> _all = new List<Entry>();
        internal static void Clear() => _all.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            if (Messages.Find(owner.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
            _all.Add(new Entry { owner = owner, method = method, at = Time.time + Math.Max(0f, time) });
        }
        internal static void Cancel(MonoBehaviour owner) => _all.RemoveAll(e => ReferenceEquals(e.owner, owner));
        internal static void Run()
        {
            foreach (var e in _all.OrderBy(x => x.at).ToArray())
            {
                if (!_all.Contains(e) || e.at > Time.time + 1e-5f) continue;
                if (!e.owner) { _all.Remove(e); continue; }
                _all.Remove(e);
                Messages.Call(e.owner, e.method);
            }
        }
    }
}
