// Stand-in for the Unity engine (headless): coroutines, yield instructions, AsyncOperation, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal HeadlessLoop.WaitKind m_kind;
        internal object m_wait;
        internal double m_until;
        internal int m_yieldFrame, m_yieldFixed;
        internal bool m_done;
        internal Coroutine() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        public bool isDone => m_done;
        public float progress => m_done ? 1f : m_progress;
        /// <summary>
        /// allowSceneActivation is only stored here; in Unity, setting it false holds a scene load
        /// at progress 0.9 with isDone false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Finish has run is never called in this stub, whereas Unity calls a
        /// handler at once when it is added to an operation that has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { m_done = true; m_progress = 1f; try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); } }
    }

    public static partial class HeadlessLoop
    {
        public enum WaitKind { Frame, Seconds, EndOfFrame, Fixed, Async, Co }
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static int s_fixedCount;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.m_go.activeInHierarchy || owner.m_destroyed)
            { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
            var co = new Coroutine { m_owner = owner, m_root = routine };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_coroutines) if (ReferenceEquals(co.m_owner, owner) && !co.m_done && which(co)) co.m_done = true;
        }
        static void Advance(Coroutine co)
        {
            while (co.m_stack.Count > 0 && !co.m_done)
            {
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                co.m_wait = y; co.m_yieldFrame = s_frame; co.m_yieldFixed = s_fixedCount;
                switch (y)
                {
                    case WaitForSeconds w: co.m_kind = WaitKind.Seconds; co.m_until = s_time + w.m_Seconds; break;
                    case WaitForEndOfFrame _: co.m_kind = WaitKind.EndOfFrame; break;
                    case WaitForFixedUpdate _: co.m_kind = WaitKind.Fixed; break;
                    case AsyncOperation _: co.m_kind = WaitKind.Async; break;
                    case Coroutine _: co.m_kind = WaitKind.Co; break;
                    default: co.m_kind = WaitKind.Frame; break;
                }
                return;
            }
            co.m_done = true;
        }
        static bool Ready(Coroutine co, WaitKind phase)
        {
            switch (co.m_kind)
            {
                case WaitKind.EndOfFrame: return phase == WaitKind.EndOfFrame;
                case WaitKind.Fixed: return phase == WaitKind.Fixed && s_fixedCount > co.m_yieldFixed;
                case WaitKind.Seconds: return phase == WaitKind.Frame && s_frame > co.m_yieldFrame && s_time + 1e-5 >= co.m_until;
                case WaitKind.Async: return phase == WaitKind.Frame && ((AsyncOperation)co.m_wait).isDone;
                case WaitKind.Co: return phase == WaitKind.Frame && ((Coroutine)co.m_wait).m_done;
                default: return phase == WaitKind.Frame && s_frame > co.m_yieldFrame;
            }
        }
        internal static void ResumeCoroutines(WaitKind phase)
        {
            if (phase == WaitKind.Fixed) s_fixedCount++;
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed || !co.m_owner.m_go.activeInHierarchy) { co.m_done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Invoke ----
        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; public bool cancelled; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (Methods(mb.GetType(), method).Length == 0) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            if (rate == 0f) { Debug.LogError("InvokeRepeating: repeat rate must be greater than 0"); rate = -1f; }
            s_invokes.Add(new InvokeEntry { owner = mb, method = method, due = s_time + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(Component mb, string method)
        {
            foreach (var e in s_invokes) if (ReferenceEquals(e.owner, mb) && (method == null || e.method == method)) e.cancelled = true;
            s_invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (var e in s_invokes) if (!e.cancelled && ReferenceEquals(e.owner, mb) && (method == null || e.method == method)) return true;
            return false;
        }
        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (s_time + 1e-5 < e.due) continue;
                if (e.rate > 0) e.due += e.rate; else e.cancelled = true;
                Call(e.owner, Method0(e.owner.GetType(), e.method) ?? FindMsg(e.owner.GetType(), e.method, null));
            }
            s_invokes.RemoveAll(e => e.cancelled);
        }
    }
}
