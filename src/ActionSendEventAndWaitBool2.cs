/*
 * Same send-until-true loop, but the bool is looked up by name in an FSM on a chosen GameObject
 * and can be read inverted. An empty name ends the wait right after the first send.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class ActionSendEventAndWaitBool2 : FsmStateAction
{
    [ActionSection("Send")]
    public FsmEventTarget SendTarget;

    [RequiredField]
    public FsmEvent SendEvent;

    [ActionSection("Finish")]
    
    public FsmOwnerDefault FsmObject;

    [UIHint(UIHint.FsmName)] public FsmString FsmName;

    [UIHint(UIHint.FsmBool)]
    public FsmString VariableName;

    public bool Invert;
    public FsmEventTarget FinishTarget;
    public FsmEvent FinishEvent;

    private FsmBool _finishVariable;

    public override void Reset()
    {
        SendTarget = new FsmEventTarget
        {
            target = FsmEventTarget.EventTarget.GameObject
        };
        FsmObject = new FsmOwnerDefault();
    }

    public override void OnEnter()
    {
        // The FSM and variable are looked up again on every enter, so changes to the name fields
        // take effect the next time the state runs.
        InitFinishVariable();
        SetFinishVariable(false);
        
        Fsm.Event(SendTarget, SendEvent);

        if (GetFinishVariable())
        {
            Finish();

            Fsm.Event(FinishTarget, FinishEvent);
        }
    }

    public override void OnUpdate()
    {
        if (GetFinishVariable())
        {
            Finish();
            Fsm.Event(FinishTarget, FinishEvent);
            return;
        }
        Fsm.Event(SendTarget, SendEvent);
    }

    private void InitFinishVariable()
    {
        PlayMakerFSM fsm = ActionHelpers.GetGameObjectFsm(Fsm.GetOwnerDefaultTarget(FsmObject), FsmName.Value);
        // An empty name leaves the field null, and GetFinishVariable then reports finished, so the
        // action ends after the single send in OnEnter.
        _finishVariable = string.IsNullOrEmpty(VariableName.Value) ? null : fsm.FsmVariables.GetFsmBool(VariableName.Value);
    }

    private void SetFinishVariable(bool value)
    {
        if (_finishVariable == null) return;
        // With Invert set, "not finished" is stored as true. For example, SetFinishVariable(false)
        // writes true, and GetFinishVariable reads that back as false.
        _finishVariable.Value = Invert ? !value : value;
    }

    private bool GetFinishVariable()
    {
        if (_finishVariable == null) return true;
        return Invert ? !_finishVariable.Value : _finishVariable.Value;
    }
}
