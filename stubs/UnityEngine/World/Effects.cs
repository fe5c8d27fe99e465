// Stand-in for the Unity engine (headless): ParticleSystem, trail/line renderers, AnimationCurve, audio state (no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum LineAlignment { View = 0, Local = 1, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_keys;
        public AnimationCurve(params Keyframe[] keys) { m_keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0]; Sort(); }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public Keyframe[] keys { get => (Keyframe[])m_keys.Clone(); set { m_keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0]; Sort(); } }
        public Keyframe this[int i] => m_keys[i];
        public int length => m_keys.Length;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        void Sort() => Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k) { var l = new List<Keyframe>(m_keys) { k }; m_keys = l.ToArray(); Sort(); return Array.IndexOf(m_keys, k); }
        public void RemoveKey(int i) { var l = new List<Keyframe>(m_keys); l.RemoveAt(i); m_keys = l.ToArray(); }
        public int MoveKey(int i, Keyframe k) { m_keys[i] = k; Sort(); return Array.IndexOf(m_keys, k); }
        public float Evaluate(float t)
        {
            int n = m_keys.Length;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;
            float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, span = t1 - t0;
            if (span > 0f && (t > t1 && (postWrapMode == WrapMode.Loop || postWrapMode == WrapMode.PingPong) || t < t0 && (preWrapMode == WrapMode.Loop || preWrapMode == WrapMode.PingPong)))
            {
                WrapMode w = t > t1 ? postWrapMode : preWrapMode;
                t = w == WrapMode.Loop ? t0 + Mathf.Repeat(t - t0, span) : t0 + Mathf.PingPong(t - t0, span);
            }
            if (t <= t0) return m_keys[0].value;
            if (t >= t1) return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < t) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public static AnimationCurve Linear(float ts, float vs, float te, float ve)
        {
            float tan = te != ts ? (ve - vs) / (te - ts) : 0f;
            return new AnimationCurve(new Keyframe(ts, vs, 0f, tan), new Keyframe(te, ve, tan, 0f));
        }
        public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs, 0f, 0f), new Keyframe(te, ve, 0f, 0f));
        public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v), new Keyframe(te, v));
    }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        public Color Evaluate(float t)
        {
            Color c = Pick(colorKeys, t, k => k.time, k => (Vector4)k.color, out _);
            Vector4 a = Pick(alphaKeys, t, k => k.time, k => new Vector4(k.alpha, 0, 0, 0), out _);
            c.a = a.x;
            return c;
        }
        static Vector4 Pick<T>(T[] keys, float t, Func<T, float> time, Func<T, Vector4> val, out int idx)
        {
            idx = 0;
            if (keys == null || keys.Length == 0) return Vector4.one;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= time(keys[i])) { idx = i; float s = (t - time(keys[i - 1])) / Mathf.Max(1e-6f, time(keys[i]) - time(keys[i - 1])); return Vector4.Lerp(val(keys[i - 1]), val(keys[i]), s); }
            return val(keys[keys.Length - 1]);
        }
    }

    public class ParticleSystem : Behaviour
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set { constantMin = constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float c) : this() { constantMin = constantMax = c; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { constantMin = min; constantMax = max; mode = ParticleSystemCurveMode.TwoConstants; }
            public MinMaxCurve(float m, AnimationCurve c) : this() { curveMultiplier = m; curve = c; mode = ParticleSystemCurveMode.Curve; constantMax = m; }
            public float Evaluate(float t) => mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(t) * curveMultiplier : mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, t) : constantMax;
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public Color color { get => colorMax; set { colorMin = colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color c) : this() { colorMin = colorMax = c; }
            public MinMaxGradient(Color a, Color b) : this() { colorMin = a; colorMax = b; }
            public MinMaxGradient(Gradient g) : this() { gradient = g; colorMin = colorMax = g != null ? g.Evaluate(0f) : Color.white; }
            public Color Evaluate(float t) => gradient != null ? gradient.Evaluate(t) : Color.Lerp(colorMin, colorMax, t);
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
        }
        public struct Burst { public float time; public short minCount, maxCount; public Burst(float t, short count) { time = t; minCount = maxCount = count; } }

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public float duration { get => p.m_duration; set => p.m_duration = value; }
            public bool loop { get => p.m_loop; set => p.m_loop = value; }
            public bool prewarm { get; set; }
            public bool playOnAwake { get => p.m_playOnAwake; set => p.m_playOnAwake = value; }
            public MinMaxCurve startDelay { get => p.m_startDelay; set => p.m_startDelay = value; }
            public float startDelayMultiplier { get => p.m_startDelay.constantMax; set => p.m_startDelay = value; }
            public MinMaxCurve startLifetime { get => p.m_startLifetime; set => p.m_startLifetime = value; }
            public float startLifetimeMultiplier { get => p.m_startLifetime.constantMax; set => p.m_startLifetime = value; }
            public MinMaxCurve startSpeed { get => p.m_startSpeed; set => p.m_startSpeed = value; }
            public float startSpeedMultiplier { get => p.m_startSpeed.constantMax; set => p.m_startSpeed = value; }
            public MinMaxCurve startSize { get => p.m_startSize; set => p.m_startSize = value; }
            public float startSizeMultiplier { get => p.m_startSize.constantMax; set => p.m_startSize = value; }
            public MinMaxCurve startRotation { get => p.m_startRotation; set => p.m_startRotation = value; }
            public MinMaxGradient startColor { get => p.m_startColor; set => p.m_startColor = value; }
            public MinMaxCurve gravityModifier { get => p.m_gravity; set => p.m_gravity = value; }
            public float simulationSpeed { get => p.m_simSpeed; set => p.m_simSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => p.m_space; set => p.m_space = value; }
            public ParticleSystemScalingMode scalingMode { get => p.m_scaling; set => p.m_scaling = value; }
            public int maxParticles { get => p.m_maxParticles; set => p.m_maxParticles = value; }
            public bool useUnscaledTime { get => p.m_unscaled; set => p.m_unscaled = value; }
            public ParticleSystemStopAction stopAction { get => p.m_stopAction; set => p.m_stopAction = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem p) { this.p = p; }
            public bool enabled { get => p.m_emit; set => p.m_emit = value; }
            public MinMaxCurve rateOverTime { get => p.m_rate; set => p.m_rate = value; }
            public float rateOverTimeMultiplier { get => p.m_rate.constantMax; set => p.m_rate = value; }
            public MinMaxCurve rate { get => p.m_rate; set => p.m_rate = value; }
            public MinMaxCurve rateOverDistance { get; set; }
            public int burstCount => 0;
            public void SetBursts(Burst[] bursts) { }
            public void SetBursts(Burst[] bursts, int size) { }
        }
        // Other modules only carry an enabled flag here.
        public struct FlagModule
        {
            readonly ParticleSystem p; readonly string k;
            internal FlagModule(ParticleSystem p, string k) { this.p = p; this.k = k; }
            public bool enabled { get => p.m_flags.TryGetValue(k, out bool b) && b; set => p.m_flags[k] = value; }
        }

        internal float m_duration = 5f, m_simSpeed = 1f; internal bool m_loop = true, m_playOnAwake = true, m_emit = true, m_unscaled;
        internal MinMaxCurve m_startDelay = 0f, m_startLifetime = 5f, m_startSpeed = 5f, m_startSize = 1f, m_startRotation = 0f, m_gravity = 0f, m_rate = 10f;
        internal MinMaxGradient m_startColor = Color.white;
        internal ParticleSystemSimulationSpace m_space; internal ParticleSystemScalingMode m_scaling = ParticleSystemScalingMode.Local;
        internal ParticleSystemStopAction m_stopAction; internal int m_maxParticles = 1000;
        Dictionary<string, bool> m_fl = new Dictionary<string, bool>();
        bool m_playing, m_emitting, m_paused, m_autoDone; float m_time, m_stopTime = -1f; int m_emitted; int m_lastFrame = -1, m_owner;
        // A clone (Instantiate copies fields) keeps the settings and starts stopped, to play on awake.
        void Own()
        {
            if (m_owner == GetInstanceID()) return;
            m_owner = GetInstanceID(); m_fl = new Dictionary<string, bool>(m_fl);
            m_playing = m_emitting = m_paused = m_autoDone = false; m_time = 0f; m_stopTime = -1f; m_emitted = 0; m_lastFrame = -1;
        }
        internal Dictionary<string, bool> m_flags { get { Own(); return m_fl; } }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public FlagModule shape => new FlagModule(this, "shape");
        public FlagModule velocityOverLifetime => new FlagModule(this, "velocityOverLifetime");
        public FlagModule colorOverLifetime => new FlagModule(this, "colorOverLifetime");
        public FlagModule sizeOverLifetime => new FlagModule(this, "sizeOverLifetime");
        public FlagModule rotationOverLifetime => new FlagModule(this, "rotationOverLifetime");
        public FlagModule collision => new FlagModule(this, "collision");
        public FlagModule textureSheetAnimation => new FlagModule(this, "textureSheetAnimation");
        public FlagModule trails => new FlagModule(this, "trails");
        public FlagModule noise => new FlagModule(this, "noise");

        // pre-5.5 properties
        public float duration => m_duration;
        public bool loop { get => m_loop; set => m_loop = value; }
        public bool playOnAwake { get => m_playOnAwake; set => m_playOnAwake = value; }
        public float startDelay { get => m_startDelay.constantMax; set => m_startDelay = value; }
        public float startLifetime { get => m_startLifetime.constantMax; set => m_startLifetime = value; }
        public float startSpeed { get => m_startSpeed.constantMax; set => m_startSpeed = value; }
        public float startSize { get => m_startSize.constantMax; set => m_startSize = value; }
        public float startRotation { get => m_startRotation.constantMax; set => m_startRotation = value; }
        public Color startColor { get => m_startColor.color; set => m_startColor = value; }
        public float gravityModifier { get => m_gravity.constantMax; set => m_gravity = value; }
        public float playbackSpeed { get => m_simSpeed; set => m_simSpeed = value; }
        public float emissionRate { get => m_rate.constantMax; set => m_rate = value; }
        public bool enableEmission { get => m_emit; set => m_emit = value; }
        public int maxParticles { get => m_maxParticles; set => m_maxParticles = value; }
        public ParticleSystemSimulationSpace simulationSpace { get => m_space; set => m_space = value; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        public float time { get => m_time; set => m_time = value; }
        public bool isPlaying { get { Own(); return m_playing && !m_paused; } }
        public bool isEmitting => m_playing && m_emitting && !m_paused;
        public bool isPaused => m_paused;
        public bool isStopped => !m_playing && !m_paused;
        public int particleCount => isPlaying || m_paused ? Mathf.Min(m_maxParticles, m_emitted) : 0;

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            Own();
            if (!withChildren) { yield return this; yield break; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) { p.Own(); yield return p; }
        }
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) p.PlaySelf(); }
        void PlaySelf()
        {
            Own();
            m_autoDone = true;
            if (m_paused) { m_paused = false; return; }
            if (m_playing && m_emitting) return;
            m_playing = true; m_emitting = true; m_time = 0f; m_stopTime = -1f; m_emitted = 0;
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior how = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Family(withChildren))
            {
                if (!p.m_playing && !p.m_paused) continue;
                p.m_emitting = false; p.m_paused = false;
                if (how == ParticleSystemStopBehavior.StopEmittingAndClear) p.Finish();
                else if (p.m_stopTime < 0f) p.m_stopTime = p.m_time;
            }
        }
        public void Pause(bool withChildren = true) { foreach (var p in Family(withChildren)) if (p.m_playing) p.m_paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Family(withChildren)) p.m_emitted = 0; }
        public bool IsAlive(bool withChildren = true) { foreach (var p in Family(withChildren)) if (p.m_playing || p.m_paused) return true; return false; }
        public void Emit(int count) { m_emitted += count; if (!m_playing) { m_playing = true; m_emitting = false; m_stopTime = m_time; } }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (restart) { p.m_playing = true; p.m_emitting = true; p.m_time = 0f; p.m_stopTime = -1f; p.m_emitted = 0; }
                else if (!p.m_playing) { p.m_playing = true; p.m_emitting = true; }
                p.m_paused = true;
                p.Advance(t);
            }
        }
        void Finish()
        {
            m_playing = false; m_emitting = false; m_paused = false; m_emitted = 0; m_stopTime = -1f;
            if (m_stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
            else if (m_stopAction == ParticleSystemStopAction.Destroy) Object.Destroy(gameObject);
            else if (m_stopAction == ParticleSystemStopAction.Callback) gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
        }
        // Emission stops after duration unless looping; the system stops when the last particles' lifetime has passed.
        void Advance(float dt)
        {
            if (!m_playing || dt <= 0f) return;
            float prev = m_time;
            m_time += dt * m_simSpeed;
            float delay = m_startDelay.constantMax;
            if (m_emitting && m_emit && m_time > delay) m_emitted += Mathf.Max(0, (int)(m_rate.constantMax * (m_time - Mathf.Max(prev, delay))));
            if (m_emitting && !m_loop && m_time >= delay + m_duration) { m_emitting = false; m_stopTime = delay + m_duration; }
            if (!m_emitting && m_stopTime >= 0f && m_time >= m_stopTime + m_startLifetime.constantMax) Finish();
        }
        private void Update()
        {
            Own();
            if (Time.frameCount == m_lastFrame) return;
            bool reEnabled = m_lastFrame >= 0 && Time.frameCount - m_lastFrame > 1;
            m_lastFrame = Time.frameCount;
            if ((!m_autoDone || reEnabled) && m_playOnAwake && !m_playing) PlaySelf();
            m_autoDone = true;
            if (!m_paused) Advance(m_unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float minParticleSize { get; set; }
        public float sortingFudge { get; set; }
        public Material trailMaterial { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public int positionCount => 0;
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_p = new Vector3[2]; int m_owner;
        Vector3[] m_pos { get { if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_p = (Vector3[])m_p.Clone(); } return m_p; } set { m_owner = GetInstanceID(); m_p = value; } }
        public int positionCount { get => m_pos.Length; set { Vector3[] a = m_pos; Array.Resize(ref a, Math.Max(0, value)); m_pos = a; } }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int n) => positionCount = n;
        public void SetPosition(int i, Vector3 p) => m_pos[i] = p;
        public Vector3 GetPosition(int i) => m_pos[i];
        public void SetPositions(Vector3[] p) { m_pos = (Vector3[])p.Clone(); }
        public int GetPositions(Vector3[] p) { int n = Math.Min(p.Length, m_pos.Length); Array.Copy(m_pos, p, n); return n; }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public LineAlignment alignment { get; set; }
        public LineTextureMode textureMode { get; set; }
        public void SetWidth(float s, float e) { startWidth = s; endWidth = e; }
        public void SetColors(Color s, Color e) { startColor = s; endColor = e; }
    }

    public class AudioClip : Object
    {
        float[] m_data;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public bool ambisonic => false;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = Math.Max(1, channels), frequency = Math.Max(1, frequency) };
        // A clip of the given length in seconds, for builders.
        public static AudioClip Create(string name, float seconds) => Create(name, (int)(seconds * 44100), 1, 44100, false);
        public bool GetData(float[] data, int offset) { if (m_data != null) Array.Copy(m_data, Math.Min(offset, m_data.Length), data, 0, Math.Min(data.Length, m_data.Length - Math.Min(offset, m_data.Length))); return true; }
        public bool SetData(float[] data, int offset)
        {
            if (m_data == null) m_data = new float[samples * channels];
            Array.Copy(data, 0, m_data, Math.Min(offset, m_data.Length), Math.Min(data.Length, m_data.Length - Math.Min(offset, m_data.Length)));
            return true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    // Keeps playback state and time; nothing is heard. Audio runs on real (unscaled) time, as in Unity.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float pan { get => panStereo; set => panStereo = value; }
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float reverbZoneMix { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool spatialize { get; set; }
        public bool isVirtual => false;
        float m_time, m_delay; bool m_playing, m_paused, m_autoDone; int m_lastFrame = -1, m_owner;
        List<float> m_shots = new List<float>();
        // A clone (Instantiate copies fields) starts stopped, to play on awake.
        List<float> m_oneShots
        {
            get
            {
                if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_shots = new List<float>(); m_playing = m_paused = m_autoDone = false; m_time = m_delay = 0f; m_lastFrame = -1; }
                return m_shots;
            }
        }

        public bool isPlaying => m_oneShots.Count > 0 || (m_playing && !m_paused);
        public float time { get => m_time; set => m_time = Mathf.Max(0f, value); }
        public int timeSamples { get => clip != null ? (int)(m_time * clip.frequency) : 0; set => m_time = clip != null ? (float)value / clip.frequency : 0f; }
        public void Play() { _ = m_oneShots; m_autoDone = true; m_playing = true; m_paused = false; m_time = 0f; m_delay = 0f; }
        public void Play(ulong delaySamples) { Play(); m_delay = delaySamples / 44100f; }
        public void PlayDelayed(float delay) { Play(); m_delay = Mathf.Max(0f, delay); }
        public void PlayScheduled(double time) { Play(); }
        public void SetScheduledStartTime(double time) { }
        public void SetScheduledEndTime(double time) { }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) m_oneShots.Add(c.length); }
        public void Stop() { m_playing = false; m_paused = false; m_time = 0f; m_oneShots.Clear(); }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() { m_paused = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

        private void Update()
        {
            _ = m_oneShots;
            bool reEnabled = m_lastFrame >= 0 && Time.frameCount - m_lastFrame > 1;
            m_lastFrame = Time.frameCount;
            if ((!m_autoDone || reEnabled) && playOnAwake && clip != null && !m_playing) Play();
            m_autoDone = true;
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = m_oneShots.Count - 1; i >= 0; i--) { m_oneShots[i] -= dt; if (m_oneShots[i] <= 0f) m_oneShots.RemoveAt(i); }
            if (!m_playing || m_paused) return;
            if (m_delay > 0f) { m_delay -= Time.unscaledDeltaTime; return; }
            m_time += dt;
            float len = clip != null ? clip.length : 0f;
            if (m_time >= len) { if (loop && len > 0f) m_time %= len; else { m_playing = false; m_time = 0f; } }
        }
        private void OnDisable() { m_playing = false; m_paused = false; m_oneShots.Clear(); }
    }

    public class AudioReverbZone : Behaviour { public float minDistance { get; set; } = 10f; public float maxDistance { get; set; } = 15f; }
}
