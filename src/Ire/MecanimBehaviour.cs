using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Base of the character animation components: a small state-machine layer over the Animator.
	/// states["Base Layer.Idle", ...] gives a handle whose callbacks fire as layer 0 changes:
	/// TransitionIn when the state is entered (as the target of a cross-fade, or on becoming current),
	/// Start once it plays on its own (not in a transition), Update every frame while it is current,
	/// At(t) once when its normalized time passes t, After(t) every frame from t on, TransitionOut
	/// when leaving begins and Finally once it is left. Replaying the current state from an earlier
	/// time counts as leaving and entering it again.
	/// states[() => value] = "Param" sets that Animator parameter from the function every frame.
	/// The check runs in LateUpdate, after the Animator has advanced.
	/// </summary>
	public abstract class MecanimBehaviour : MonoBehaviour
	{
		public Animator animator;
		protected MecanimStateSet states;
		protected MecanimMachine machine;

		protected virtual void Awake()
		{
			if (animator == null) animator = GetComponent<Animator>();
			if (animator == null) animator = GetComponentInChildren<Animator>();
			states = new MecanimStateSet();
			machine = new MecanimMachine(this);
		}

		protected virtual void LateUpdate()
		{
			if (machine != null) machine.Step(animator, states);
		}
	}

	/// <summary>The callbacks of one Animator state, or of a group of states registered together.</summary>
	public class MecanimState
	{
		public readonly string name;
		internal readonly List<Action> transitionIn = new List<Action>(), transitionOut = new List<Action>();
		internal readonly List<Action> start = new List<Action>(), update = new List<Action>(), final = new List<Action>();
		internal readonly List<KeyValuePair<float, Action>> at = new List<KeyValuePair<float, Action>>();
		internal readonly List<KeyValuePair<float, Action>> after = new List<KeyValuePair<float, Action>>();
		private readonly MecanimState[] group;

		internal MecanimState(string name) { this.name = name; }
		internal MecanimState(MecanimState[] group) { this.group = group; name = string.Empty; }

		private MecanimState Each(Action<MecanimState> add)
		{
			if (group == null) add(this);
			else foreach (MecanimState s in group) add(s);
			return this;
		}

		public MecanimState TransitionIn(Action a) { return Each(s => s.transitionIn.Add(a)); }
		public MecanimState TransitionOut(Action a) { return Each(s => s.transitionOut.Add(a)); }
		public MecanimState Start(Action a) { return Each(s => s.start.Add(a)); }
		public MecanimState Update(Action a) { return Each(s => s.update.Add(a)); }
		public MecanimState Finally(Action a) { return Each(s => s.final.Add(a)); }
		public MecanimState At(float normalizedTime, Action a) { return Each(s => s.at.Add(new KeyValuePair<float, Action>(normalizedTime, a))); }
		public MecanimState After(float normalizedTime, Action a) { return Each(s => s.after.Add(new KeyValuePair<float, Action>(normalizedTime, a))); }

		internal static void Fire(List<Action> list)
		{
			for (int i = 0, n = list.Count; i < n; ++i) list[i]();
		}
	}

	/// <summary>The states registered by name (full path "Layer.State" or short name) and the parameter bindings.</summary>
	public class MecanimStateSet
	{
		private readonly Dictionary<int, MecanimState> byHash = new Dictionary<int, MecanimState>();
		internal readonly Dictionary<string, Action<Animator>> bindings = new Dictionary<string, Action<Animator>>();

		public MecanimState this[params string[] stateNames]
		{
			get
			{
				if (stateNames.Length == 1) return Get(stateNames[0]);
				return new MecanimState(Array.ConvertAll(stateNames, Get));
			}
		}

		/// <summary>Binds an int parameter: states[() => n] = "Param". A later binding of the same name replaces it.</summary>
		public string this[Func<int> get] { set { string p = value; bindings[p] = a => a.SetInteger(p, get()); } }
		public string this[Func<bool> get] { set { string p = value; bindings[p] = a => a.SetBool(p, get()); } }
		public string this[Func<float> get] { set { string p = value; bindings[p] = a => a.SetFloat(p, get()); } }

		private MecanimState Get(string stateName)
		{
			int hash = MecanimStates.Register(stateName);
			MecanimState s;
			if (!byHash.TryGetValue(hash, out s)) byHash[hash] = s = new MecanimState(stateName);
			return s;
		}

		internal MecanimState Find(AnimatorStateInfo info)
		{
			MecanimState s;
			if (byHash.TryGetValue(info.fullPathHash, out s)) return s;
			return byHash.TryGetValue(info.shortNameHash, out s) ? s : null;
		}
	}

	/// <summary>What layer 0 of the Animator is doing, as the state callbacks see it.</summary>
	public class MecanimMachine
	{
		public class StateInfo
		{
			public string stateName;
			public int fullPathHash;
			public float normalizedTime;
			public bool inTransition;
		}

		private readonly MecanimBehaviour owner;
		private MecanimState cur, entering;
		private int curHash, enteringHash;
		private bool started, leaving, known;
		private float lastTime;

		public MecanimMachine(MecanimBehaviour owner)
		{
			this.owner = owner;
		}

		/// <summary>The current state of layer 0: its name (MecanimStates), hash and normalized time.</summary>
		public StateInfo state
		{
			get
			{
				StateInfo s = new StateInfo { stateName = string.Empty };
				Animator a = owner.animator;
				if (a == null) return s;
				AnimatorStateInfo info = a.GetCurrentAnimatorStateInfo(0);
				s.fullPathHash = info.fullPathHash;
				s.normalizedTime = info.normalizedTime;
				s.inTransition = a.IsInTransition(0);
				s.stateName = MecanimStates.GetStateName(info.fullPathHash);
				if (s.stateName.Length == 0) s.stateName = MecanimStates.GetStateName(info.shortNameHash);
				return s;
			}
		}

		/// <summary>One frame: fires the callbacks for what changed since the last frame, then sets the bound parameters.</summary>
		public void Step(Animator animator, MecanimStateSet states)
		{
			if (animator == null || states == null) return;
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			bool inTransition = animator.IsInTransition(0);
			float t = info.normalizedTime;

			if (!known || info.fullPathHash != curHash || t < lastTime)
			{
				if (cur != null)
				{
					if (!leaving) MecanimState.Fire(cur.transitionOut);
					MecanimState.Fire(cur.final);
				}
				MecanimState next = states.Find(info);
				bool alreadyIn = entering != null && enteringHash == info.fullPathHash;
				if (entering != null && !alreadyIn)
				{
					MecanimState.Fire(entering.transitionOut);
					MecanimState.Fire(entering.final);
				}
				entering = null;
				known = true;
				curHash = info.fullPathHash;
				cur = next;
				started = leaving = false;
				lastTime = float.NegativeInfinity;
				if (cur != null && !alreadyIn) MecanimState.Fire(cur.transitionIn);
			}

			int target = inTransition ? animator.GetNextAnimatorStateInfo(0).fullPathHash : 0;
			if (entering != null && target != enteringHash)
			{
				MecanimState.Fire(entering.transitionOut);
				MecanimState.Fire(entering.final);
				entering = null;
			}
			if (inTransition && target != curHash && (entering == null || target != enteringHash))
			{
				if (cur != null && !leaving)
				{
					leaving = true;
					MecanimState.Fire(cur.transitionOut);
				}
				entering = states.Find(animator.GetNextAnimatorStateInfo(0));
				enteringHash = target;
				if (entering != null) MecanimState.Fire(entering.transitionIn);
			}

			if (cur != null)
			{
				if (!started && !inTransition)
				{
					started = true;
					MecanimState.Fire(cur.start);
				}
				for (int i = 0, n = cur.at.Count; i < n; ++i)
					if (lastTime < cur.at[i].Key && cur.at[i].Key <= t) cur.at[i].Value();
				for (int i = 0, n = cur.after.Count; i < n; ++i)
					if (t >= cur.after[i].Key) cur.after[i].Value();
				MecanimState.Fire(cur.update);
			}
			lastTime = t;

			foreach (Action<Animator> bind in states.bindings.Values) bind(animator);
		}
	}
}
