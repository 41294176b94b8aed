// Stand-in for CnControls (a touch-joystick asset): CnInputManager reads the virtual axes and buttons that the
// on-screen controls would feed; here the host sets them (CnInputManager.SetAxis/SetButton). A name the host
// never set is at rest (0, not pressed); an axis whose placed controls are all hidden reads 0.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        class Button { public bool down; public int changedFrame = -1; public Vector2 position; }
        static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

        static int _lastFrame;
        /// <summary>A fresh engine (Engine.Reset sets the frame count back) forgets the virtual controls.</summary>
        static void Check() { if (Time.frameCount < _lastFrame) Reset(); _lastFrame = Time.frameCount; }

        /// <summary>HOST: sets a virtual axis.</summary>
        public static void SetAxis(string name, float value) { Check(); Axes[name] = value; }

        /// <summary>HOST: presses or releases a virtual button; GetButtonDown/Up are true during the next frame.</summary>
        public static void SetButton(string name, bool down) { SetButton(name, down, Input.mousePosition); }
        public static void SetButton(string name, bool down, Vector2 position)
        {
            Check();
            Button b;
            if (!Buttons.TryGetValue(name, out b)) Buttons[name] = b = new Button();
            if (b.down != down) { b.down = down; b.changedFrame = Time.frameCount + 1; }
            b.position = position;
        }

        /// <summary>HOST: forgets every virtual axis and button.</summary>
        public static void Reset() { Axes.Clear(); Buttons.Clear(); }

        public static float GetAxis(string axisName)
        {
            Check(); float v;
            var feeders = Object.FindObjectsOfType<Touchpad>(true).Where(c => c.HorizontalAxisName == axisName || c.VerticalAxisName == axisName).ToList();
            if (feeders.Count > 0 && !feeders.Any(c => c.isActiveAndEnabled)) return 0f;
            return Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetButton(string buttonName) { Check(); Button b; return Buttons.TryGetValue(buttonName, out b) && b.down; }
        public static bool GetButtonDown(string buttonName) { Check(); Button b; return Buttons.TryGetValue(buttonName, out b) && b.down && b.changedFrame == Time.frameCount; }
        public static bool GetButtonUp(string buttonName) { Check(); Button b; return Buttons.TryGetValue(buttonName, out b) && !b.down && b.changedFrame == Time.frameCount; }

        /// <summary>Screen position where the button was last pressed or released.</summary>
        public static Vector2 GetButtonPossition(string buttonName) { Check(); Button b; return Buttons.TryGetValue(buttonName, out b) ? b.position : (Vector2)Input.mousePosition; }
    }

    /// <summary>An on-screen touch area that feeds two axes; while hidden it feeds nothing.</summary>
    public class Touchpad : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal", VerticalAxisName = "Vertical";
    }

    /// <summary>The on-screen joystick; HideOnRelease hides its graphics while it is not touched.</summary>
    public class SimpleJoystick : Touchpad
    {
        public bool HideOnRelease;
    }
}
