/*
 * Waits a duration drawn on each enter between MinTime and MaxTime, counted in the actor's local
 * delta time, then finishes and sends FinishEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionWaitRandom : FsmStateAction
{
    [RequiredField]
    public FsmFloat MinTime;

    [RequiredField]
    public FsmFloat MaxTime;
    
    public FsmEvent FinishEvent;
    
    private FsmFloat _time =  new FsmFloat();
    private float _timer;
    
    private ActorComponentBase _acBase;
    
    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Owner.GetComponent<ActorComponentBrain>();
            _acBase = acBrain.AcBase;
        }
    }

    public override void Reset()
    {
        // Assigning a float creates a new FsmFloat; OnEnter overwrites its value before it is
        // read.
        _time = 1.0f;
        FinishEvent = null;
    }
    
    public override void OnEnter()
    {
        // The float Random.Range includes both ends. A draw of zero or less sends the event at
        // once, without waiting.
        _time.Value = UnityEngine.Random.Range(MinTime.Value, MaxTime.Value);
        if (_time.Value <= 0)
        {
            Fsm.Event(FinishEvent);
            Finish();
            return;
        }
        _timer = 0;
    }

    public override void OnUpdate()
    {
        _timer += _acBase.LocalDeltaTime;
        if (_timer >= _time.Value)
        {
            Finish();
            if (FinishEvent != null)
            {
                Fsm.Event(FinishEvent);
            }
        }
    }
}
