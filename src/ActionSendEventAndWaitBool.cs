/*
 * PlayMaker action that keeps sending an event until a bool variable becomes true, then finishes
 * and sends a finish event. The bool is checked right after the first send, so a receiver that
 * sets it immediately ends the action on entry.
 */
using HutongGames.PlayMaker;

public class ActionSendEventAndWaitBool : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    [RequiredField]
    public FsmBool IsFinished;

    [ActionSection("Send")]
    public FsmEventTarget SendTarget;

    [RequiredField]
    public FsmEvent SendEvent;

    [ActionSection("Finish")]
    public FsmEventTarget FinishTarget;

    public FsmEvent FinishEvent;

    public override void Reset()
    {
        SendTarget = new FsmEventTarget
        {
            target = FsmEventTarget.EventTarget.GameObject
        };
    }

    public override void OnEnter()
    {
        // The bool is cleared before the first send so a true value left over from an earlier run
        // cannot end the action at once.
        IsFinished.Value = false;
        Fsm.Event(SendTarget, SendEvent);

        if (IsFinished.Value)
        {
            Finish();

            Fsm.Event(FinishTarget, FinishEvent);
        }
    }

    public override void OnUpdate()
    {
        if (IsFinished.Value)
        {
            Finish();
            Fsm.Event(FinishTarget, FinishEvent);
            return;
        }
        Fsm.Event(SendTarget, SendEvent);
    }
}
