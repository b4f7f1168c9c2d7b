/*
 * Sends IsTrue or IsFalse depending on Utility.CheckIsInScreen for the owner's base component with
 * a 0.05 argument, once on entry or every frame when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;
using EvroVel.Tool;

public class ActionIsInScreen : FsmStateAction
{
    public FsmEvent IsTrue;
    public FsmEvent IsFalse;
    public bool EveryFrame;

    private ActorComponentBase _acBase;
    
    public override void Awake()
    {
        if (!Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acBase = brain.AcBase;  
    }

    public override void OnEnter()
    {
        EventLogic();

        // Without EveryFrame the action finishes after the single check.
        if (!EveryFrame)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (EveryFrame)
        {
            EventLogic();
        }
    }

    private void EventLogic()
    {
        Fsm.Event(Utility.CheckIsInScreen(_acBase, 0.05f) ? IsTrue : IsFalse);
    }
}
