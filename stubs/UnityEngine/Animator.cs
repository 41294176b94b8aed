// Stand-in for the Unity engine API (UnityEngine): Animator keeps its parameters (float/int/bool/trigger, by
// name or hash), layer weights, speed and the state last played; there is no controller or motion.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }
    public class AnimatorOverrideController : RuntimeAnimatorController { public RuntimeAnimatorController runtimeAnimatorController; }
    public class Avatar : Object { public bool isValid = true, isHuman = true; }
    public class AnimationClip : Object { public float length, frameRate = 30f; public bool legacy; public WrapMode wrapMode; }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat; public int defaultInt; public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int _nameHash; internal float _time, _length;
        public bool IsName(string name) => Animator.StringToHash(name) == _nameHash;
        public bool IsTag(string tag) => false;
        public int fullPathHash => _nameHash;
        public int shortNameHash => _nameHash;
        public int nameHash => _nameHash;
        public float normalizedTime => _length > 0f ? _time / _length : _time;
        public float length => _length;
        public float speed => 1f;
        public bool loop => false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, int> _state = new Dictionary<int, int>();
        readonly Dictionary<int, float> _stateStart = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public float speed = 1f;
        public bool applyRootMotion, stabilizeFeet, fireEvents = true, keepAnimatorControllerStateOnDisable, logWarnings = true;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        public bool isHuman => avatar != null && avatar.isHuman;
        public bool hasRootMotion => false;
        public bool isInitialized => isActiveAndEnabled;
        public int layerCount => Mathf.Max(1, _layerWeights.Count);
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in _floats) list.Add(new AnimatorControllerParameter { name = Name(kv.Key), type = AnimatorControllerParameterType.Float, defaultFloat = kv.Value });
                foreach (var kv in _ints) list.Add(new AnimatorControllerParameter { name = Name(kv.Key), type = AnimatorControllerParameterType.Int, defaultInt = kv.Value });
                foreach (var kv in _bools) list.Add(new AnimatorControllerParameter { name = Name(kv.Key), type = AnimatorControllerParameterType.Bool, defaultBool = kv.Value });
                return list.ToArray();
            }
        }
        public int parameterCount => _floats.Count + _ints.Count + _bools.Count;

        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; } }
        int Key(string name) { int h = StringToHash(name); _names[h] = name; return h; }
        string Name(int hash) => _names.TryGetValue(hash, out var n) ? n : hash.ToString();

        public float GetFloat(string name) => GetFloat(Key(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[Key(name)] = value;
        public void SetFloat(int id, float value) => _floats[id] = value;
        /// <summary>Damped set: moves toward value as Unity's damping does over deltaTime.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(Key(name), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(id);
            _floats[id] = dampTime <= 0f ? value : Mathf.Lerp(cur, value, Mathf.Clamp01(deltaTime / dampTime));
        }
        public int GetInteger(string name) => GetInteger(Key(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : 0;
        public void SetInteger(string name, int value) => _ints[Key(name)] = value;
        public void SetInteger(int id, int value) => _ints[id] = value;
        public bool GetBool(string name) => GetBool(Key(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) && v;
        public void SetBool(string name, bool value) => _bools[Key(name)] = value;
        public void SetBool(int id, bool value) => _bools[id] = value;
        /// <summary>Triggers are kept as bools until reset (no state machine consumes them).</summary>
        public void SetTrigger(string name) => _bools[Key(name)] = true;
        public void SetTrigger(int id) => _bools[id] = true;
        public void ResetTrigger(string name) => _bools[Key(name)] = false;
        public void ResetTrigger(int id) => _bools[id] = false;

        public float GetLayerWeight(int layerIndex) => _layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;
        public int GetLayerIndex(string layerName) => -1;
        public string GetLayerName(int layerIndex) => "Layer " + layerIndex;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(Key(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = layer < 0 ? 0 : layer;
            _state[l] = stateNameHash;
            _stateStart[l] = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer, fixedTimeOffset);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { _nameHash = _state.TryGetValue(layerIndex, out var h) ? h : 0, _time = _stateStart.TryGetValue(layerIndex, out var t) ? (Time.time - t) * speed : 0f, _length = 1f };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateID) => true;
        public void Rebind() { _floats.Clear(); _ints.Clear(); _bools.Clear(); _state.Clear(); _stateStart.Clear(); }
        public void Update(float deltaTime) { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;

        // IK (used only from OnAnimatorIK, which nothing here calls)
        readonly Dictionary<AvatarIKGoal, Vector3> _ikPos = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, float> _ikPosW = new Dictionary<AvatarIKGoal, float>();
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => _ikPos[goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => _ikPos.TryGetValue(goal, out var p) ? p : Vector3.zero;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => _ikPosW[goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => _ikPosW.TryGetValue(goal, out var w) ? w : 0f;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { }
    }
}
