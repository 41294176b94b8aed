// Stand-in for the Unity engine API (UnityEngine): Input, fed by the host.
// HOST API (not Unity): Input.SetMouseButton; mousePosition is settable.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
    }

    public static class Input
    {
        class State { public bool down; public int pressFrame = -1, releaseFrame = -1; }
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly Dictionary<string, State> _buttons = new Dictionary<string, State>();
        static readonly Dictionary<int, State> _mouse = new Dictionary<int, State>();
        static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => _touches.Length;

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

        public static void SetMouseButton(int button, bool down) => Set(Get(_mouse, button), down);
        internal static void ResetAll()
        {
            _axes.Clear(); _buttons.Clear(); _mouse.Clear(); _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButton(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && s.down;
        public static bool GetButtonDown(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && Down(s);
        public static bool GetButtonUp(string buttonName) => _buttons.TryGetValue(buttonName, out var s) && Up(s);
        public static bool GetMouseButton(int button) => _mouse.TryGetValue(button, out var s) && s.down;
    }
}
