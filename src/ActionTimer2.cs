/*
 * Counts time using the actor's local delta time. Once the count reaches FinishTime, it finishes,
 * sends FinishEvent and resets the count to zero. When ElapsedTime is bound to a variable, the
 * count lives there and carries over between visits; otherwise a private field holds it and is
 * reset on each enter. With FinishTime left as None, it keeps counting and never finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActionTimer2 : FsmStateAction
{
    [CheckForComponent(typeof(ActorComponentBrain))]
    public FsmOwnerDefault BrainObject;
    
    [UIHint(UIHint.Variable)]
    public FsmFloat ElapsedTime;

    public FsmFloat FinishTime;
    
    [HideIf("FinishTimeIsNone")] 
    public FsmEvent FinishEvent;

    private ActorComponentBase _actor;

    private float _elapsedTime;

    private float ElapsedTimeValue
    {
        get
        {
            return ElapsedTime.IsNone ? _elapsedTime : ElapsedTime.Value;
        }
        set
        {
            if (ElapsedTime.IsNone)
            {
                _elapsedTime = value;
            }
            else
            {
                ElapsedTime.Value = value;
            }
        }
    }

    public override void Reset()
    {
        FinishTime = new FsmFloat() { UseVariable = true };
    }
    
    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Fsm.GetOwnerDefaultTarget(BrainObject).GetComponent<ActorComponentBrain>();
            _actor = acBrain.AcBase;
        }
    }

    public override void OnEnter()
    {
        if (ElapsedTime.IsNone)
        {
            _elapsedTime = 0;
        }
        
        // A bound count already at or past FinishTime on entry ends the action at once, before any
        // time is added.
        if (!FinishTime.IsNone && ElapsedTimeValue >= FinishTime.Value)
        {
            Finish();
            Fsm.Event(FinishEvent);
            ElapsedTimeValue = 0;
        }
    }

    public override void OnUpdate()
    {
        if (!FinishTime.IsNone && ElapsedTimeValue >= FinishTime.Value)
        {
            Finish();
            Fsm.Event(FinishEvent);
            ElapsedTimeValue = 0;
            return;
        }
        
        ElapsedTimeValue += _actor.LocalDeltaTime;
    }

    public bool FinishTimeIsNone()
    {
        return FinishTime.IsNone;
    }
}
