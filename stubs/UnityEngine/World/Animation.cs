// Stand-in for the Unity engine (headless): Animator (parameters, states, transitions, time), controllers, AnimationClip, legacy Animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Length is a settable value that defaults to 1 s here. In Unity it is read-only and comes
        /// from the clip's keys.
        /// </summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        public AnimationClip() { }
    }

    // A state of a controller, set up by a scene or prefab builder. Unknown states play with length 1 s.
    public class AnimatorControllerState
    {
        public string name;               // short name ("Idle"), or a path under the layer ("Sub.Idle")
        public int layer;
        public float length = 1f;         // seconds at speed 1 (a clip's length wins when set)
        public bool loop;
        public float speed = 1f;
        public string next;               // state to go to when a non-looping state ends (name or full path)
        public float nextTransition;      // seconds of the cross-fade into `next`
        public AnimationClip clip;
        public float Length => clip != null ? clip.length : length;
        public bool Loop => clip != null ? clip.isLooping || loop : loop;
    }

    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    // A transition of a controller: from a state (or "Any State") to another when its parameter meets the condition,
    // and, with an exit time, once the state's normalized time has passed it; taken with a cross-fade of `duration` seconds.
    public class AnimatorControllerTransition
    {
        public string from, to, parameter;
        public AnimatorConditionMode mode;
        public float threshold, exitTime = -1f, duration = 0.1f;
        public int layer;
        internal readonly List<AnimatorControllerTransition> also = new List<AnimatorControllerTransition>();
        /// <summary>One more condition the transition needs (Unity's AnimatorStateTransition.AddCondition).</summary>
        public AnimatorControllerTransition AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            also.Add(new AnimatorControllerTransition { parameter = parameter, mode = mode, threshold = threshold });
            return this;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public List<string> layers = new List<string> { "Base Layer" };
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
        public List<AnimatorControllerTransition> transitions = new List<AnimatorControllerTransition>();
        public AnimatorControllerState AddState(string name, float length = 1f, bool loop = false, string next = null, int layer = 0)
        {
            AnimatorControllerState s = new AnimatorControllerState { name = name, length = length, loop = loop, next = next, layer = layer };
            states.Add(s);
            return s;
        }
        public AnimatorControllerTransition AddTransition(string from, string to, string parameter, AnimatorConditionMode mode, float threshold = 0f, float exitTime = -1f, int layer = 0)
        {
            AnimatorControllerTransition t = new AnimatorControllerTransition { from = from, to = to, parameter = parameter, mode = mode, threshold = threshold, exitTime = exitTime, layer = layer };
            transitions.Add(t);
            return t;
        }
        internal virtual AnimatorControllerState Find(int layer, int hash)
        {
            foreach (var s in states)
            {
                if (s.layer != layer) continue;
                string full = LayerName(layer) + "." + s.name;
                if (Animator.StringToHash(full) == hash || Animator.StringToHash(s.name) == hash || Animator.StringToHash(ShortOf(s.name)) == hash) return s;
            }
            return null;
        }
        internal string LayerName(int layer) => layer >= 0 && layer < layers.Count ? layers[layer] : (layer == 0 ? "Base Layer" : "Layer " + layer);
        internal static string ShortOf(string n) { int i = n.LastIndexOf('.'); return i < 0 ? n : n.Substring(i + 1); }
    }

    public struct AnimatorStateInfo
    {
        internal int m_full, m_short; internal float m_time; internal bool m_loop;
        public int fullPathHash => m_full;
        public int shortNameHash => m_short;
        public float normalizedTime => m_time;
        public bool loop => m_loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_full || h == m_short; }
    }

    public class Animator : Behaviour
    {
        // ---- hashes: a stable 32-bit FNV-1a of the string; names are remembered so a hash can be played
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            int r = (int)h;
            lock (s_names) s_names[r] = name;
            return r;
        }
        /// <summary>
        /// Unity's Animator has no HashToName. It finds only names that have already passed through
        /// StringToHash in this process.
        /// </summary>
        public static string HashToName(int hash) { lock (s_names) return s_names.TryGetValue(hash, out string n) ? n : null; }

        class Playing
        {
            public int full, shortH; public float length = 1f, speed = 1f, time; public bool loop; public string next; public float nextTransition;
            public AnimatorStateInfo Info => new AnimatorStateInfo { m_full = full, m_short = shortH, m_time = time, m_loop = loop };
        }
        class Layer { public Playing cur = new Playing { length = 0f }, next; public float transDur, transTime; public float weight; public bool started; }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_ctrl; set { m_ctrl = value; Rebind(); } }
        RuntimeAnimatorController m_ctrl;
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        Dictionary<int, float> m_floats = new Dictionary<int, float>();
        Dictionary<int, int> m_ints = new Dictionary<int, int>();
        Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        HashSet<int> m_triggers = new HashSet<int>();
        List<Layer> m_layers;
        int m_owner;
        // A clone (Instantiate copies fields) gets its own parameters and starts from the default states.
        void Own()
        {
            if (m_owner == GetInstanceID()) return;
            m_owner = GetInstanceID();
            m_floats = new Dictionary<int, float>(m_floats); m_ints = new Dictionary<int, int>(m_ints);
            m_bools = new Dictionary<int, bool>(m_bools); m_triggers = new HashSet<int>(m_triggers); m_layers = null;
        }

        List<Layer> Layers
        {
            get
            {
                Own();
                if (m_layers == null)
                {
                    m_layers = new List<Layer>();
                    int n = m_ctrl != null ? Math.Max(1, m_ctrl.layers.Count) : 1;
                    for (int i = 0; i < n; i++) m_layers.Add(new Layer { weight = i == 0 ? 1f : 0f });
                    for (int i = 0; i < n; i++)
                        if (m_ctrl != null)
                            foreach (var s in m_ctrl.states) if (s.layer == i) { m_layers[i].cur = Make(s, i); break; }
                }
                return m_layers;
            }
        }
        Layer L(int layer) { var ls = Layers; return ls[layer >= 0 && layer < ls.Count ? layer : 0]; }

        // ---- parameters
        Dictionary<int, float> Fl { get { Own(); return m_floats; } }
        Dictionary<int, int> In { get { Own(); return m_ints; } }
        Dictionary<int, bool> Bo { get { Own(); return m_bools; } }
        HashSet<int> Tr { get { Own(); return m_triggers; } }
        public void SetFloat(string name, float v) => Fl[StringToHash(name)] = v;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Fl.TryGetValue(id, out float v) ? v : 0f;
        public void SetInteger(string name, int v) => In[StringToHash(name)] = v;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => In.TryGetValue(id, out int v) ? v : 0;
        public void SetBool(string name, bool v) => Bo[StringToHash(name)] = v;
        public bool GetBool(int id) => (Bo.TryGetValue(id, out bool v) && v) || Tr.Contains(id);
        // ---- layers
        public int layerCount => Layers.Count;
        public string GetLayerName(int i) => m_ctrl != null ? m_ctrl.LayerName(i) : (i == 0 ? "Base Layer" : null);

        // ---- states
        Playing Make(AnimatorControllerState s, int layer)
        {
            string layerName = m_ctrl != null ? m_ctrl.LayerName(layer) : "Base Layer";
            return new Playing
            {
                full = StringToHash(layerName + "." + s.name), shortH = StringToHash(RuntimeAnimatorController.ShortOf(s.name)),
                length = s.Length, loop = s.Loop, speed = s.speed, next = s.next, nextTransition = s.nextTransition
            };
        }
        Playing Resolve(int hash, int layer)
        {
            AnimatorControllerState s = m_ctrl?.Find(layer, hash);
            if (s != null) return Make(s, layer);
            string name = HashToName(hash);
            if (name == null) return new Playing { full = hash, shortH = hash };
            string layerName = GetLayerName(layer) ?? "Base Layer";
            if (m_ctrl != null && name.StartsWith(layerName + "."))
            {
                s = m_ctrl.Find(layer, StringToHash(name.Substring(layerName.Length + 1)));
                if (s != null) return Make(s, layer);
            }
            string full = name.Contains(".") ? name : layerName + "." + name;
            return new Playing { full = StringToHash(full), shortH = StringToHash(RuntimeAnimatorController.ShortOf(name)) };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int hash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A layer of -1 always means the base layer here. In Unity it plays the first state
            // with that name or hash in any layer.
            if (layer < 0) layer = 0;
            Layer l = L(layer);
            Playing p = Resolve(hash, layer);
            if (l.next != null) { l.cur = l.next; l.next = null; }
            if (l.cur.full == p.full && l.started && float.IsNegativeInfinity(normalizedTime)) return;
            p.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            l.cur = p; l.started = true;
        }
        public void CrossFade(int hash, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0) layer = 0;
            Layer l = L(layer);
            CrossFadeInFixedTime(hash, duration * (l.next ?? l.cur).length, layer, normalizedTime, true);
        }
        void CrossFadeInFixedTime(int hash, float duration, int layer, float time, bool timeIsNormalized)
        {
            if (layer < 0) layer = 0;
            Layer l = L(layer);
            Playing p = Resolve(hash, layer);
            if (l.next != null && l.next.full == p.full) return;
            if (l.next == null && l.cur.full == p.full && l.started && float.IsNegativeInfinity(time)) return;
            if (float.IsNegativeInfinity(time)) time = 0f;
            p.time = timeIsNormalized ? time : (p.length > 0f ? time / p.length : 0f);
            l.started = true;
            if (l.next != null) l.cur = l.next;
            if (duration <= 0f) { l.cur = p; l.next = null; return; }
            l.next = p; l.transDur = duration; l.transTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => L(layer).cur.Info;
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { Layer l = L(layer); return l.next != null ? l.next.Info : new AnimatorStateInfo(); }
        public bool IsInTransition(int layer) => L(layer).next != null;

        public void Rebind()
        {
            Own();
            m_layers = null;
            m_floats.Clear(); m_ints.Clear(); m_bools.Clear(); m_triggers.Clear();
        }
        // Advances every layer by dt seconds (times speed), as the frame loop does each frame.
        public void Update(float dt)
        {
            dt *= speed;
            // A zero step returns at once here. Unity's Animator.Update(0) still evaluates the
            // controller and applies parameter changes.
            if (dt == 0f) return;
            foreach (Layer l in Layers)
            {
                if (l.next == null) Transit(l, m_layers.IndexOf(l));
                Step(l.cur, dt);
                if (l.next != null)
                {
                    Step(l.next, dt);
                    l.transTime += dt;
                    if (l.transTime >= l.transDur) { l.cur = l.next; l.next = null; }
                }
                else if (!l.cur.loop && l.cur.next != null && l.cur.time >= 1f)
                {
                    int li = m_layers.IndexOf(l);
                    string n = l.cur.next;
                    CrossFadeInFixedTime(StringToHash(n), l.cur.nextTransition, li, 0f, false);
                }
            }
        }
        static void Step(Playing p, float dt) { if (p.length > 0f) p.time += dt * p.speed / p.length; }

        // The controller's transitions out of the current state (or from any state), first match wins, as the
        // parameters stand before this frame's advance; a trigger is used up by the transition it fires.
        void Transit(Layer l, int li)
        {
            if (m_ctrl == null) return;
            string layerName = m_ctrl.LayerName(li);
            foreach (AnimatorControllerTransition t in m_ctrl.transitions)
            {
                if (t.layer != li || (t.exitTime >= 0f && l.cur.time < t.exitTime)) continue;
                int to = StringToHash(layerName + "." + t.to);
                // An "Any State" transition is skipped here when its target is already the current
                // state. In Unity such a transition can re-enter that state unless it is set not
                // to transition to itself.
                if (t.from == "Any State" ? l.cur.full == to : StringToHash(layerName + "." + t.from) != l.cur.full) continue;
                if (!Holds(t) || !t.also.TrueForAll(Holds)) continue;
                Tr.Remove(StringToHash(t.parameter));
                CrossFadeInFixedTime(to, t.duration, li, 0f, false);
                return;
            }
        }

        bool Holds(AnimatorControllerTransition t)
        {
            int id = StringToHash(t.parameter);
            float v = In.TryGetValue(id, out int i) ? i : Fl.TryGetValue(id, out float f) ? f : GetBool(id) ? 1f : 0f;
            return t.mode == AnimatorConditionMode.If ? v != 0f : t.mode == AnimatorConditionMode.IfNot ? v == 0f
                : t.mode == AnimatorConditionMode.Greater ? v > t.threshold : t.mode == AnimatorConditionMode.Less ? v < t.threshold
                : t.mode == AnimatorConditionMode.Equals ? v == t.threshold : v != t.threshold;
        }

        private void Update()
        {
            if (updateMode == AnimatorUpdateMode.AnimatePhysics) return;
            Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
        private void FixedUpdate()
        {
            if (updateMode == AnimatorUpdateMode.AnimatePhysics) Update(Time.deltaTime);
        }
        private void OnDisable() { if (!keepAnimatorControllerStateOnDisable) Rebind(); }
    }

    // Legacy animation: plays its clip; stops after the clip length unless it loops.
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        string m_playing; float m_time;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name)
        {
            // Only the component's single default clip can be played by name here. Unity's
            // Animation can play any clip added to the component.
            if (clip == null || clip.name != name) return false;
            m_playing = name; m_time = 0f;
            return true;
        }
        public void Stop() { m_playing = null; m_time = 0f; }
        private void OnEnable() { if (playAutomatically) Play(); }
        private void OnDisable() { Stop(); }
        private void Update()
        {
            if (m_playing == null) return;
            m_time += Time.deltaTime;
            WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
            if (m_time >= clip.length && w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever) Stop();
        }
    }
}
