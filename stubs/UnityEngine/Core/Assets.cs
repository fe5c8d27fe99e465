// Stand-in for the Unity engine (headless): Resources, TextAsset, AssetBundle (folders of JSON), WWW, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text { get { var s = Encoding.UTF8.GetString(m_bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> s_builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

        /// <summary>Player hook: an asset (often a prefab GameObject, built as an asset: not in a scene, not ticked) for Resources.Load(path).</summary>
        public static void Register(string path, Func<Object> builder) { s_builders[Norm(path)] = builder; s_cache.Remove(Norm(path)); }
        internal static void ResetRegistrations() { s_builders.Clear(); s_cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            if (!s_cache.TryGetValue(path, out var o) || !o)
            {
                o = null;
                if (s_builders.TryGetValue(path, out var b)) o = HeadlessLoop.BuildAsset(b);
                else o = LoadFile(path);
                if (o) { if (string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path); s_cache[path] = o; }
            }
            if (!o) return null;
            if (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }
        static Object LoadFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).FirstOrDefault();
            // Any file with a matching name loads as a TextAsset, whatever its extension; Unity
            // loads the imported asset type, such as a texture or an audio clip.
            return file == null ? null : new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component) { Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles"); return; }
            foreach (var k in s_cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) s_cache.Remove(k);
        }
        /// <summary>
        /// Finishes at once and unloads nothing; Unity's version runs over later frames and frees
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => HeadlessLoop.FindAll(typeof(T)).Cast<T>().ToArray();
    }

    /// <summary>A bundle is a folder; an asset "name" is name.json (a ScriptableObject whose "type" field names its class) or another file (TextAsset).</summary>
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        readonly string m_dir;
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        AssetBundle(string dir) { m_dir = dir; name = Path.GetFileName(dir); }
        internal static void ResetLoaded() => s_loaded.Clear();

        internal static AssetBundle Open(string dir, out string error)
        {
            error = null;
            if (!Directory.Exists(dir)) { error = "Cannot load AssetBundle: " + dir + " not found"; return null; }
            var full = Path.GetFullPath(dir);
            if (s_loaded.Any(b => b.m_dir == full)) { error = "The AssetBundle '" + dir + "' can't be loaded because another AssetBundle with the same files is already loaded."; return null; }
            var ab = new AssetBundle(full); s_loaded.Add(ab); return ab;
        }

        string FileOf(string assetName)
        {
            var n = Path.GetFileNameWithoutExtension(assetName ?? "");
            return Directory.GetFiles(m_dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase)).OrderBy(f => Path.GetExtension(f) == ".json" ? 0 : 1).FirstOrDefault();
        }
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            if (m_destroyed) return null;
            var file = FileOf(name);
            if (file == null) return null;
            var key = Path.GetFileNameWithoutExtension(file);
            if (!m_assets.TryGetValue(key, out var o) || !o)
            {
                try { o = Read(file); } catch (Exception e) { Debug.LogException(e); o = null; }
                if (o == null) return null;
                o.name = key; m_assets[key] = o;
            }
            return type == null || type.IsInstanceOfType(o) ? o : null;
        }
        static Object Read(string file)
        {
            if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) return new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            var json = File.ReadAllText(file);
            var typeName = (JObject.Parse(json)["type"] as JValue)?.Value as string;
            var t = HeadlessLoop.FindType(typeName);
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (typeName != null) Debug.LogError("AssetBundle: unknown ScriptableObject type '" + typeName + "' in " + file);
                return new TextAsset(Encoding.UTF8.GetBytes(json), Path.GetFileNameWithoutExtension(file));
            }
            var so = ScriptableObject.CreateInstance(t);
            JsonUtility.FromJsonOverwrite(json, so);
            return so;
        }
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type) => m_destroyed ? new Object[0] : Directory.GetFiles(m_dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().Select(n => LoadAsset(n, type)).Where(o => o != null).ToArray();
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_assets.Values) if (o) o.m_destroyed = true;
            m_assets.Clear(); s_loaded.Remove(this); m_destroyed = true;
        }
    }

    /// <summary>Local files only: a file:// URL or plain path of an AssetBundle folder. Done from the next frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_frame = HeadlessLoop.s_frame;
        readonly string m_path;
        string m_error; AssetBundle m_ab; bool m_loaded;
        public string url { get; }
        WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) m_path = Uri.UnescapeDataString(url.Substring(7));
            else if (url != null && url.Contains("://")) m_error = "Cannot connect to destination host";
            else m_path = url;
        }
        /// <summary>
        /// The version is ignored here; Unity uses it to decide whether a cached bundle can be
        /// reused.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s ?? "");

        public bool isDone => HeadlessLoop.s_frame > m_frame || m_error != null;
        public override bool keepWaiting => !isDone;
        void Fetch()
        {
            if (m_loaded || !isDone) return;
            m_loaded = true;
            if (m_error != null || m_path == null) { m_error = m_error ?? "Malformed URL"; return; }
            m_ab = AssetBundle.Open(m_path, out m_error);
            if (m_ab == null && File.Exists(m_path)) m_error = "Cannot load AssetBundle: " + m_path + " is not a bundle folder";
        }
        public string error { get { Fetch(); return m_error; } }
        public AssetBundle assetBundle { get { Fetch(); return m_ab; } }
        /// <summary>
        /// Does nothing here; Unity's Dispose ends the request and frees its data.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Unity's JSON rules (public and [SerializeField] fields of [Serializable] types, enums as numbers, no properties) on top of Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        sealed class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var l = new List<MemberInfo>();
                var chain = new List<Type>();
                for (var ty = t; ty != null && ty != typeof(object) && ty != typeof(Object) && ty != typeof(ScriptableObject) && ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component); ty = ty.BaseType) chain.Insert(0, ty);
                foreach (var ty in chain)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Cloner.IsSerialized(f) && Serializable(f.FieldType)) l.Add(f);
                return l;
            }
            static bool Serializable(Type t)
            {
                // Nested collections such as int[][] or List<List<int>> pass this check and are
                // read here, while Unity's serializer skips fields of those types.
                if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t)) return false;
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.Namespace ?? "").StartsWith("UnityEngine") && t.IsValueType
                    || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !t.IsAbstract && !typeof(System.Collections.IDictionary).IsAssignableFrom(t);
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (c.DefaultCreator == null && !t.IsAbstract && !t.IsInterface)
                    c.DefaultCreator = () => { try { return Activator.CreateInstance(t, true); } catch { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); } };
                c.OverrideCreator = null; c.CreatorParameters.Clear();
                return c;
            }
        }
        /// <summary>
        /// Parse and conversion errors are logged as warnings and skipped, so a partly filled
        /// object comes back; Unity's JsonUtility throws an ArgumentException on malformed JSON.
        /// </summary>
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContract(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore, ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include, Error = (s, e) => { Debug.LogWarning("JsonUtility: " + e.ErrorContext.Error.Message); e.ErrorContext.Handled = true; },
        };
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            var o = Activator.CreateInstance(type, true);
            JsonConvert.PopulateObject(json, o, s_settings);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
