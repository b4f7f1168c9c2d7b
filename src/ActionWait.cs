/*
 * Waits Time seconds of the brain object's local delta time, then finishes and sends FinishEvent.
 * A Time of zero or less sends the event and finishes right on enter.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActionWait : FsmStateAction
{
    [CheckForComponent(typeof(ActorComponentBrain))]
    public FsmOwnerDefault BrainObject;
    
    [RequiredField]
    public FsmFloat Time;
        
    public FsmEvent FinishEvent;
    
    private float _timer;
    
    private ActorComponentBase _acBase;

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Fsm.GetOwnerDefaultTarget(BrainObject).GetComponent<ActorComponentBrain>();
            _acBase = acBrain.AcBase;
        }
    }

    public override void Reset()
    {
        Time = 1.0f;
        FinishEvent = null;
    }

    public override void OnEnter()
    {
        if (Time.Value <= 0)
        {
            Fsm.Event(FinishEvent);
            Finish();
            return;
        }
        _timer = 0;
    }

    public override void OnUpdate()
    {
        // Time is read on every update, so changing it mid-wait moves the deadline. For example,
        // Time 1 with 0.3 s steps ends on the fourth update, at 1.2.
        _timer += _acBase.LocalDeltaTime;
        if (_timer >= Time.Value)
        {
            Finish();
            Fsm.Event(FinishEvent);
        }
    }
}
