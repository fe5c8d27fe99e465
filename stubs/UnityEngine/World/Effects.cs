// Stand-in for the Unity engine (headless): ParticleSystem (play state and timing, nothing drawn) and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    // Hermite curve through its keys, with clamp / loop / ping-pong outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public Keyframe[] keys
        {
            get => (Keyframe[])m_keys.Clone();
            set { m_keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0]; Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => m_keys.Length;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public float Evaluate(float t)
        {
            int n = m_keys.Length;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;
            float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, span = t1 - t0;
            WrapMode w = t > t1 ? postWrapMode : preWrapMode;
            if (span > 0f && (t > t1 || t < t0) && (w == WrapMode.Loop || w == WrapMode.PingPong))
                t = w == WrapMode.Loop ? t0 + Mathf.Repeat(t - t0, span) : t0 + Mathf.PingPong(t - t0, span);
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
    }

    // Emits for `duration` (forever when looping); stops once the last particles' lifetime has passed.
    public class ParticleSystem : Behaviour
    {
        /// <summary>
        /// Duration and particle lifetime stay fixed at 5 s here. In Unity both are set per system
        /// through its main module.
        /// </summary>
        float m_duration = 5f, m_lifetime = 5f;
        bool m_playing, m_emitting, m_paused; float m_time, m_stopTime = -1f, m_clear = -1f; int m_owner;
        // A clone (Instantiate copies fields) keeps the settings and starts stopped, to play on awake.
        void Own()
        {
            if (m_owner == GetInstanceID()) return;
            m_owner = GetInstanceID();
            m_playing = m_emitting = m_paused = false; m_time = 0f; m_stopTime = m_clear = -1f;
        }

        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool isStopped { get { Own(); return !m_playing && !m_paused; } }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren) { Own(); yield return this; yield break; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) { p.Own(); yield return p; }
        }
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) p.PlaySelf(); }
        void PlaySelf()
        {
            Own();
            if (m_paused) { m_paused = false; return; }
            if (m_playing && m_emitting) return;
            m_playing = true; m_emitting = true; m_time = 0f; m_stopTime = m_clear = -1f;
        }
        public void Stop(bool withChildren, ParticleSystemStopBehavior how = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Family(withChildren))
            {
                if (!p.m_playing && !p.m_paused) continue;
                p.m_emitting = false; p.m_paused = false;
                if (p.m_stopTime < 0f) p.m_stopTime = p.m_time;
                if (how == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_clear = p.m_time;
                p.Advance(0f);
            }
        }
        // Removes the live particles: a system that has stopped emitting is then done.
        public void Clear(bool withChildren = true) { foreach (var p in Family(withChildren)) { p.m_clear = p.m_time; p.Advance(0f); } }
        /// <summary>
        /// fixedTimeStep is ignored here and t is applied in one step. In Unity, when it is true,
        /// the simulation advances in fixed-size steps.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (restart || !p.m_playing) { p.m_playing = true; p.m_emitting = true; if (restart) { p.m_time = 0f; p.m_stopTime = p.m_clear = -1f; } }
                p.m_paused = true;
                p.Advance(t);
            }
        }
        void Advance(float dt)
        {
            if (!m_playing || dt < 0f) return;
            m_time += dt;
            if (m_emitting && !loop && m_time >= m_duration) { m_emitting = false; m_stopTime = m_duration; }
            if (!m_emitting && m_stopTime >= 0f && (m_time >= m_stopTime + m_lifetime || m_clear >= m_stopTime)) { m_playing = false; m_paused = false; m_stopTime = m_clear = -1f; }
        }
        private void OnEnable() { Own(); if (playOnAwake) PlaySelf(); }
        private void OnDisable() { m_playing = m_emitting = m_paused = false; m_stopTime = -1f; }
        private void Update()
        {
            Own();
            if (!m_paused) Advance(Time.deltaTime);
        }
    }
}
