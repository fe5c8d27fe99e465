// Stand-in for the Unity engine (headless): UnityEngine.SceneManagement (scenes registered with builders).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_next;
        internal readonly int handle = ++s_next;
        internal string name; internal bool loaded;
    }

    public struct Scene
    {
        readonly SceneData m_d;
        internal Scene(SceneData d) { m_d = d; }
        public int handle => m_d?.handle ?? 0;
        public string name => m_d?.name;
        public bool IsValid() => m_d != null;
        public GameObject[] GetRootGameObjects() { var d = m_d; return HeadlessLoop.LiveGameObjects().Where(g => g.m_transform.m_parent == null && g.m_scene == d).ToArray(); }
        public override bool Equals(object o) => o is Scene s && s.m_d == m_d;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> s_registered = new List<KeyValuePair<string, Action>>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>Player hook: registers a scene by name; the build index is the registration order.</summary>
        public static void RegisterScene(string name, Action builder) => s_registered.Add(new KeyValuePair<string, Action>(name, builder));

        public static int sceneCount => HeadlessLoop.SceneCount;
        public static int sceneCountInBuildSettings => s_registered.Count;
        /// <summary>
        /// An index at or past the number of loaded scenes gives an invalid Scene here, whereas
        /// Unity throws an ArgumentException for an out-of-range index.
        /// </summary>
        public static Scene GetSceneAt(int index) => new Scene(index < HeadlessLoop.s_loaded.Count ? HeadlessLoop.s_loaded[index] : null);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => HeadlessLoop.QueueLoad(sceneBuildIndex, mode, null);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => HeadlessLoop.QueueLoad(Index(sceneName), mode, null, sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { var op = new AsyncOperation(); return HeadlessLoop.QueueLoad(Index(sceneName), mode, op, sceneName) ? op : null; }

        [Obsolete] public static bool UnloadScene(string sceneName) => HeadlessLoop.Unload(HeadlessLoop.s_loaded.FirstOrDefault(s => s.name == sceneName));

        internal static int Index(string name)
        {
            for (int i = 0; i < s_registered.Count; i++) if (s_registered[i].Key == name) return i;
            for (int i = 0; i < s_registered.Count; i++) if (string.Equals(s_registered[i].Key, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        internal static void FireLoaded(SceneData d, LoadSceneMode m) { try { sceneLoaded?.Invoke(new Scene(d), m); } catch (Exception e) { Debug.LogException(e); } }
        internal static void FireUnloaded(SceneData d) { try { sceneUnloaded?.Invoke(new Scene(d)); } catch (Exception e) { Debug.LogException(e); } }
        internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; s_registered.Clear(); }
    }
}

namespace UnityEngine
{
    public static partial class HeadlessLoop
    {
        internal static readonly List<SceneData> s_loaded = new List<SceneData>();
        internal static SceneData s_active, s_building;
        internal static readonly SceneData s_ddol = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        sealed class PendingLoad { public int index; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<PendingLoad> s_loads = new List<PendingLoad>();

        internal static SceneData ActiveScene()
        {
            if (s_active == null || !s_active.loaded)
            {
                s_active = s_loaded.FirstOrDefault();
                if (s_active == null) { s_active = new SceneData { name = "", loaded = true }; s_loaded.Add(s_active); }
            }
            return s_active;
        }
        static SceneData CreationScene() => s_building ?? ActiveScene();
        internal static SceneData SceneOf(GameObject go) => go.m_asset ? null : go.m_transform == null ? go.m_scene : go.m_transform.root.m_go.m_scene;

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if (!go) return;
            if (go.m_transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (!go.m_asset) go.m_scene = s_ddol;
        }

        internal static bool QueueLoad(int index, LoadSceneMode mode, AsyncOperation op, string name = null)
        {
            if (index < 0 || index >= SceneManager.s_registered.Count)
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            s_loads.Add(new PendingLoad { index = index, mode = mode, op = op });
            return true;
        }
        internal static bool Unload(SceneData d)
        {
            if (d == null || !d.loaded) return false;
            foreach (var g in s_gameObjects.ToArray())
                if (!g.m_destroyed && g.m_transform.m_parent == null && g.m_scene == d) DestroyNow(g);
            d.loaded = false; s_loaded.Remove(d);
            if (s_active == d) s_active = s_loaded.FirstOrDefault();
            SceneManager.FireUnloaded(d);
            return true;
        }
        static void Load(int index, LoadSceneMode mode)
        {
            var reg = SceneManager.s_registered[index];
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_loaded.ToArray()) Unload(s);
            var d = new SceneData { name = reg.Key, loaded = true };
            s_loaded.Add(d);
            if (mode == LoadSceneMode.Single) s_active = d;
            var prev = s_building;
            s_building = d;
            s_deferDepth++;
            try { reg.Value?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_deferDepth--; s_building = prev; }
            if (s_deferDepth == 0) AwakePending();
            SceneManager.FireLoaded(d, mode);
            Send(d, "OnLevelWasLoaded", index);
        }
        static void Send(SceneData d, string message, int index)
        {
            foreach (var c in s_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && c.m_awoken && c.m_go.activeInHierarchy) Send(c, message, index, true);
        }
        /// <summary>End of frame: synchronous loads queued this frame, then the first asynchronous operation advances.</summary>
        static void RunSceneLoads()
        {
            // loads asked for while these run (e.g. from a new scene's Awake) wait for the next frame
            foreach (var p in s_loads.ToArray())
            {
                // Progress moves in fixed steps of 0.3 per frame up to 0.9 instead of following
                // real load work as in Unity, and the break keeps every load queued behind an
                // unfinished async one waiting.
                if (p.op != null)
                {
                    // an async load: progress climbs to 0.9 over a few frames, then waits for allowSceneActivation
                    if (p.op.m_progress < 0.9f) { p.op.m_progress = Math.Min(0.9f, p.op.m_progress + 0.3f); break; }
                    if (!p.op.allowSceneActivation) break;
                }
                s_loads.Remove(p);
                Load(p.index, p.mode);
                p.op?.Finish();
            }
        }
        /// <summary>Loaded scenes plus the ones asked for and not loaded yet (Unity counts a loading scene).</summary>
        internal static int SceneCount => s_loaded.Count + s_loads.Count;
        static void ResetScenes()
        {
            s_loaded.Clear(); s_loads.Clear(); s_active = null; s_building = null;
            SceneManager.ResetEvents();
        }
    }
}
