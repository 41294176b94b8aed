// Stand-in for the Unity engine API (UnityEngine): Animator keeps its parameters (float/int/bool/trigger, by
// name or hash), layer weights and speed; there is no controller or motion.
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
    }
}
