// The start: does what Unity does for the game's scripts (the scenes and prefabs of Scenes.cs, the frame loop)
// and reads typed lines:
//   ObjectName.Method [argument]   sent to the named object as a wired UI button would ("MainMenu.Play",
//                                  "RecipeSlots/0.OnClick": child 0 of RecipeSlots, "PlayerCanvas.SetActive Inventory";
//                                  a method of several parameters takes one word each)
//   wait N                         runs N seconds of frames (half a second runs after every other line but show;
//                                  a long wait runs longer frames)
//   show ObjectName                prints what that part of the screen shows (texts, bars, slots, toggles,
//                                  sliders, where its camera is, the sounds it plays); a solid object: where it stands
//   tap ObjectName                 a tap on the screen where the object is seen
//   axis Name value                a finger on the joystick or touch pad ("axis Vertical 1", "axis Vertical 0")
//   aim ObjectName                 a finger on the touch pad turns the player's look to the object ("aim Boar(Clone)")
//   click ObjectName               a tap on that UI button (its onClick)
//   press ButtonName               a tap on a control button ("press Jump")
//   quit (or end of input)         ends; it saves nothing by itself
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        Engine.Run(1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            var parts = line.Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : null;
            try
            {
                switch (parts[0])
                {
                    case "wait":
                        // 30 frames a second; a long wait (an hour, a day) in at most 36000 frames of up to a second.
                        float seconds = float.Parse(arg, Inv);
                        Engine.Run(seconds, Math.Min(1f, Math.Max(1f / 30, seconds / 36000)));
                        continue;
                    case "show": Show(arg); continue;
                    case "tap": Tap(arg); break;
                    case "axis":
                        // A finger on the joystick or touch pad: down while any axis is off zero.
                        int cut = arg.LastIndexOf(' ');
                        Axes[arg.Substring(0, cut)] = float.Parse(arg.Substring(cut + 1), Inv);
                        foreach (var a in Axes) CnInputManager.SetAxis(a.Key, a.Value);
                        Input.SetMouseButton(0, Axes.Values.Any(v => v != 0));
                        break;
                    case "aim": Aim(arg); break;
                    case "click":
                        var button = Find(arg).GetComponent<Button>();
                        if (!button) throw new Exception(arg + " is no button");
                        if (button.interactable) button.onClick.Invoke();
                        else Console.WriteLine("  (" + arg + " is not interactable)");
                        break;
                    case "press":
                        foreach (var down in new[] { true, false }) { CnInputManager.SetButton(arg, down); Engine.Frame(); }
                        break;
                    default: Send(parts[0], arg); break;
                }
            }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
            Engine.Run(0.5f);
        }
    }

    /// <summary>A tap on the screen where the named object is seen by the camera that is on.</summary>
    static void Tap(string path)
    {
        var go = Find(path, true);
        var collider = go.GetComponentInChildren<Collider>(true);
        var camera = Object.FindObjectsOfType<Camera>().LastOrDefault(c => c.enabled);
        if (camera == null) throw new Exception("no camera is on");
        var pos = camera.WorldToScreenPoint(collider ? collider.bounds.center : go.transform.position);
        Input.mousePosition = pos;
        // The map has its own touch area; elsewhere it is the game's touch pad.
        var button = camera.CompareTag("MainCamera") ? "Screen Touch" : "Map Screen Touch";
        foreach (var down in new[] { true, false })
        {
            Input.SetMouseButton(0, down);
            CnInputManager.SetButton(button, down, pos);
            Engine.Frame();
        }
    }

    /// <summary>The player's look turned to the middle of the object, through the game's look target (as the
    /// tutorial turns it); the body and the camera follow it over the next frames.</summary>
    static void Aim(string path)
    {
        var go = Find(path);
        var collider = go.GetComponentInChildren<Collider>();
        var at = collider ? collider.bounds.center : go.transform.position;
        var look = CharacterMove.Instance._targetManager;
        look.LookAt(at, 1);
        Console.WriteLine("  " + go.name + " at " + at + ", " + Vector3.Distance(look._targetRoot.position, at).ToString("0.0", Inv) + " m away");
    }

    /// <summary>Finds an object by name, shown ones first; "A/B/0" goes down from A by child name or index.</summary>
    static GameObject Find(string path, bool quiet = false)
    {
        var names = path.Split('/');
        foreach (var t0 in Object.FindObjectsOfType<Transform>(true).Where(x => x.name == names[0]).OrderBy(x => x.gameObject.activeInHierarchy ? 0 : 1))
        {
            var t = t0;
            foreach (var n in names.Skip(1))
            {
                t = int.TryParse(n, out var i) ? (i < t.childCount ? t.GetChild(i) : null) : t.Find(n);
                if (t == null) break;
            }
            if (t == null) continue;
            if (!quiet && !t.gameObject.activeInHierarchy) Console.WriteLine("  (" + path + " is hidden)");
            return t.gameObject;
        }
        throw new Exception(path + " not found");
    }

    /// <summary>Calls the method on the object's components, the argument read as its parameter's type (left
    /// out: the parameter's default; a method of several parameters takes one word each); a coroutine is started
    /// on its component.</summary>
    static void Send(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new Exception("type ObjectName.Method [argument]");
        var go = Find(target.Substring(0, dot));
        var method = target.Substring(dot + 1);
        var words = arg?.Split(' ') ?? new string[0];
        var calls = go.GetComponents<MonoBehaviour>().SelectMany(c => c.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == method && (m.GetParameters().Length <= 1 || words.Length > 1 && words.Length <= m.GetParameters().Length
                    && m.GetParameters().Count(p => !p.IsOptional) <= words.Length)).Select(m => (c, m)))
            .OrderBy(x => (arg == null) == (x.m.GetParameters().Length == 0) ? 0 : 1)
            .ThenBy(x => x.m.GetParameters().Length == 0 ? 0 : Rank(x.m.GetParameters()[0].ParameterType));
        foreach (var (c, m) in calls)
        {
            object[] args = null;
            if (m.GetParameters().Length > 1)
            {
                // One word an argument, the ones left out their defaults.
                try { args = m.GetParameters().Select((p, i) => i < words.Length ? Parse(words[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch { continue; }
            }
            else if (m.GetParameters().Length == 1)
            {
                var type = m.GetParameters()[0].ParameterType;
                try { args = new[] { arg == null ? (type.IsValueType ? Activator.CreateInstance(type) : null) : Parse(arg, type) }; }
                catch { continue; }
                if (args[0] == null && arg != null) continue;
            }
            try
            {
                if (m.Invoke(c, args) is IEnumerator e) c.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        throw new Exception(go.name + " has no " + method + (arg == null ? "" : " taking " + arg));
    }

    static int Rank(Type t) => t == typeof(bool) || t.IsPrimitive ? 0 : t.IsEnum ? 1 : t == typeof(Vector3) ? 2 : t == typeof(string) ? 4 : 3;

    static object Parse(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(Vector3)) { var v = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        if (type == typeof(GameObject)) return Find(s, true);
        if (typeof(Component).IsAssignableFrom(type)) return Find(s, true).GetComponent(type);
        return Convert.ChangeType(s, type, Inv);
    }

    /// <summary>What that part of the screen shows: the shown texts and bars, a slot (icon and count) a line.</summary>
    static void Show(string path)
    {
        var root = Find(path);
        if (!root.activeInHierarchy) return;
        if (root.GetComponent<Collider>()) Console.WriteLine("  " + root.name + " at " + root.transform.position);
        Show(root.transform, "  ");
    }

    static void Show(Transform t, string indent)
    {
        var slot = t.GetComponent<SimpleUISlot>();
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        string what = null;
        if (slot)
        {
            what = "[" + t.GetSiblingIndex() + "] " + (slot.SlotImage && slot.SlotImage.sprite ? slot.SlotImage.sprite.name + " " : "")
                + (slot.CountText ? slot.CountText.text : "") + (slot.Fill && slot.Fill.fillAmount > 0 ? " fill " + slot.Fill.fillAmount.ToString("0.00", Inv) : "");
            if (slot is DesciptedUISlot d && d.DescriptionText) what += " - " + d.DescriptionText.text;
        }
        else if (text && text.enabled && text.text.Length > 0) what = "\"" + text.text + "\"";
        else if (image && image.enabled && image.type == Image.Type.Filled) what = "fill " + image.fillAmount.ToString("0.000", Inv);
        else if (t.GetComponent<Toggle>() is Toggle toggle) what = toggle.isOn ? "on" : "off";
        else if (t.GetComponent<Slider>() is Slider slider) what = slider.value.ToString("0.##", Inv);
        // Where the camera that is on looks from, and the sounds that play.
        else if (t.GetComponent<Camera>() is Camera c && c.enabled) what = "camera at " + t.position;
        else if (t.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToList() is var sounds && sounds.Count > 0)
            what = "plays " + string.Join(", ", sounds);
        if (what != null) Console.WriteLine(indent + t.name + ": " + what);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf && !(slot && child.GetComponent<Graphic>()))
                Show(child, slot ? indent + "  " : indent);
    }
}
