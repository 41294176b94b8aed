// Stand-in for the Unity engine API (UnityEngine): Input, fed by the host.
// HOST API (not Unity): Input.SetMouseButton; mousePosition is settable. The host feeds axes and buttons through
// CnControls.CnInputManager (Input keeps none of its own), and there are no touches.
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

        public static bool GetMouseButton(int button) => _mouseDown.Contains(button);
    }
}
