// Stand-in for the Unity engine API (UnityEngine): rendering types. Nothing is drawn; renderers, materials,
// textures, sprites and lights keep what the game sets. Camera projects for real (perspective, a 60 degree field
// of view over Screen.width x Screen.height, near plane at 0.3); Camera.main is the first enabled camera tagged MainCamera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!Found.TryGetValue(name, out var s) || s == null) Found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Keeps its properties in dictionaries by name.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { name = shader != null ? shader.name : "Material"; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetTextureScale(string name, Vector2 value) => _scales[name] = value;
        public Vector2 GetTextureScale(string name) => _scales.TryGetValue(name, out var v) ? v : Vector2.one;
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat._floats) _floats[kv.Key] = kv.Value;
            foreach (var kv in mat._vectors) _vectors[kv.Key] = kv.Value;
            foreach (var kv in mat._scales) _scales[kv.Key] = kv.Value;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        /// <summary>The sprite keeps only its texture's name.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { name = texture.name };
        }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        internal override bool IsEnabledSelf => _enabled;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
        Material _material;
        bool _owned;

        public Material sharedMaterial { get => _material; set { _material = value; _owned = false; } }
        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (!_owned) { _material = _material != null ? new Material(_material) { name = _material.name + " (Instance)" } : new Material(Shader.Find("Standard")); _owned = true; }
                return _material;
            }
            set { _material = value; _owned = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, Math.Max(0, value)); }
        public void SetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, _positions.Length); Array.Copy(positions, _positions, n); }
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    /// <summary>Quality levels as in a default Unity project (0 Very Low .. 5 Ultra); the level starts at 2 (Medium).</summary>
    public static class QualitySettings
    {
        static int _level = 2;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = Mathf.Clamp(index, 0, 5);
    }

    /// <summary>HOST: deviceName and systemMemorySize come from env vars UNITY_DEVICE_NAME and UNITY_SYSTEM_MEMORY_MB
    /// (defaults: the machine's name and memory), and are settable.</summary>
    public static class SystemInfo
    {
        static string _deviceName;
        static int? _memory;
        public static string deviceName
        {
            get => _deviceName ?? Environment.GetEnvironmentVariable("UNITY_DEVICE_NAME") ?? Environment.MachineName;
            set => _deviceName = value;
        }
        public static int systemMemorySize
        {
            get => _memory ?? (int.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_MEMORY_MB"), out var mb) ? mb : (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)));
            set => _memory = value;
        }
    }

    /// <summary>A gradient as the game makes it (its default keys: white, opaque): the same colour at every time.</summary>
    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) => Color.white;
    }

    public class Camera : Behaviour
    {
        public int pixelWidth => Math.Max(1, Screen.width);
        public int pixelHeight => Math.Max(1, Screen.height);
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // camera space: x right, y up, z forward (depth); rotation only, as Unity's view (no scale)
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 cam) => transform.position + transform.rotation * cam;
        static float HalfH(float depth) => depth * Mathf.Tan(30f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = ToCamera(position);
            float hh = HalfH(c.z), hw = hh * aspect;
            if (Mathf.Abs(c.z) < 1e-6f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(c.x / hw * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z, hh = HalfH(z), hw = hh * aspect;
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, z));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, 0.3f));
            return new Ray(near, (near - transform.position).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    /// <summary>Editor scene-view drawing: nothing is drawn (only the colour is kept).</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
