// Stand-in for the Unity engine API (UnityEngine): Input, fed by the host.
// HOST API (not Unity): Input.SetAxis, SetButton, SetKey, SetMouseButton, SetTouches; mousePosition is settable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }

    public static class Input
    {
        class State { public bool down; public int pressFrame = -1, releaseFrame = -1; }
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly Dictionary<string, State> _buttons = new Dictionary<string, State>();
        static readonly Dictionary<KeyCode, State> _keys = new Dictionary<KeyCode, State>();
        static readonly Dictionary<int, State> _mouse = new Dictionary<int, State>();
        static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static Vector3 acceleration { get; set; }
        public static string inputString { get; set; } = "";
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool mousePresent => true;
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
        public static bool anyKey => _keys.Values.Any(s => s.down) || _mouse.Values.Any(s => s.down) || _buttons.Values.Any(s => s.down);
        public static bool anyKeyDown => _keys.Values.Any(Down) || _mouse.Values.Any(Down) || _buttons.Values.Any(Down);

        static void Set(State s, bool down)
        {
            if (s.down == down) return;
            s.down = down;
            if (down) s.pressFrame = NextFrame; else s.releaseFrame = NextFrame;
        }
        // The host sets input between frames; it counts for the frame that runs next.
        static int NextFrame => Engine.InFrame ? Time.frameCount : Time.frameCount + 1;
        static bool Down(State s) => s.down && s.pressFrame == Time.frameCount;
        static bool Up(State s) => !s.down && s.releaseFrame == Time.frameCount;
        static State Get<TK>(Dictionary<TK, State> d, TK k) { if (!d.TryGetValue(k, out var s)) d[k] = s = new State(); return s; }

        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;
        public static void SetButton(string buttonName, bool down) => Set(Get(_buttons, buttonName), down);
        public static void SetKey(KeyCode key, bool down) => Set(Get(_keys, key), down);
        public static void SetMouseButton(int button, bool down) => Set(Get(_mouse, button), down);
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
        internal static void ResetAll()
        {
            _axes.Clear(); _buttons.Clear(); _keys.Clear(); _mouse.Clear(); _touches = new Touch[0];
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; acceleration = Vector3.zero; inputString = "";
        }

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
        public static bool GetButton(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && s.down;
        public static bool GetButtonDown(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && Down(s);
        public static bool GetButtonUp(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && Up(s);
        public static bool GetKey(KeyCode key) => _keys.TryGetValue(key, out var s) && s.down;
        public static bool GetKeyDown(KeyCode key) => _keys.TryGetValue(key, out var s) && Down(s);
        public static bool GetKeyUp(KeyCode key) => _keys.TryGetValue(key, out var s) && Up(s);
        public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);
        static bool TryKey(string name, out KeyCode k) => Enum.TryParse(name.Replace(" ", ""), true, out k);
        public static bool GetMouseButton(int button) => _mouse.TryGetValue(button, out var s) && s.down;
        public static bool GetMouseButtonDown(int button) => _mouse.TryGetValue(button, out var s) && Down(s);
        public static bool GetMouseButtonUp(int button) => _mouse.TryGetValue(button, out var s) && Up(s);
        public static void ResetInputAxes() => _axes.Clear();
    }
}
