// Stand-in for the Unity engine (headless): renderers, materials, shaders, meshes, textures, sprites, fonts, lights, quality settings (data only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds rendering data for a headless run, with nothing drawn. Shaders resolve by name to
    /// cached placeholders. After a copy, materials, renderers and textures copy their property
    /// tables, material slots and pixels on first access, so each instance owns its own. Renderer
    /// bounds come from the transform, the mesh or the local bounds.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat = 0 }
    /// <summary>
    /// Unity defines Auto, ForcePixel and ForceVertex here; this stub has no members, so only the
    /// default zero value exists.
    /// </summary>
    public enum LightRenderMode { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public int renderQueue { get; set; } = 2000;
        // Every shader name resolves to one shared placeholder per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_shaders)
            {
                // Unity's Shader.Find returns null for a name it cannot find; this stub creates
                // and caches a shader instead.
                if (!s_shaders.TryGetValue(name, out Shader s) || s == null) s_shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_p = new Dictionary<string, object>();
        HashSet<string> m_k = new HashSet<string>();
        int m_owner, m_queue = -1;
        // A copy (Instantiate copies fields) gets its own property table.
        void Own() { if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_p = new Dictionary<string, object>(m_p); m_k = new HashSet<string>(m_k); } }
        Dictionary<string, object> m_props { get { Own(); return m_p; } }
        HashSet<string> m_keywords { get { Own(); return m_k; } }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source) { name = source != null ? source.name : "Material"; CopyPropertiesFromMaterial(source); }
        internal Material() { name = "Default-Material"; }

        public Shader shader { get; set; }
        public int renderQueue { get => m_queue >= 0 ? m_queue : (shader != null ? shader.renderQueue : 2000); set => m_queue = value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string n, T def) => m_props.TryGetValue(n, out object v) && v is T t ? t : def;
        // A property exists once set; the standard _Color and _MainTex always exist.
        public bool HasProperty(string n) => m_props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
        public void SetFloat(string n, float v) => m_props[n] = v;
        public void SetColor(string n, Color v) => m_props[n] = v;
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
        public void SetTexture(string n, Texture t) => m_props[n] = t;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTextureOffset(string n, Vector2 o) => m_props[n + "_ST.offset"] = o;
        public void EnableKeyword(string k) => m_keywords.Add(k);
        public void CopyPropertiesFromMaterial(Material m)
        {
            if (m == null) return;
            shader = m.shader; m_queue = m.m_queue;
            foreach (var kv in m.m_props) m_props[kv.Key] = kv.Value;
            foreach (var k in m.m_keywords) m_keywords.Add(k);
        }
    }

    public class Renderer : Component
    {
        Material[] m_mats = { new Material() };
        bool m_instanced; int m_owner;
        // A clone (Instantiate copies fields) gets its own material slots, sharing the materials until it reads .material.
        Material[] m_shared
        {
            get { if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_mats = (Material[])m_mats.Clone(); m_instanced = false; } return m_mats; }
            set { m_owner = GetInstanceID(); m_mats = value; }
        }
        public bool enabled { get; set; } = true;
        public bool useLightProbes { get; set; } = true;

        public Material sharedMaterial { get => m_shared.Length > 0 ? m_shared[0] : null; set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = false; } }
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
        protected Bounds WorldBounds(Bounds local) =>
            PhysicsShape.Box(transform.TransformPoint(local.center), transform.rotation, PhysicsGeom.Abs(Vector3.Scale(local.extents, transform.lossyScale))).bounds;
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get { MeshFilter f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? WorldBounds(f.sharedMesh.bounds) : base.bounds; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public override Bounds bounds => WorldBounds(localBounds);
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        int[][] m_sub = { new int[0] };
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
        public int vertexCount => m_vertices.Length;
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in m_sub) all.AddRange(s); return all.ToArray(); }
            set { m_sub = new[] { value != null ? (int[])value.Clone() : new int[0] }; }
        }
        public int subMeshCount { get => m_sub.Length; set { int[][] n = new int[Math.Max(0, value)][]; for (int i = 0; i < n.Length; i++) n[i] = i < m_sub.Length ? m_sub[i] : new int[0]; m_sub = n; } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_px;
        int m_owner;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>
        /// The mipmap argument is ignored here; Unity builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format; name = ""; }
        // A copy (Instantiate copies fields) gets its own pixels.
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
        /// <summary>
        /// Empty in this stub; Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        // Nothing is rendered, so a read of the screen gives black pixels.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.black);
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Font() { name = ""; }
        public bool dynamic { get; set; } = true;
        /// <summary>
        /// Empty here; Unity adds the requested characters to the font texture.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightRenderMode renderMode { get; set; }
        public int cullingMask { get; set; } = -1;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static int particleRaycastBudget { get; set; } = 256;
    }
}
