/*
 * Each update, steers the owner's velocity toward Dir times TargetSpeed, changing it by at most
 * Acc times the actor's local delta time. The action never finishes on its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionTickMoveTowardDir : FsmStateAction
{
    public FsmVector2 Dir;
    public FsmFloat TargetSpeed;
    public FsmFloat Acc;
    
    private ActorComponentMovement _acMovement;
    private ActorComponentBase _acBase;

    public override void Reset()
    {
        Dir = new FsmVector2 { UseVariable = true };
    }
    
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
        // Normalizing writes back into Dir, so a shared variable becomes a unit vector. A zero Dir
        // stays zero, which makes the target a stop.
        Dir.Value = Dir.Value.normalized;
        Vector2 velocity = _acMovement.Velocity;
        velocity = Vector2.MoveTowards(velocity, Dir.Value * TargetSpeed.Value, Acc.Value * _acBase.LocalDeltaTime);
        _acMovement.SetVelocity(velocity);
    }
}
