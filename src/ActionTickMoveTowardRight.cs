/*
 * Each update, moves the owner's velocity toward its movement Right direction scaled by
 * TargetSpeed, by no more than Acc times local delta time. For example, Acc 20 at 0.05 s changes
 * it by up to 1 per frame. It never calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionTickMoveTowardRight : FsmStateAction
{
    public FsmFloat TargetSpeed;
    public FsmFloat Acc;
    
    private ActorComponentMovement _acMovement;
    private ActorComponentBase _acBase;
    
    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Owner.GetComponent<ActorComponentBrain>();
            _acMovement = acBrain.AcMovement;
            _acBase = acBrain.AcBase;
        }
    }

    public override void OnUpdate()
    {
        Vector2 velocity = _acMovement.Velocity;
        velocity = Vector2.MoveTowards(velocity, _acMovement.Right * TargetSpeed.Value, Acc.Value * _acBase.LocalDeltaTime);
        _acMovement.SetVelocity(velocity);
    }
}
