/*
 * Each update, brakes the owner toward rest. Linear velocity moves toward zero by at most
 * VelocityAcc times local delta time, and angular velocity by at most AngularVelocityAcc times
 * local delta time; each part can be switched on or off separately. MoveTowards stops exactly at
 * zero, so a speed of 3 with a step of 5 becomes 0 rather than reversing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionTickSlowDown : FsmStateAction
{
    private ActorComponentMovement _acMovement;
    private ActorComponentBase _acBase;

    [ActionSection("线速度")]
    public bool SlowDownVelocity = true;

    public FsmFloat VelocityAcc;

    [ActionSection("角速度")]
    public bool SlowDownAngularVelocity = true;

    public FsmFloat AngularVelocityAcc;

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Owner.GetComponent<ActorComponentBrain>();
            _acBase = acBrain.AcBase;
            _acMovement = acBrain.AcMovement;
        }
    }

    public override void OnUpdate()
    {
        if (SlowDownVelocity)
        {
            Vector2 velocity = _acMovement.Velocity;
            velocity = Vector2.MoveTowards(velocity, Vector2.zero, VelocityAcc.Value * _acBase.LocalDeltaTime);
            _acMovement.SetVelocity(velocity);
        }

        // Angular velocity is a scalar, so Mathf.MoveTowards brings either sign toward zero in the
        // same way.
        if (SlowDownAngularVelocity)
        {
            float angularVelocity = _acMovement.AngularVelocity;
            angularVelocity = Mathf.MoveTowards(angularVelocity, 0, AngularVelocityAcc.Value * _acBase.LocalDeltaTime);
            _acMovement.SetAngularVelocity(angularVelocity);
        }
    }
}
