// Stand-in for the Unity engine API (UnityEngine): rendering types. Nothing is drawn; renderers, materials,
// textures, sprites, meshes and lights keep what the game sets. Camera projects for real (perspective or
// orthographic over Screen.width x Screen.height); Camera.main is the first enabled camera tagged MainCamera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum ShadowQuality { Disable, HardOnly, All }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        static readonly List<string> Names = new List<string>();
        internal static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public int maximumLOD { get; set; } = int.MaxValue;
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!Found.TryGetValue(name, out var s) || s == null) Found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out var id)) { id = Names.Count; Ids[name] = id; Names.Add(name); }
            return id;
        }
        internal static string IdToName(int id) => id >= 0 && id < Names.Count ? Names[id] : "#" + id;

        public static void SetGlobalFloat(string name, float value) => Globals[name] = value;
        public static void SetGlobalFloat(int id, float value) => Globals[IdToName(id)] = value;
        public static float GetGlobalFloat(string name) => Globals.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public static void SetGlobalColor(string name, Color value) => Globals[name] = value;
        public static Color GetGlobalColor(string name) => Globals.TryGetValue(name, out var v) && v is Color c ? c : default;
        public static void SetGlobalVector(string name, Vector4 value) => Globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => Globals.TryGetValue(name, out var v) && v is Vector4 c ? c : default;
        public static void SetGlobalTexture(string name, Texture value) => Globals[name] = value;
        public static void EnableKeyword(string keyword) => Globals["keyword:" + keyword] = true;
        public static void DisableKeyword(string keyword) => Globals.Remove("keyword:" + keyword);
        public static bool IsKeywordEnabled(string keyword) => Globals.ContainsKey("keyword:" + keyword);
    }

    /// <summary>Keeps its properties in dictionaries by name (ids from Shader.PropertyToID map to names).</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>(), _scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> _keywords = new HashSet<string>();

        public Shader shader;
        public int renderQueue = 2000;
        public bool enableInstancing;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => _keywords.ToArray(); set { _keywords.Clear(); foreach (var k in value) _keywords.Add(k); } }
        public int passCount => 1;

        static string N(int id) => Shader.IdToName(id);
        public bool HasProperty(string name) => _floats.ContainsKey(name) || _colors.ContainsKey(name) || _vectors.ContainsKey(name) || _textures.ContainsKey(name);
        public bool HasProperty(int id) => HasProperty(N(id));
        public void SetFloat(string name, float value) => _floats[name] = value;
        public void SetFloat(int id, float value) => SetFloat(N(id), value);
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public float GetFloat(int id) => GetFloat(N(id));
        public void SetInt(string name, int value) => _floats[name] = value;
        public void SetInt(int id, int value) => SetInt(N(id), value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => GetInt(N(id));
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetColor(int id, Color value) => SetColor(N(id), value);
        public Color GetColor(string name) => _colors.TryGetValue(name, out var v) ? v : (_vectors.TryGetValue(name, out var w) ? new Color(w.x, w.y, w.z, w.w) : Color.white);
        public Color GetColor(int id) => GetColor(N(id));
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public void SetVector(int id, Vector4 value) => SetVector(N(id), value);
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var v) ? v : (_colors.TryGetValue(name, out var c) ? new Vector4(c.r, c.g, c.b, c.a) : Vector4.zero);
        public Vector4 GetVector(int id) => GetVector(N(id));
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(N(id), value);
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var v) ? v : null;
        public Texture GetTexture(int id) => GetTexture(N(id));
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) => _scales[name] = value;
        public Vector2 GetTextureScale(string name) => _scales.TryGetValue(name, out var v) ? v : Vector2.one;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader; renderQueue = mat.renderQueue;
            foreach (var kv in mat._floats) _floats[kv.Key] = kv.Value;
            foreach (var kv in mat._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in mat._vectors) _vectors[kv.Key] = kv.Value;
            foreach (var kv in mat._textures) _textures[kv.Key] = kv.Value;
            foreach (var kv in mat._offsets) _offsets[kv.Key] = kv.Value;
            foreach (var kv in mat._scales) _scales[kv.Key] = kv.Value;
            foreach (var k in mat._keywords) _keywords.Add(k);
        }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var k in start._floats.Keys.Union(end._floats.Keys)) _floats[k] = Mathf.Lerp(start.GetFloat(k), end.GetFloat(k), t);
            foreach (var k in start._colors.Keys.Union(end._colors.Keys)) _colors[k] = Color.Lerp(start.GetColor(k), end.GetColor(k), t);
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetFloat(int id, float value) => _values[Shader.IdToName(id)] = value;
        public float GetFloat(string name) => _values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetColor(string name, Color value) => _values[name] = value;
        public void SetColor(int id, Color value) => _values[Shader.IdToName(id)] = value;
        public Color GetColor(string name) => _values.TryGetValue(name, out var v) && v is Color c ? c : default;
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public void Clear() => _values.Clear();
        public bool isEmpty => _values.Count == 0;
    }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1, mipmapCount = 1;
        public Vector2 texelSize => new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f);
    }

    /// <summary>Holds its pixels (white until set).</summary>
    public class Texture2D : Texture
    {
        Color[] _pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool isReadable => true;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height; format = textureFormat;
            _pixels = Enumerable.Repeat(Color.white, Math.Max(0, width * height)).ToArray();
        }
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(new Color(0, 0, 0, 0), 16).ToArray()); return t; } }
        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) _pixels[y * m_Width + x] = color; }
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * (m_Width - 1)), (int)(v * (m_Height - 1)));
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] colors) { if (colors.Length != _pixels.Length) throw new ArgumentException("Array size must match the texture size"); Array.Copy(colors, _pixels, colors.Length); }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; _pixels = Enumerable.Repeat(Color.white, width * height).ToArray(); return true; }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds((new Vector2(rect.width, rect.height) * 0.5f - pivot) / pixelsPerUnit, new Vector3(rect.width, rect.height, 0f) / pixelsPerUnit);

        /// <summary>pivot is normalised (0..1) as in Unity; the sprite keeps it in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name };
        }
    }
    public enum SpriteMeshType { FullRect, Tight }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize = 14;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount => _vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;
        public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default; }
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                var f = Vector3.Cross(_vertices[triangles[i + 1]] - _vertices[triangles[i]], _vertices[triangles[i + 2]] - _vertices[triangles[i]]);
                n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        public void RecalculateTangents() { }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;
        public void SetTriangles(List<int> tris, int submesh) => triangles = tris.ToArray();
        public int[] GetTriangles(int submesh) => (int[])triangles.Clone();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        bool _own;
        public Mesh sharedMesh { get => _mesh; set { _mesh = value; _own = false; } }
        /// <summary>As in Unity, reading mesh gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_own && _mesh != null) { var m = _mesh; _mesh = new Mesh { name = m.name + " Instance", vertices = m.vertices, triangles = m.GetTriangles(0), normals = m.normals, uv = m.uv, colors = m.colors }; }
                if (_mesh == null) _mesh = new Mesh();
                _own = true;
                return _mesh;
            }
            set { _mesh = value; _own = true; }
        }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        internal override bool IsEnabledSelf => _enabled;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
        Material[] _materials = new Material[0];
        bool[] _owned = new bool[0];
        public bool receiveShadows = true, allowOcclusionWhenDynamic = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public int sortingOrder, sortingLayerID, lightmapIndex = -1;
        public string sortingLayerName = "Default";
        public Vector4 lightmapScaleOffset;
        public bool isVisible => _enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial { get => _materials.Length > 0 ? _materials[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; _owned = new bool[_materials.Length]; } }
        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get { Own(0); return sharedMaterial; }
            set { if (_materials.Length == 0) { _materials = new Material[1]; _owned = new bool[1]; } _materials[0] = value; _owned[0] = true; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < _materials.Length; i++) Own(i); return (Material[])_materials.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < _owned.Length; i++) _owned[i] = true; }
        }
        void Own(int i)
        {
            if (i >= _materials.Length) { if (i == 0) { _materials = new Material[] { null }; _owned = new bool[1]; } else return; }
            if (_owned[i]) return;
            var src = _materials[i];
            _materials[i] = src != null ? new Material(src) { name = src.name + " (Instance)" } : new Material(Shader.Find("Standard"));
            _owned[i] = true;
        }

        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : LocalBounds();
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.one);
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        internal override Bounds LocalBounds() => sharedMesh != null ? sharedMesh.bounds : localBounds;
        readonly Dictionary<int, float> _blend = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) => _blend.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => _blend[index] = value;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];
        public bool useWorldSpace = true, loop;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public Gradient colorGradient = new Gradient();
        public int numCornerVertices, numCapVertices;
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
        public void SetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, _positions.Length); Array.Copy(positions, _positions, n); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, _positions.Length); Array.Copy(_positions, positions, n); return n; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f, bounceIntensity = 1f, colorTemperature = 6570f;
        public LightShadows shadows;
        public int cullingMask = -1;
        public static Light[] GetLights(LightType type, int layer) => Object.FindObjectsOfType<Light>().Where(l => l.type == type).ToArray();
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray, ambientLight = new Color(0.2f, 0.2f, 0.2f), ambientSkyColor = new Color(0.2f, 0.2f, 0.2f), ambientEquatorColor, ambientGroundColor, subtractiveShadowColor;
        public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f, ambientIntensity = 1f, reflectionIntensity = 1f, haloStrength, flareStrength;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Rendering.AmbientMode ambientMode;
        public static Material skybox;
        public static Light sun;
    }

    /// <summary>Quality levels as in a default Unity project; the level starts at 2 (Medium).</summary>
    public static class QualitySettings
    {
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int _level = 2;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = Mathf.Clamp(index, 0, names.Length - 1);
        public static void IncreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(_level + 1);
        public static void DecreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(_level - 1);
        public static int pixelLightCount = 1, antiAliasing, vSyncCount = 1, masterTextureLimit, maximumLODLevel, particleRaycastBudget = 256;
        public static float shadowDistance = 40f, lodBias = 1f;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static bool softParticles, realtimeReflectionProbes = true, billboardsFaceCameraPosition;
    }

    /// <summary>HOST: deviceName and systemMemorySize come from env vars UNITY_DEVICE_NAME and UNITY_SYSTEM_MEMORY_MB
    /// (defaults: the machine's name and memory), and are settable.</summary>
    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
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
        public static string deviceModel { get; set; } = "PC";
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int graphicsMemorySize { get; set; } = 1024;
        public static string graphicsDeviceName { get; set; } = "Null Device";
        public static int graphicsShaderLevel => 50;
        public static bool supportsShadows => true;
        public static int maxTextureSize => 8192;
    }

    public enum GradientMode { Blend, Fixed }
    [Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable] public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    /// <summary>Evaluates its keys as Unity does (blend between neighbours, or step with Fixed).</summary>
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode;
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            var c = Sample(colorKeys.OrderBy(k => k.time).Select(k => (k.time, new Vector4(k.color.r, k.color.g, k.color.b, 0f))).ToArray(), time);
            var a = Sample(alphaKeys.OrderBy(k => k.time).Select(k => (k.time, new Vector4(k.alpha, 0f, 0f, 0f))).ToArray(), time);
            return new Color(c.x, c.y, c.z, alphaKeys.Length == 0 ? 1f : a.x);
        }

        Vector4 Sample((float t, Vector4 v)[] keys, float time)
        {
            if (keys.Length == 0) return Vector4.one;
            time = Mathf.Clamp01(time);
            if (time <= keys[0].t) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].t)
                {
                    if (mode == GradientMode.Fixed) return keys[i].v;
                    float span = keys[i].t - keys[i - 1].t;
                    return Vector4.Lerp(keys[i - 1].v, keys[i].v, span <= 0f ? 1f : (time - keys[i - 1].t) / span);
                }
            return keys[keys.Length - 1].v;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic, allowHDR = true, allowMSAA = true, useOcclusionCulling = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public float[] layerCullDistances = new float[32];
        public int pixelWidth => Math.Max(1, (int)(Screen.width * rect.width));
        public int pixelHeight => Math.Max(1, (int)(Screen.height * rect.height));
        public float aspect { get => _aspect ?? (float)pixelWidth / pixelHeight; set => _aspect = value; }
        float? _aspect;
        public void ResetAspect() => _aspect = null;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        // camera space: x right, y up, z forward (depth); rotation only, as Unity's view (no scale)
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 cam) => transform.position + transform.rotation * cam;
        float HalfH(float depth) => orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = ToCamera(position);
            float hh = HalfH(orthographic ? 1f : c.z), hw = hh * aspect;
            if (!orthographic && Mathf.Abs(c.z) < 1e-6f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(c.x / hw * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z, hh = HalfH(orthographic ? 1f : z), hw = hh * aspect;
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, z));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(rect.x * Screen.width + position.x * pixelWidth, rect.y * Screen.height + position.y * pixelHeight, position.z);
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                var o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, (near - transform.position).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public Matrix4x4 worldToCameraMatrix => transform.worldToLocalMatrix;
        public Matrix4x4 cameraToWorldMatrix => transform.localToWorldMatrix;
        public void Render() { }
    }
}

namespace UnityEngine
{
    /// <summary>Editor scene-view drawing: nothing is drawn (only the colour is kept).</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
