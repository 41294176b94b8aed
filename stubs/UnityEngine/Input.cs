// Stand-in for the Unity engine API (UnityEngine): Input, fed by the host.
// HOST API (not Unity): Input.SetMouseButton; mousePosition is settable. The host feeds axes and buttons through
// CnControls.CnInputManager, so Input's own axes and buttons stay at rest, and there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> _mouseDown = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;

        public static void SetMouseButton(int button, bool down) { if (down) _mouseDown.Add(button); else _mouseDown.Remove(button); }
        internal static void ResetAll()
        {
            _mouseDown.Clear();
            mousePosition = Vector3.zero;
        }

        public static float GetAxis(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static bool GetMouseButton(int button) => _mouseDown.Contains(button);
    }
}
