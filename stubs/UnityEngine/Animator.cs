// Stand-in for the Unity engine API (UnityEngine): Animator keeps its parameters (float/int/bool/trigger, by
// name or hash), layer weights and speed; its controller plays one clip whose curve drives a float parameter,
// no other motion.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        float _clipTime = -1f;

        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; } }
        int Key(string name) => StringToHash(name);

        public float GetFloat(string name) => GetFloat(Key(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[Key(name)] = value;
        public void SetInteger(string name, int value) => _ints[Key(name)] = value;
        public bool GetBool(string name) => GetBool(Key(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) && v;
        public void SetBool(string name, bool value) => _bools[Key(name)] = value;
        /// <summary>Triggers are kept as bools that stay set (no state machine consumes them).</summary>
        public void SetTrigger(string name) => _bools[Key(name)] = true;

        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;

        /// <summary>Called by the frame loop: the controller's clip enters while its bool is on and plays to its end
        /// (again while the bool stays on), its curve setting the float (linear between keys).</summary>
        void Update()
        {
            var c = runtimeAnimatorController;
            if (c == null || _clipTime < 0f && !GetBool(c.condition)) return;
            var keys = c.keys;
            float end = keys[keys.Length - 1].x;
            _clipTime = Mathf.Min(Mathf.Max(_clipTime, 0f) + Time.deltaTime * speed, end);
            int i = 1;
            while (i < keys.Length - 1 && keys[i].x < _clipTime) i++;
            SetFloat(c.curve, Mathf.Lerp(keys[i - 1].y, keys[i].y, Mathf.InverseLerp(keys[i - 1].x, keys[i].x, _clipTime)));
            if (_clipTime >= end) _clipTime = -1f;
        }
    }

    /// <summary>The animator controller asset, as the stand-in plays it: one state, entered while the bool parameter
    /// `condition` is on, whose clip has one curve, (time, value) keys, driving the float parameter `curve` (as a
    /// clip's curve drives the parameter of its name).</summary>
    public class RuntimeAnimatorController : Object
    {
        public string condition, curve;
        public Vector2[] keys;
    }
}
