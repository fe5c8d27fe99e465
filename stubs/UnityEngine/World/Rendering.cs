// Stand-in for the Unity engine (headless): renderers, materials, shaders, meshes, textures, sprites, fonts, lights, quality/render settings (data only, nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, Default = 7, R8 = 16 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly List<string> s_idNames = new List<string>();
        public int maximumLOD { get; set; } = -1;
        public static int globalMaximumLOD { get; set; } = -1;
        public bool isSupported => true;
        public int renderQueue { get; set; } = 2000;
        // Every shader name resolves to one shared placeholder per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader s) || s == null) s_shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id)) { id = s_idNames.Count + 1; s_ids[name] = id; s_idNames.Add(name); }
                return id;
            }
        }
        internal static string IDToName(int id) { lock (s_ids) return id > 0 && id <= s_idNames.Count ? s_idNames[id - 1] : "#" + id; }
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        public static void SetGlobalFloat(string n, float v) => s_globals[n] = v;
        public static void SetGlobalFloat(int id, float v) => s_globals[IDToName(id)] = v;
        public static void SetGlobalColor(string n, Color v) => s_globals[n] = v;
        public static void SetGlobalVector(string n, Vector4 v) => s_globals[n] = v;
        public static void SetGlobalTexture(string n, Texture v) => s_globals[n] = v;
        public static void SetGlobalMatrix(string n, Matrix4x4 v) => s_globals[n] = v;
        public static float GetGlobalFloat(string n) => s_globals.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public static void EnableKeyword(string k) => s_globals["#" + k] = true;
        public static void DisableKeyword(string k) => s_globals.Remove("#" + k);
        public static bool IsKeywordEnabled(string k) => s_globals.ContainsKey("#" + k);
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_p = new Dictionary<string, object>();
        HashSet<string> m_k = new HashSet<string>();
        int m_owner;
        void Own() { if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_p = new Dictionary<string, object>(m_p); m_k = new HashSet<string>(m_k); } }
        Dictionary<string, object> m_props { get { Own(); return m_p; } }
        HashSet<string> m_keywords { get { Own(); return m_k; } }
        Shader m_shader;
        int m_queue = -1;
        public Material(Shader shader) { m_shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source) { name = source != null ? source.name : "Material"; if (source != null) CopyPropertiesFromMaterial(source); }
        public Material(string contents) { name = "Material"; }
        internal Material() : this((Shader)null) { name = "Default-Material"; }

        public Shader shader { get => m_shader; set => m_shader = value; }
        public int renderQueue { get => m_queue >= 0 ? m_queue : (m_shader != null ? m_shader.renderQueue : 2000); set => m_queue = value; }
        public string[] shaderKeywords { get { string[] a = new string[m_keywords.Count]; m_keywords.CopyTo(a); return a; } set { m_keywords.Clear(); if (value != null) foreach (var k in value) m_keywords.Add(k); } }
        public int passCount => 1;
        public bool enableInstancing { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        static string N(int id) => Shader.IDToName(id);
        T Get<T>(string n, T def) => m_props.TryGetValue(n, out object v) && v is T t ? t : def;
        // A property exists once set; the standard _Color and _MainTex always exist.
        public bool HasProperty(string n) => m_props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
        public bool HasProperty(int id) => HasProperty(N(id));
        public void SetFloat(string n, float v) => m_props[n] = v;
        public void SetFloat(int id, float v) => SetFloat(N(id), v);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(N(id));
        public void SetInt(string n, int v) => m_props[n] = (float)v;
        public void SetInt(int id, int v) => SetInt(N(id), v);
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => GetInt(N(id));
        public void SetColor(string n, Color v) => m_props[n] = v;
        public void SetColor(int id, Color v) => SetColor(N(id), v);
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
        public Color GetColor(int id) => GetColor(N(id));
        public void SetVector(string n, Vector4 v) => m_props[n] = v;
        public void SetVector(int id, Vector4 v) => SetVector(N(id), v);
        public Vector4 GetVector(string n) => m_props.TryGetValue(n, out object v) ? (v is Color c ? (Vector4)c : v is Vector4 w ? w : Vector4.zero) : Vector4.zero;
        public Vector4 GetVector(int id) => GetVector(N(id));
        public void SetTexture(string n, Texture t) => m_props[n] = t;
        public void SetTexture(int id, Texture t) => SetTexture(N(id), t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => GetTexture(N(id));
        public void SetMatrix(string n, Matrix4x4 m) => m_props[n] = m;
        public Matrix4x4 GetMatrix(string n) => Get(n, Matrix4x4.identity);
        public void SetFloatArray(string n, float[] v) => m_props[n] = v;
        public void SetColorArray(string n, Color[] v) => m_props[n] = v;
        public void SetVectorArray(string n, Vector4[] v) => m_props[n] = v;
        public void SetTextureOffset(string n, Vector2 o) => m_props[n + "_ST.offset"] = o;
        public void SetTextureOffset(int id, Vector2 o) => SetTextureOffset(N(id), o);
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string n, Vector2 s) => m_props[n + "_ST.scale"] = s;
        public void SetTextureScale(int id, Vector2 s) => SetTextureScale(N(id), s);
        public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", Vector2.one);
        public void EnableKeyword(string k) => m_keywords.Add(k);
        public void DisableKeyword(string k) => m_keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => m_keywords.Contains(k);
        public void SetOverrideTag(string tag, string value) => m_props["tag:" + tag] = value;
        public string GetTag(string tag, bool searchFallbacks, string def = "") => Get("tag:" + tag, def);
        public void SetPass(int pass) { }
        public void CopyPropertiesFromMaterial(Material m)
        {
            if (m == null) return;
            m_shader = m.m_shader; m_queue = m.m_queue;
            foreach (var kv in m.m_props) m_props[kv.Key] = kv.Value;
            foreach (var k in m.m_keywords) m_keywords.Add(k);
        }
        public void Lerp(Material a, Material b, float t)
        {
            foreach (var kv in b.m_props)
            {
                if (kv.Value is float fb) m_props[kv.Key] = Mathf.Lerp(a.GetFloat(kv.Key), fb, t);
                else if (kv.Value is Color cb) m_props[kv.Key] = Color.Lerp(a.GetColor(kv.Key), cb, t);
            }
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_p = new Dictionary<string, object>();
        public bool isEmpty => m_p.Count == 0;
        public void Clear() => m_p.Clear();
        public void SetFloat(string n, float v) => m_p[n] = v;
        public void SetFloat(int id, float v) => m_p[Shader.IDToName(id)] = v;
        public void SetColor(string n, Color v) => m_p[n] = v;
        public void SetColor(int id, Color v) => m_p[Shader.IDToName(id)] = v;
        public void SetVector(string n, Vector4 v) => m_p[n] = v;
        public void SetTexture(string n, Texture v) => m_p[n] = v;
        public float GetFloat(string n) => m_p.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public Color GetColor(string n) => m_p.TryGetValue(n, out object v) && v is Color c ? c : new Color(0, 0, 0, 0);
    }

    public class Renderer : Component
    {
        Material[] m_mats = { new Material() };
        bool m_instanced; int m_owner;
        MaterialPropertyBlock m_block;
        // A clone (Instantiate copies fields) gets its own material slots, sharing the materials until it reads .material.
        Material[] m_shared
        {
            get { if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_mats = (Material[])m_mats.Clone(); m_instanced = false; } return m_mats; }
            set { if (m_owner != GetInstanceID()) m_owner = GetInstanceID(); m_mats = value; }
        }
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get => shadowCastingMode != ShadowCastingMode.Off; set => shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public bool useLightProbes { get => lightProbeUsage != LightProbeUsage.Off; set => lightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; }
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public Transform probeAnchor { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);
        public bool motionVectors { get; set; } = true;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public bool isPartOfStaticBatch => false;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Material sharedMaterial { get => m_shared.Length > 0 ? m_shared[0] : null; set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])m_shared.Clone(); set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; } }
        // Reading material(s) gives this renderer its own copies once, as Unity does.
        public Material material
        {
            get { Instance(); return m_shared.Length > 0 ? m_shared[0] : null; }
            set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = true; }
        }
        public Material[] materials { get { Instance(); return (Material[])m_shared.Clone(); } set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = true; } }
        void Instance()
        {
            Material[] a = m_shared;
            if (m_instanced) return;
            m_instanced = true;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != null) a[i] = new Material(a[i]) { name = a[i].name + " (Instance)" };
        }
        public virtual Bounds bounds => new Bounds(transform.position, PhysicsGeom.Abs(transform.lossyScale));
        public void SetPropertyBlock(MaterialPropertyBlock b) { m_block = b; }
        public void GetPropertyBlock(MaterialPropertyBlock b) { }
        public bool HasPropertyBlock() => m_block != null;
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
        public override Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.sharedMesh : null;
                if (m == null) return base.bounds;
                Bounds lb = m.bounds;
                PhysicsShape s = PhysicsShape.Box(transform.TransformPoint(lb.center), transform.rotation, PhysicsGeom.Abs(Vector3.Scale(lb.extents, transform.lossyScale)));
                return s.bounds;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; } = true;
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public override Bounds bounds => PhysicsShape.Box(transform.TransformPoint(localBounds.center), transform.rotation, PhysicsGeom.Abs(Vector3.Scale(localBounds.extents, transform.lossyScale))).bounds;
        public float GetBlendShapeWeight(int i) => 0f;
        public void SetBlendShapeWeight(int i, float w) { }
        public void BakeMesh(Mesh m) { if (sharedMesh != null && m != null) { m.vertices = sharedMesh.vertices; m.triangles = sharedMesh.triangles; } }
    }

    public class BillboardRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        int[][] m_sub = { new int[0] };
        Bounds m_bounds;
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
        public int vertexCount => m_vertices.Length;
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int blendShapeCount => 0;
        public bool isReadable => true;
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in m_sub) all.AddRange(s); return all.ToArray(); }
            set { m_sub = new[] { value != null ? (int[])value.Clone() : new int[0] }; }
        }
        public int subMeshCount { get => m_sub.Length; set { int[][] n = new int[Math.Max(0, value)][]; for (int i = 0; i < n.Length; i++) n[i] = i < m_sub.Length ? m_sub[i] : new int[0]; m_sub = n; } }
        public int[] GetTriangles(int sub) => (int[])m_sub[sub].Clone();
        public int[] GetIndices(int sub) => GetTriangles(sub);
        public void SetTriangles(int[] tris, int sub) { if (sub >= m_sub.Length) subMeshCount = sub + 1; m_sub = (int[][])m_sub.Clone(); m_sub[sub] = (int[])tris.Clone(); }
        public void SetTriangles(List<int> tris, int sub) => SetTriangles(tris.ToArray(), sub);
        public void SetIndices(int[] idx, MeshTopology topology, int sub) => SetTriangles(idx, sub);
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetNormals(List<Vector3> n) => normals = n.ToArray();
        public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); else if (channel == 1) uv2 = u.ToArray(); else uv3 = u.ToArray(); }
        public void SetColors(List<Color> c) => colors = c.ToArray();
        public void GetVertices(List<Vector3> l) { l.Clear(); l.AddRange(m_vertices); }
        public Bounds bounds { get => m_bounds; set => m_bounds = value; }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            m_bounds = b;
        }
        public void RecalculateNormals() { normals = new Vector3[m_vertices.Length]; for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up; }
        public void RecalculateTangents() { tangents = new Vector4[m_vertices.Length]; }
        public void Clear(bool keepVertexLayout = true) { m_vertices = new Vector3[0]; m_sub = new[] { new int[0] }; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; m_bounds = new Bounds(); }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> v = new List<Vector3>(); List<int> t = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int baseIdx = v.Count;
                foreach (Vector3 p in c.mesh.m_vertices) v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
                foreach (int i in c.mesh.triangles) t.Add(baseIdx + i);
            }
            vertices = v.ToArray(); triangles = t.ToArray();
        }
    }

    public struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh sharedMesh { get => m_mesh; set => m_mesh = value; }
        public Mesh mesh { get => m_mesh ?? (m_mesh = new Mesh()); set => m_mesh = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public TextureWrapMode wrapModeU { get => wrapMode; set => wrapMode = value; }
        public TextureWrapMode wrapModeV { get => wrapMode; set => wrapMode = value; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
        public static int masterTextureLimit { get => QualitySettings.masterTextureLimit; set => QualitySettings.masterTextureLimit = value; }
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        Color32[] m_px;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool alphaIsTransparency { get; set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format; name = ""; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        static Texture2D s_white, s_black;
        public static Texture2D whiteTexture => s_white ?? (s_white = Filled(Color.white));
        public static Texture2D blackTexture => s_black ?? (s_black = Filled(Color.black));
        static Texture2D Filled(Color c) { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.SetPixel(i % 4, i / 4, c); return t; }
        int m_owner;
        Color32[] Px
        {
            get
            {
                if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); if (m_px != null) m_px = (Color32[])m_px.Clone(); }
                return m_px ?? (m_px = new Color32[width * height]);
            }
        }
        int Idx(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
        public void SetPixel(int x, int y, Color c) => Px[Idx(x, y)] = c;
        public Color GetPixel(int x, int y) => Px[Idx(x, y)];
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < Px.Length; i++) Px[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
        public Color[] GetPixels() { Color[] r = new Color[Px.Length]; for (int i = 0; i < r.Length; i++) r[i] = Px[i]; return r; }
        public Color[] GetPixels(int x, int y, int w, int h) { Color[] r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < Px.Length; i++) Px[i] = colors[i]; }
        public Color32[] GetPixels32() => (Color32[])Px.Clone();
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = Math.Max(1, w); height = Math.Max(1, h); m_px = null; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mipmap) { format = f; return Resize(w, h); }
        // Nothing is rendered, so a read of the screen gives black pixels.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.black);
        }
        public byte[] GetRawTextureData() { byte[] b = new byte[Px.Length * 4]; for (int i = 0; i < Px.Length; i++) { b[i * 4] = Px[i].r; b[i * 4 + 1] = Px[i].g; b[i * 4 + 2] = Px[i].b; b[i * 4 + 3] = Px[i].a; } return b; }
        public void LoadRawTextureData(byte[] d) { for (int i = 0; i < Px.Length && i * 4 + 3 < d.Length; i++) Px[i] = new Color32(d[i * 4], d[i * 4 + 1], d[i * 4 + 2], d[i * 4 + 3]); }
        // Raw RGBA bytes with a small header stand in for the PNG/JPG file format.
        public byte[] EncodeToPNG()
        {
            byte[] raw = GetRawTextureData(), b = new byte[raw.Length + 8];
            BitConverter.GetBytes(width).CopyTo(b, 0); BitConverter.GetBytes(height).CopyTo(b, 4); raw.CopyTo(b, 8);
            return b;
        }
        public byte[] EncodeToJPG(int quality = 75) => EncodeToPNG();
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length < 8) return false;
            int w = BitConverter.ToInt32(data, 0), h = BitConverter.ToInt32(data, 4);
            if (w <= 0 || h <= 0 || data.Length != 8 + w * h * 4) { Resize(8, 8); return true; }
            Resize(w, h);
            byte[] raw = new byte[data.Length - 8]; Array.Copy(data, 8, raw, 0, raw.Length); LoadRawTextureData(raw);
            return true;
        }
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maxSize = 2048)
        {
            Rect[] r = new Rect[textures.Length];
            for (int i = 0; i < r.Length; i++) r[i] = new Rect((float)i / Math.Max(1, r.Length), 0f, 1f / Math.Max(1, r.Length), 1f);
            return r;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool isCreated { get; private set; }
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite rw = RenderTextureReadWrite.Default)
        { this.width = width; this.height = height; this.depth = depth; this.format = format; name = ""; }
        public bool Create() { isCreated = true; return true; }
        public void Release() { isCreated = false; }
        public bool IsCreated() => isCreated;
        public void DiscardContents() { }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite rw = RenderTextureReadWrite.Default, int antiAliasing = 1)
            => new RenderTexture(width, height, depth, format, rw) { antiAliasing = antiAliasing };
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
    }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public struct CharacterInfo
    {
        public int index; public int size; public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public int bearing { get; set; }
    }

    public class Font : Object
    {
        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
        public Material material { get; set; } = new Material();
        public bool dynamic { get; set; } = true;
        public int fontSize { get; set; } = 16;
        public int ascent => (fontSize * 4) / 5;
        public int lineHeight => fontSize;
        public string[] fontNames { get; set; } = new string[0];
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public static event Action<Font> textureRebuilt;
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        // Monospaced metrics: a glyph is about half the font size wide.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            int s = size > 0 ? size : fontSize, w = Math.Max(1, s / 2);
            info = new CharacterInfo { index = ch, size = s, style = style, advance = w, glyphWidth = w, glyphHeight = s, minX = 0, maxX = w, minY = -s / 5, maxY = s * 4 / 5 };
            return true;
        }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "") { fontSize = size, fontNames = fontnames };
        public static string[] GetOSInstalledFontNames() => new string[0];
        internal static void RaiseRebuilt(Font f) => textureRebuilt?.Invoke(f);
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightRenderMode renderMode { get; set; }
        public int cullingMask { get; set; } = -1;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;
        public Flare flare { get; set; }
        public static Light[] GetLights(LightType type, int layer)
        {
            List<Light> l = new List<Light>();
            foreach (Light x in Object.FindObjectsOfType<Light>()) if (x.type == type && (x.cullingMask & (1 << layer)) != 0) l.Add(x);
            return l.ToArray();
        }
    }
    public class Flare : Object { }

    public class Projector : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public int ignoreLayers { get; set; }
        public Material material { get; set; }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight; public float fadeTransitionWidth; public Renderer[] renderers;
        public LOD(float h, Renderer[] r) { screenRelativeTransitionHeight = h; fadeTransitionWidth = 0f; renderers = r; }
    }
    public enum LODFadeMode { None = 0, CrossFade = 1, SpeedTree = 2 }
    public class LODGroup : Component
    {
        LOD[] m_lods = new LOD[0];
        public bool enabled { get; set; } = true;
        public int lodCount => m_lods.Length;
        public float size { get; set; } = 1f;
        public Vector3 localReferencePoint { get; set; }
        public LODFadeMode fadeMode { get; set; }
        public bool animateCrossFading { get; set; }
        public LOD[] GetLODs() => (LOD[])m_lods.Clone();
        public void SetLODs(LOD[] lods) { m_lods = lods != null ? (LOD[])lods.Clone() : new LOD[0]; }
        public void RecalculateBounds() { }
        public void ForceLOD(int index) { }
        public static float crossFadeAnimationDuration { get; set; } = 0.5f;
    }

    public static class QualitySettings
    {
        static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_level = 3;
        public static string[] names => (string[])s_names.Clone();
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }
        public static void IncreaseLevel(bool b = false) => SetQualityLevel(s_level + 1);
        public static void DecreaseLevel(bool b = false) => SetQualityLevel(s_level - 1);
        public static int masterTextureLimit { get; set; }
        public static int particleRaycastBudget { get; set; } = 256;
        public static int pixelLightCount { get; set; } = 2;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 1;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowProjection shadowProjection { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static bool billboardsFaceCameraPosition { get; set; }
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 4;
        public static ColorSpace activeColorSpace => ColorSpace.Gamma;
    }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get => ambientLight; set => ambientLight = value; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void ClearRandomWriteTargets() { }
        public static string deviceName => "Headless";
        public static int activeTier { get; set; }
    }

    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Clear(bool clearDepth, bool clearColor, Color background, float depth = 1f) { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        public static bool sRGBWrite { get; set; }
    }
}
