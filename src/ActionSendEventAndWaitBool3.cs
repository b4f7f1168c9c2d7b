/*
 * Send-until-true loop where the send event is given as a string name and the bool variable name
 * is required, so it is resolved with no null fallback. The bool is written and read with optional
 * inversion.
 */
using HutongGames.PlayMaker;

public class ActionSendEventAndWaitBool3 : FsmStateAction
{
    [ActionSection("Send")]
    public FsmEventTarget SendTarget;

    [RequiredField]
    [UIHint(UIHint.FsmEvent)]
    public FsmString SendEvent;

    [ActionSection("Finish")]
    
    public FsmOwnerDefault FsmObject;

    [UIHint(UIHint.FsmName)] public FsmString FsmName;

    [RequiredField]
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
        // Fsm is set only once the action belongs to a state machine. FsmName then defaults to
        // that machine's own name, so the lookup searches the owner GameObject for an FSM with
        // this name.
        if (Fsm != null)
            FsmName = new FsmString { Value = Fsm.Name };
        FsmObject = new FsmOwnerDefault();
    }

    public override void OnEnter()
    {
        InitFinishVariable();
        // Writing "not finished" before the send keeps a stale value from an earlier visit from
        // ending the action immediately.
        SetFinishVariable(false);
        
        Fsm.Event(SendTarget, SendEvent.Value);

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
        Fsm.Event(SendTarget, SendEvent.Value);
    }

    private void InitFinishVariable()
    {
        PlayMakerFSM fsm = ActionHelpers.GetGameObjectFsm(Fsm.GetOwnerDefaultTarget(FsmObject), FsmName.Value);
        _finishVariable = fsm.FsmVariables.GetFsmBool(VariableName.Value);
    }

    private void SetFinishVariable(bool value)
    {
        // Invert flips both the write and the read. With Invert on, false is stored as true and
        // true reads back as false.
        _finishVariable.Value = Invert ? !value : value;
    }

    private bool GetFinishVariable()
    {
        return Invert ? !_finishVariable.Value : _finishVariable.Value;
    }
}
