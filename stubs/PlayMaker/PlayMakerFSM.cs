// Stand-in for PlayMaker's PlayMakerFSM component (global namespace): a MonoBehaviour that runs one Fsm built in code.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

// Build it with AddState / AddTransition / AddGlobalTransition (the first state added is the start state).
// In Start the FSM's actions get their Fsm, then Awake, and the start state is entered. Disabling the component
// (or its object) leaves the active state; enabling it again restarts from the start state.
public class PlayMakerFSM : MonoBehaviour
{
    static readonly List<PlayMakerFSM> live = new List<PlayMakerFSM>();

    Fsm fsm;
    [NonSerialized] bool started;

    public static List<PlayMakerFSM> FsmList
    {
        get
        {
            live.RemoveAll(f => f == null);
            return new List<PlayMakerFSM>(live);
        }
    }

    // A clone made by Instantiate starts out sharing its original's Fsm and gets its own copy here.
    public Fsm Fsm
    {
        get
        {
            if (fsm == null)
            {
                fsm = new Fsm(this);
            }
            else if (fsm.Owner != this)
            {
                fsm = fsm.CopyFor(this);
            }
            return fsm;
        }
    }

    public string FsmName
    {
        get => Fsm.Name;
        set => Fsm.Name = value;
    }

    public FsmVariables FsmVariables => Fsm.Variables;
    public string ActiveStateName => Fsm.ActiveStateName;

    public FsmState AddState(string name, params FsmStateAction[] actions) => Fsm.AddState(name, actions);
    public FsmTransition AddTransition(string fromState, string eventName, string toState) => Fsm.AddTransition(fromState, eventName, toState);
    public FsmTransition AddGlobalTransition(string eventName, string toState) => Fsm.AddGlobalTransition(eventName, toState);

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    public static void BroadcastEvent(string eventName)
    {
        foreach (var fsmComponent in FsmList)
        {
            fsmComponent.SendEvent(eventName);
        }
    }

    internal override void OnEngineAttach()
    {
        base.OnEngineAttach();
        _ = Fsm;
    }

    void OnEnable()
    {
        live.Add(this);
        if (started && !Fsm.Started)
        {
            Fsm.Start();
        }
    }

    void Start()
    {
        started = true;
        if (!Fsm.Started)
        {
            Fsm.Start();
        }
    }

    void Update()
    {
        Fsm.Update();
    }

    void FixedUpdate()
    {
        Fsm.FixedUpdate();
    }

    void LateUpdate()
    {
        Fsm.LateUpdate();
    }

    void OnDisable()
    {
        live.Remove(this);
        Fsm.Stop();
    }
}
