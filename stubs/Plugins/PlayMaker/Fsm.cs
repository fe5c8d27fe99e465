// Stand-in for the PlayMaker plug-in: the FSM runtime (Fsm, FsmState, FsmStateAction).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base of every action: PlayMaker calls OnEnter when its state is entered, OnUpdate and
    /// OnLateUpdate each frame until Finish(), OnExit when the state is left.</summary>
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }
        public FsmState State { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Finished { get; set; }
        public string LastWarning { get; private set; }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
        public virtual string ErrorCheck() => null;

        public void Finish() { Finished = true; }
        // PlayMaker writes these to its own action log, not the console.
        public void LogWarning(string text) { LastWarning = text; }

        internal FsmStateAction CloneAction() => (FsmStateAction)MemberwiseClone();
    }

    public class FsmState
    {
        public readonly string Name;
        public readonly Fsm Fsm;
        public readonly List<FsmStateAction> Actions = new List<FsmStateAction>();
        /// <summary>Event name to target state name.</summary>
        public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
        public bool Active { get; internal set; }
        internal bool finishedSent;
        public FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }
        public bool Finished => Actions.TrueForAll(a => a.Finished);
    }

    /// <summary>
    /// One state machine. An event first follows the active state's transition, else a global one;
    /// then the handlers given for that event run. Events raised while the FSM is busy are queued.
    /// When every action of the active state has finished, the state sends "FINISHED".
    /// A ScriptableObject only so that Instantiate (which copies serialized fields) hands a cloned
    /// PlayMakerFSM the same graph reference, which the clone then copies for itself (CopyFor).
    /// </summary>
    public class Fsm : ScriptableObject
    {
        public const string FinishedEvent = "FINISHED";
        readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        readonly List<FsmState> order = new List<FsmState>();
        readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
        readonly Dictionary<string, List<Action>> handlers = new Dictionary<string, List<Action>>();
        readonly Queue<KeyValuePair<string, FsmState>> queue = new Queue<KeyValuePair<string, FsmState>>();
        bool busy;

        public Fsm(MonoBehaviour owner) { Owner = owner; }
        public MonoBehaviour Owner { get; private set; }
        public GameObject GameObject => Owner != null ? Owner.gameObject : null;
        public string Name = "FSM";
        public string StartState;
        public FsmVariables Variables { get; private set; } = new FsmVariables();
        public FsmState ActiveState { get; private set; }
        public bool Started { get; private set; }
        public string LastEvent { get; private set; }

        // ---- builder API ----
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState s = GetState(name);
            foreach (var a in actions)
            {
                if (a == null) continue;
                a.Fsm = this; a.State = s; s.Actions.Add(a);
            }
            return s;
        }

        /// <summary>fromState null = a global transition (taken from any state).</summary>
        public void AddTransition(string fromState, string eventName, string toState)
        {
            GetState(toState);
            if (fromState == null) globalTransitions[eventName] = toState;
            else GetState(fromState).Transitions[eventName] = toState;
        }

        public void OnEvent(string eventName, Action handler)
        {
            if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<Action>();
            list.Add(handler);
        }

        // ---- what actions and the game call ----
        /// <summary>The state of that name; an unknown name gets a new empty (inactive) state.</summary>
        public FsmState GetState(string name)
        {
            if (name == null) return null;
            if (!states.TryGetValue(name, out var s)) { states[name] = s = new FsmState(this, name); order.Add(s); }
            return s;
        }

        public FsmInt GetFsmInt(string name) => Variables.GetFsmInt(name);
        public FsmBool GetFsmBool(string name) => Variables.GetFsmBool(name);
        public FsmString GetFsmString(string name) => Variables.GetFsmString(name);
        public FsmVector3 GetFsmVector3(string name) => Variables.GetFsmVector3(name);

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        public void Event(FsmEvent fsmEvent) { if (fsmEvent != null) Event(fsmEvent.Name); }

        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName)) return;
            queue.Enqueue(new KeyValuePair<string, FsmState>(eventName, null));
            if (!busy) Drain();
        }

        /// <summary>Enters the start state (StartState, else the first state added) once.</summary>
        public void Start() { Guarded(EnsureStarted); }

        /// <summary>Leaves the active state (OnExit) and forgets it; the next Start/Update/event starts over.</summary>
        public void Stop()
        {
            Guarded(() => { Exit(); Started = false; queue.Clear(); });
        }

        public void Update()
        {
            Guarded(() =>
            {
                EnsureStarted();
                FsmState s = ActiveState;
                if (s == null) return;
                foreach (var a in s.Actions.ToArray())
                    if (a.Enabled && !a.Finished) a.OnUpdate();
                CheckFinished(s);
            });
        }

        public void LateUpdate()
        {
            Guarded(() =>
            {
                FsmState s = ActiveState;
                if (s == null) return;
                foreach (var a in s.Actions.ToArray())
                    if (a.Enabled && !a.Finished) a.OnLateUpdate();
                CheckFinished(s);
            });
        }

        void EnsureStarted()
        {
            if (Started) return;
            Started = true;
            FsmState first = StartState != null ? GetState(StartState) : (order.Count > 0 ? order[0] : null);
            if (first != null) Enter(first);
        }

        void Guarded(Action body)
        {
            bool was = busy;
            busy = true;
            try { body(); } finally { busy = was; }
            if (!was) Drain();
        }

        void Drain()
        {
            busy = true;
            try
            {
                int guard = 0;
                while (queue.Count > 0 && guard++ < 1000)
                {
                    var e = queue.Dequeue();
                    // a state's FINISHED counts only while that state is still the active one
                    if (e.Value == null || e.Value == ActiveState) Process(e.Key);
                }
                queue.Clear();
            }
            finally { busy = false; }
        }

        void Process(string eventName)
        {
            EnsureStarted();
            LastEvent = eventName;
            string to = null;
            if (ActiveState == null || !ActiveState.Transitions.TryGetValue(eventName, out to))
                globalTransitions.TryGetValue(eventName, out to);
            if (to != null)
            {
                Exit();
                Enter(GetState(to));
            }
            if (handlers.TryGetValue(eventName, out var list))
                foreach (var h in list.ToArray()) h();
        }

        void Enter(FsmState s)
        {
            ActiveState = s;
            s.Active = true;
            s.finishedSent = false;
            foreach (var a in s.Actions) a.Finished = !a.Enabled;
            foreach (var a in s.Actions.ToArray())
                if (a.Enabled) a.OnEnter();
            CheckFinished(s);
        }

        void Exit()
        {
            FsmState s = ActiveState;
            if (s == null) return;
            foreach (var a in s.Actions.ToArray())
                if (a.Enabled) a.OnExit();
            s.Active = false;
            ActiveState = null;
        }

        void CheckFinished(FsmState s)
        {
            if (ActiveState != s || s.finishedSent || !s.Finished) return;
            s.finishedSent = true;
            queue.Enqueue(new KeyValuePair<string, FsmState>(FinishedEvent, s));
        }

        /// <summary>A copy of this FSM for a cloned owner: same graph, fresh variables and actions,
        /// with action fields that pointed at this FSM's variables pointed at the copy's.</summary>
        public Fsm CopyFor(MonoBehaviour owner)
        {
            var c = new Fsm(owner) { Name = Name, StartState = StartState };
            var map = new Dictionary<NamedVariable, NamedVariable>();
            foreach (var v in Variables.All)
            {
                var nv = (NamedVariable)Activator.CreateInstance(v.GetType());
                nv.Name = v.Name; nv.RawValue = v.RawValue;
                c.Variables.Put(nv); map[v] = nv;
            }
            foreach (var s in order)
            {
                var cs = c.GetState(s.Name);
                foreach (var t in s.Transitions) cs.Transitions[t.Key] = t.Value;
                foreach (var a in s.Actions)
                {
                    var ca = a.CloneAction();
                    for (Type t = ca.GetType(); t != null && t != typeof(FsmStateAction); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.GetValue(ca) is NamedVariable nv && map.TryGetValue(nv, out var repl)) f.SetValue(ca, repl);
                    ca.Fsm = c; ca.State = cs; cs.Actions.Add(ca);
                }
            }
            foreach (var g in globalTransitions) c.globalTransitions[g.Key] = g.Value;
            foreach (var h in handlers) c.handlers[h.Key] = new List<Action>(h.Value);
            return c;
        }
    }
}
