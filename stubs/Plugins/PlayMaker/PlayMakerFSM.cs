// Stand-in for the PlayMaker plug-in: the PlayMakerFSM component, with a builder API for scene builders.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Runs one Fsm: it enters the start state on Start (or on the first event), ticks the active
/// state's actions in Update/LateUpdate, and SendEvent(name) follows that event's transition and
/// runs its handlers. Scene builders describe the graph with AddState/AddTransition/OnEvent.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField] Fsm fsm;
    /// <summary>As PlayMaker's "Reset On Disable": disabling leaves the active state, re-enabling starts over.</summary>
    public bool resetOnDisable = true;

    public Fsm Fsm
    {
        get
        {
            if (fsm == null) fsm = new Fsm(this);
            else if (!ReferenceEquals(fsm.Owner, this)) fsm = fsm.CopyFor(this); // this component is a clone
            return fsm;
        }
    }

    public FsmVariables FsmVariables => Fsm.Variables;

    public void SendEvent(string eventName) => Fsm.Event(eventName);

    public FsmState AddState(string name, params FsmStateAction[] actions) => Fsm.AddState(name, actions);
    public void AddTransition(string fromState, string eventName, string toState) => Fsm.AddTransition(fromState, eventName, toState);
    public void OnEvent(string eventName, Action handler) => Fsm.OnEvent(eventName, handler);

    void Start() { Fsm.Start(); }
    void Update() { Fsm.Update(); }
    void LateUpdate() { Fsm.LateUpdate(); }
    void OnDisable() { if (resetOnDisable && fsm != null && fsm.Started) Fsm.Stop(); }
}
