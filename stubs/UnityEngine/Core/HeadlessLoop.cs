// Stand-in for the Unity engine (headless): the player loop, object registry, lifecycle messages, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class HeadlessLoop
    {
        public const float FrameTime = 1f / 30f;
        /// <summary>Fired every frame after FixedUpdate and before Update.</summary>
        public static event Action BeforeUpdate;
        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit { get; internal set; }

        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        static readonly List<Component> s_tickers = new List<Component>();
        internal static readonly List<GameObject> s_assets = new List<GameObject>();
        internal static readonly List<WeakReference<ScriptableObject>> s_scriptables = new List<WeakReference<ScriptableObject>>();
        static readonly List<Component> s_startQueue = new List<Component>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_delayedDestroy = new List<KeyValuePair<Object, double>>();
        internal static int s_assetDepth, s_deferDepth;
        static bool s_inStep, s_quitSent;

        // ================= reflection: messages =================
        public sealed class Msg { public MethodInfo m; public int n; public Msg(MethodInfo m) { this.m = m; n = m.GetParameters().Length; } }
        public sealed class TypeInfo
        {
            public Msg Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnGUI;
            public bool Ticks => Update != null || LateUpdate != null || FixedUpdate != null || OnGUI != null;
        }
        static readonly Dictionary<Type, TypeInfo> s_infos = new Dictionary<Type, TypeInfo>();
        static readonly Dictionary<(Type, string), Msg[]> s_methods = new Dictionary<(Type, string), Msg[]>();
        static bool IsEngineBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>Instance methods of that name, any access, most derived first.</summary>
        internal static Msg[] Methods(Type t, string name)
        {
            if (s_methods.TryGetValue((t, name), out var r)) return r;
            var l = new List<Msg>();
            for (var ty = t; ty != null && !IsEngineBase(ty); ty = ty.BaseType)
                foreach (var m in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Any(x => x.m.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(new Msg(m));
            return s_methods[(t, name)] = l.ToArray();
        }
        static Msg Method0(Type t, string name) => Methods(t, name).FirstOrDefault(x => x.n == 0);
        internal static Msg FindMsg(Type t, string name, object arg)
        {
            var ms = Methods(t, name);
            if (arg != null) foreach (var x in ms) if (x.n == 1 && x.m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return x;
            foreach (var x in ms) if (x.n == 0) return x;
            if (arg == null) foreach (var x in ms) if (x.n == 1) return x;
            return null;
        }
        public static TypeInfo GetInfo(Type t)
        {
            if (s_infos.TryGetValue(t, out var i)) return i;
            i = new TypeInfo
            {
                Awake = Method0(t, "Awake"), OnEnable = Method0(t, "OnEnable"), Start = Method0(t, "Start"), Update = Method0(t, "Update"),
                LateUpdate = Method0(t, "LateUpdate"), FixedUpdate = Method0(t, "FixedUpdate"), OnDisable = Method0(t, "OnDisable"),
                OnDestroy = Method0(t, "OnDestroy"), OnGUI = Method0(t, "OnGUI"),
            };
            return s_infos[t] = i;
        }
        internal static object Call(object target, Msg m, object arg = null)
        {
            if (m == null) return null;
            try { return m.m.Invoke(target, m.n == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        /// <summary>Calls a message on one object if it has it; returns true if there was a receiver.</summary>
        internal static bool Send(object target, string name, object arg, bool withArg)
        {
            var m = withArg ? FindMsg(target.GetType(), name, arg) : Method0(target.GetType(), name);
            if (m == null) return false;
            Call(target, m, arg); return true;
        }
        internal static void SendMessage(GameObject[] targets, string name, object value, SendMessageOptions opt)
        {
            bool any = false;
            foreach (var g in targets)
            {
                if (!g || !g.activeInHierarchy) continue;
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour && !c.m_destroyed) any |= Send(c, name, value, true);
            }
            if (!any && opt == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        /// <summary>Public hook: sends a message (e.g. "OnApplicationPause", true) to every live MonoBehaviour.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var c in s_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && c.m_awoken) Send(c, message, arg, arg != null);
        }

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            { var t = a.GetType(name, false); if (t != null) return t; }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts; try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in ts) if (t.Name == name || t.FullName == name) return t;
            }
            return null;
        }

        // ================= registry and lifecycle =================
        internal static void RegisterGameObject(GameObject go)
        {
            if (s_assetDepth > 0) { go.m_asset = true; s_assets.Add(go); return; }
            go.m_scene = CreationScene();
            s_gameObjects.Add(go);
        }
        internal static void RegisterComponent(Component c) { if (c.m_go.m_asset) return; s_components.Add(c); if (c.m_info.Ticks) s_tickers.Add(c); }
        internal static IEnumerable<GameObject> LiveGameObjects() => s_gameObjects.Where(g => !g.m_destroyed);
        internal static int RootIndex(Transform t) => LiveGameObjects().Where(g => g.m_transform.m_parent == null && g.m_scene == t.m_go.m_scene).ToList().IndexOf(t.m_go);

        internal static List<Object> FindLive(Type type, bool first)
        {
            var r = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            { foreach (var g in s_gameObjects) if (!g.m_destroyed && g.activeInHierarchy) { r.Add(g); if (first) break; } }
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) r.AddRange(Scriptables().Where(type.IsInstanceOfType));
            else foreach (var c in s_components) if (!c.m_destroyed && type.IsInstanceOfType(c) && c.m_go.activeInHierarchy) { r.Add(c); if (first) break; }
            return r;
        }
        internal static IEnumerable<ScriptableObject> Scriptables()
        {
            s_scriptables.RemoveAll(w => !w.TryGetTarget(out var so) || so.m_destroyed);
            foreach (var w in s_scriptables.ToArray()) if (w.TryGetTarget(out var so)) yield return so;
        }
        /// <summary>Everything, inactive objects and assets included (Resources.FindObjectsOfTypeAll).</summary>
        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return LiveGameObjects().Concat(s_assets.Where(g => !g.m_destroyed));
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Scriptables().Where(type.IsInstanceOfType);
            return s_components.Concat(s_assets.SelectMany(g => g.m_components)).Where(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            { Debug.LogError("AddComponent: cannot add " + type); return null; }
            if (type == typeof(Transform)) return go.m_transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.m_Type0.IsAbstract && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            if (!go.m_asset && s_deferDepth == 0 && go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.m_enabled;
        static void AwakeAndEnable(Component c)
        {
            if (c.m_destroyed) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Call(c, c.m_info.Awake);
                if (c.m_destroyed || !c.m_go.activeInHierarchy) return;
            }
            if (IsEnabled(c) && !c.m_onEnabled) { c.m_onEnabled = true; Call(c, c.m_info.OnEnable); QueueStart(c); }
        }
        static void QueueStart(Component c) { if (!c.m_started && !c.m_startQueued) { c.m_startQueued = true; s_startQueue.Add(c); } }
        static void Activate(GameObject go)
        {
            if (go.m_asset) return;
            foreach (var c in go.m_components.ToArray()) { if (!go.activeInHierarchy) return; AwakeAndEnable(c); }
            foreach (var ch in go.m_transform.m_children.ToArray()) if (ch.m_go.m_activeSelf && go.activeInHierarchy) Activate(ch.m_go);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_onEnabled) { c.m_onEnabled = false; Call(c, c.m_info.OnDisable); }
                StopCoroutines(c, x => true);
            }
            foreach (var ch in go.m_transform.m_children.ToArray()) if (ch.m_go.m_activeSelf) Deactivate(ch.m_go);
        }
        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_activeSelf = value;
            ActiveChanged(go, was);
        }
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_asset || go.m_destroyed) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) { if (s_deferDepth == 0) Activate(go); } else Deactivate(go);
        }
        internal static void SetEnabled(Behaviour b, bool v)
        {
            if (b.m_enabled == v) return;
            b.m_enabled = v;
            if (b.m_go == null || b.m_go.m_asset || !b.m_awoken || b.m_destroyed) return;
            if (v) { if (!b.m_onEnabled && b.m_go.activeInHierarchy && s_deferDepth == 0) { b.m_onEnabled = true; Call(b, b.m_info.OnEnable); QueueStart(b); } }
            else if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, b.m_info.OnDisable); }
        }
        /// <summary>Runs the delayed Awake/OnEnable of everything active (after a scene builder).</summary>
        internal static void AwakePending()
        {
            foreach (var g in s_gameObjects.ToArray())
                if (!g.m_destroyed && g.activeInHierarchy)
                    foreach (var c in g.m_components.ToArray()) if (!c.m_destroyed && g.activeInHierarchy && (!c.m_awoken || (!c.m_onEnabled && IsEnabled(c)))) AwakeAndEnable(c);
        }
        /// <summary>Runs a builder whose GameObjects become assets (prefabs): not in a scene, not ticked.</summary>
        internal static Object BuildAsset(Func<Object> build)
        {
            s_assetDepth++;
            try { return build(); }
            catch (Exception e) { Debug.LogException(e); return null; }
            finally { s_assetDepth--; }
        }

        // ================= destruction =================
        internal static void QueueDestroy(Object o, float t)
        {
            if (!o) return;
            if ((o as GameObject ?? (o as Component)?.m_go)?.m_asset == true) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            if (t > 0f) s_delayedDestroy.Add(new KeyValuePair<Object, double>(o, s_time + t));
            else if (!s_pendingDestroy.Contains(o)) s_pendingDestroy.Add(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            switch (o)
            {
                case GameObject go:
                    if (go.m_destroying) return;
                    go.m_destroying = true;
                    bool top = go.m_transform.m_parent != null;
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    if (top) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c.m_onEnabled) { c.m_onEnabled = false; Call(c, c.m_info.OnDisable); }
                    StopCoroutines(c, x => true); CancelInvoke(c, null);
                    if (c.m_awoken) Call(c, c.m_info.OnDestroy);
                    c.m_destroyed = true; c.m_go.m_components.Remove(c);
                    break;
                default:
                    if (o is ScriptableObject) { Send(o, "OnDisable", null, false); Send(o, "OnDestroy", null, false); }
                    o.m_destroyed = true; break;
            }
        }
        static void DestroyTree(GameObject go)
        {
            if (go.m_destroyed) return;
            go.m_destroying = true;
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                StopCoroutines(c, x => true); CancelInvoke(c, null);
                if (c.m_awoken && !go.m_asset) Call(c, c.m_info.OnDestroy);
            }
            foreach (var ch in go.m_transform.m_children.ToArray()) DestroyTree(ch.m_go);
            go.m_destroyed = true;
            foreach (var c in go.m_components) c.m_destroyed = true;
        }

        // ================= the frame =================
        /// <summary>Runs one frame: 1/30 s of game time (scaled by Time.timeScale).</summary>
        public static void Step()
        {
            if (s_inStep) throw new InvalidOperationException("HeadlessLoop.Step called from inside a frame");
            s_inStep = true;
            try
            {
                s_frame++;
                // Every frame advances the clocks by exactly 1/30 s, with scaled time multiplied
                // by Time.timeScale, whatever wall time has passed. Unity measures the real time
                // elapsed since the last frame.
                s_unscaledDelta = FrameTime; s_realtime += FrameTime; s_unscaledTime += FrameTime;
                s_delta = FrameTime * Time.timeScale; s_time += s_delta;
                Input.BeginFrame();
                RunStarts();
                s_fixedAcc += s_delta;
                int steps = 0;
                while (Time.fixedDeltaTime > 0 && s_fixedAcc >= Time.fixedDeltaTime - 1e-6 && steps++ < 10)
                {
                    s_fixedAcc -= Time.fixedDeltaTime; s_fixedTime += Time.fixedDeltaTime;
                    s_inFixed = true;
                    Tick(i => i.FixedUpdate);
                    s_inFixed = false;
                    ResumeCoroutines(WaitKind.Fixed);
                }
                // Fixed steps stop after 10 in one frame and the rest of the backlog is dropped.
                // Unity instead limits catch-up through Time.maximumDeltaTime.
                if (steps >= 10) s_fixedAcc = 0;
                try { BeforeUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                Tick(i => i.Update);
                RunInvokes();
                ResumeCoroutines(WaitKind.Frame);
                Tick(i => i.LateUpdate);
                GUI.BeginFrame();
                // OnGUI runs once per frame here, while Unity calls it once per GUI event, usually
                // several times a frame.
                Tick(i => i.OnGUI, true);
                GUI.EndFrame();
                ResumeCoroutines(WaitKind.EndOfFrame);
                RunDestroys();
                RunSceneLoads();
                if (Quit && !s_quitSent) { s_quitSent = true; SendToAll("OnApplicationQuit"); }
                s_gameObjects.RemoveAll(g => g.m_destroyed);
                s_components.RemoveAll(c => c.m_destroyed);
                s_tickers.RemoveAll(c => c.m_destroyed);
                s_assets.RemoveAll(g => g.m_destroyed);
            }
            finally { s_inStep = false; }
        }
        /// <summary>Runs frames for that many seconds of frame time (30 frames a second, whatever the timeScale).</summary>
        public static void RunSeconds(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < n && !Quit; i++) Step();
        }
        static void RunStarts()
        {
            for (int k = 0; k < s_startQueue.Count; k++)
            {
                var c = s_startQueue[k];
                c.m_startQueued = false;
                if (c.m_started || c.m_destroyed || !c.m_onEnabled || !c.m_go.activeInHierarchy) continue;
                c.m_started = true;
                var r = Call(c, c.m_info.Start);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            s_startQueue.Clear();
        }
        static void Tick(Func<TypeInfo, Msg> pick, bool monoOnly = false)
        {
            foreach (var c in s_tickers.ToArray())
            {
                var m = pick(c.m_info);
                if (m == null || !c.m_started || !c.m_onEnabled || c.m_destroyed || (monoOnly && !(c is MonoBehaviour))) continue;
                if (c is Behaviour b && !b.m_enabled) continue;
                if (monoOnly) GUI.BeginCall();
                Call(c, m);
            }
        }
        static void RunDestroys()
        {
            for (int i = 0; i < s_delayedDestroy.Count; i++)
                if (s_delayedDestroy[i].Value <= s_time + 1e-6) { QueueDestroy(s_delayedDestroy[i].Key, 0); s_delayedDestroy.RemoveAt(i--); }
            for (int i = 0; i < s_pendingDestroy.Count; i++) DestroyNow(s_pendingDestroy[i]);
            s_pendingDestroy.Clear();
        }

        /// <summary>For tests: destroys everything and clears scenes, registrations, time, input and GUI.</summary>
        public static void Reset()
        {
            s_inStep = false;
            foreach (var g in s_gameObjects.ToArray()) if (!g.m_destroyed && g.m_transform.m_parent == null) DestroyNow(g);
            foreach (var g in s_assets.ToArray()) if (!g.m_destroyed && g.m_transform.m_parent == null) { DestroyTree(g); }
            s_gameObjects.Clear(); s_components.Clear(); s_tickers.Clear(); s_assets.Clear(); s_scriptables.Clear();
            s_startQueue.Clear(); s_pendingDestroy.Clear(); s_delayedDestroy.Clear();
            s_coroutines.Clear(); s_invokes.Clear();
            s_assetDepth = 0; s_deferDepth = 0;
            s_frame = 0; s_time = s_unscaledTime = s_realtime = s_fixedTime = s_fixedAcc = 0; s_delta = s_unscaledDelta = 0; s_inFixed = false;
            Time.timeScale = 1f; Time.fixedDeltaTime = FrameTime; Time.maximumDeltaTime = 1f / 3f;
            BeforeUpdate = null; Quit = false; s_quitSent = false;
            ResetScenes();
            Resources.ResetRegistrations();
            AssetBundle.ResetLoaded();
            Input.ResetAll();
            Random.InitState(0);
            GUI.ResetAll();
        }

        // ================= time =================
        internal static int s_frame;
        internal static double s_time, s_unscaledTime, s_realtime, s_fixedTime, s_fixedAcc;
        internal static float s_delta, s_unscaledDelta;
        internal static bool s_inFixed;
    }

    public static class Time
    {
        static float s_scale = 1f;
        public static float deltaTime => HeadlessLoop.s_inFixed ? fixedDeltaTime : HeadlessLoop.s_delta;
        public static float unscaledDeltaTime => HeadlessLoop.s_unscaledDelta;
        public static float time => HeadlessLoop.s_inFixed ? (float)HeadlessLoop.s_fixedTime : (float)HeadlessLoop.s_time;
        /// <summary>
        /// This advances by 1/30 s on each Step rather than following the wall clock as in Unity,
        /// so it only counts frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)HeadlessLoop.s_realtime;
        public static float fixedTime => (float)HeadlessLoop.s_fixedTime;
        public static int frameCount => HeadlessLoop.s_frame;
        public static float timeScale { get => s_scale; set => s_scale = value < 0 ? 0 : value; }
        /// <summary>
        /// Defaults to 1/30 s, one fixed step per frame at timeScale 1, where Unity's default is
        /// 0.02 s.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = HeadlessLoop.FrameTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
    }
}
