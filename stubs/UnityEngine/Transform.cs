// Stand-in for the Unity engine API (UnityEngine): Transform, the hierarchy with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        protected internal Transform() { }

        /// <summary>A RectTransform (or other Transform kind) replacing the default Transform keeps its place.</summary>
        internal void TakeOver(Transform old)
        {
            _parent = old._parent; _children = old._children; _localPosition = old._localPosition; _localRotation = old._localRotation; _localScale = old._localScale;
            foreach (var c in _children) c._parent = this;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            old._destroyed = true;
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value.normalized; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }


        public Matrix4x4 localToWorldMatrix => _parent == null ? Matrix4x4.TRS(_localPosition, _localRotation, _localScale) : _parent.localToWorldMatrix * Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(_localRotation) * (p - _localPosition), _localScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index) => _children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || p != null && p.IsChildOf(this)) return;
            if (p is null || p._destroyed) p = null;
            if (_parent == p) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            int scene = _go.RootScene;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p == null) _go._scene = scene;
            if (p != null)
            {
                p._children.Add(this);
                if (p._go._isAsset) Engine.MarkAsset(_go);
            }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                localScale = Div(ws, p == null ? Vector3.one : p.lossyScale);
            }
            Engine.RefreshTree(_go);
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t._parent; if (t == null) return null; continue; }
                t = t._children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        /// <summary>
        /// A root always reports 0 here, and SetSiblingIndex ignores roots. In Unity, root objects
        /// keep an order among their scene's roots.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }
}
