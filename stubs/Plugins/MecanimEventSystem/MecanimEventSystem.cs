// Stand-in for the Mecanim Event System plug-in: MecanimEvent, MecanimEventData, MecanimEventManager, MecanimEventEmitter.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MecanimEventParamTypes { None, Int32, Float, String, Boolean }

/// <summary>One event: when its state's normalized time reaches normalizedTime, functionName is sent
/// to the emitter's GameObject with the parameter.</summary>
[Serializable]
public class MecanimEvent
{
	public string functionName;
	public float normalizedTime;
	public MecanimEventParamTypes paramType;
	public int intParam;
	public float floatParam;
	public string stringParam;
	public bool boolParam;
	public bool isEnable = true;

	public MecanimEvent() { }

	public MecanimEvent(string functionName, float normalizedTime, object parameter = null)
	{
		this.functionName = functionName;
		this.normalizedTime = normalizedTime;
		SetParameter(parameter);
	}

	public object GetParameter()
	{
		switch (paramType)
		{
			case MecanimEventParamTypes.Int32: return intParam;
			case MecanimEventParamTypes.Float: return floatParam;
			case MecanimEventParamTypes.String: return stringParam;
			case MecanimEventParamTypes.Boolean: return boolParam;
			default: return null;
		}
	}

	public void SetParameter(object value)
	{
		if (value is int) { paramType = MecanimEventParamTypes.Int32; intParam = (int)value; }
		else if (value is float || value is double) { paramType = MecanimEventParamTypes.Float; floatParam = Convert.ToSingle(value); }
		else if (value is bool) { paramType = MecanimEventParamTypes.Boolean; boolParam = (bool)value; }
		else if (value != null) { paramType = MecanimEventParamTypes.String; stringParam = value.ToString(); }
		else paramType = MecanimEventParamTypes.None;
	}
}

/// <summary>Event data: for an animator controller, a layer and a state, the events of that state.</summary>
public class MecanimEventData : MonoBehaviour
{
	[Serializable]
	public class StateEvents
	{
		public UnityEngine.Object animatorController;
		public int layer;
		public string stateName;
		public int stateNameHash;
		public List<MecanimEvent> events = new List<MecanimEvent>();
	}

	public List<StateEvents> data = new List<StateEvents>();

	/// <summary>Adds an event to a state, named by its full path ("Base Layer.Attack") or short name.</summary>
	public MecanimEvent AddEvent(UnityEngine.Object animatorController, int layer, string stateName, MecanimEvent ev)
	{
		int hash = Animator.StringToHash(stateName);
		StateEvents entry = data.Find(e => e.animatorController == animatorController && e.layer == layer && e.stateNameHash == hash);
		if (entry == null)
		{
			entry = new StateEvents { animatorController = animatorController, layer = layer, stateName = stateName, stateNameHash = hash };
			data.Add(entry);
		}
		entry.events.Add(ev);
		return ev;
	}
}

/// <summary>Holds the event data of the level; emitters read their events from it.</summary>
public static class MecanimEventManager
{
	private static MecanimEventData[] sources = new MecanimEventData[0];

	public static void SetEventDataSource(MecanimEventData dataSource)
	{
		sources = dataSource != null ? new[] { dataSource } : new MecanimEventData[0];
	}

	public static void SetEventDataSource(MecanimEventData[] dataSources)
	{
		sources = dataSources != null ? (MecanimEventData[])dataSources.Clone() : new MecanimEventData[0];
	}

	/// <summary>Forgets the data sources destroyed with the old level.</summary>
	public static void OnLevelLoaded()
	{
		sources = Array.FindAll(sources, s => s != null);
	}

	/// <summary>The hashes of the states that have events, for a controller (by instance id) and layer.</summary>
	public static List<int> GetStates(int animatorControllerInstanceId, int layer)
	{
		List<int> states = new List<int>();
		foreach (MecanimEventData.StateEvents e in Entries(animatorControllerInstanceId, layer))
			if (!states.Contains(e.stateNameHash)) states.Add(e.stateNameHash);
		return states;
	}

	public static List<MecanimEvent> GetEvents(int animatorControllerInstanceId, int layer, int stateHash)
	{
		List<MecanimEvent> events = new List<MecanimEvent>();
		foreach (MecanimEventData.StateEvents e in Entries(animatorControllerInstanceId, layer))
			if (e.stateNameHash == stateHash) events.AddRange(e.events);
		return events;
	}

	private static IEnumerable<MecanimEventData.StateEvents> Entries(int controllerId, int layer)
	{
		foreach (MecanimEventData source in sources)
		{
			if (source == null) continue;
			foreach (MecanimEventData.StateEvents e in source.data)
				if (e.layer == layer && e.animatorController != null && e.animatorController.GetInstanceID() == controllerId) yield return e;
		}
	}
}

/// <summary>
/// Each frame (after the Animator has advanced) checks every layer's current state and sends the
/// events whose time the state has just passed: once per entry, or once per cycle in a looping state.
/// </summary>
public class MecanimEventEmitter : MonoBehaviour
{
	public UnityEngine.Object animatorController;
	public Animator animator;

	private readonly Dictionary<int, int> lastState = new Dictionary<int, int>();
	private readonly Dictionary<int, float> lastTime = new Dictionary<int, float>();

	private void LateUpdate()
	{
		if (animator == null) animator = GetComponent<Animator>() ?? GetComponentInChildren<Animator>();
		if (animator == null) return;
		if (animatorController == null) animatorController = animator.runtimeAnimatorController;
		if (animatorController == null) return;
		int id = animatorController.GetInstanceID();
		for (int layer = 0; layer < animator.layerCount; layer++)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
			float t = info.normalizedTime, prev;
			int state;
			if (!lastState.TryGetValue(layer, out state) || state != info.fullPathHash || !lastTime.TryGetValue(layer, out prev) || t < prev)
				prev = float.NegativeInfinity;
			lastState[layer] = info.fullPathHash;
			lastTime[layer] = t;
			List<MecanimEvent> events = MecanimEventManager.GetEvents(id, layer, info.fullPathHash);
			if (events.Count == 0) events = MecanimEventManager.GetEvents(id, layer, info.shortNameHash);
			foreach (MecanimEvent ev in events)
			{
				if (!ev.isEnable || string.IsNullOrEmpty(ev.functionName) || !Passed(prev, t, ev.normalizedTime, info.loop)) continue;
				object param = ev.GetParameter();
				if (param == null) gameObject.SendMessage(ev.functionName, SendMessageOptions.DontRequireReceiver);
				else gameObject.SendMessage(ev.functionName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private static bool Passed(float prev, float now, float at, bool loop)
	{
		if (float.IsNegativeInfinity(prev)) return at <= now;
		if (!loop) return prev < at && at <= now;
		return Math.Floor(now - at) > Math.Floor(prev - at);
	}
}
