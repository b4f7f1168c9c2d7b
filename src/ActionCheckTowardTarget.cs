/*
 * Each frame, sends TrueEvent when the owner's right direction points at TargetPos within
 * Tolerance degrees, and FalseEvent otherwise.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

[Obsolete]
public class ActionCheckTowardTarget : FsmStateAction
{
    [RequiredField]
    public FsmVector2 TargetPos;
    
    public FsmEvent TrueEvent;
    public FsmEvent FalseEvent;

    public float Tolerance = 3.0f;
    
    private ActorComponentMovement _acMove;
    
    public override void Awake()
    {
        if (!Application.isPlaying) return;
        _acMove = Owner.GetComponent<ActorComponentMovement>();
    }

    public override void OnUpdate()
    {
        Vector2 diff = TargetPos.Value - _acMove.Position;
        // The absolute signed angle lies between 0 and 180; for example, a target straight above a
        // right-facing owner gives 90, which fails the default tolerance of 3.
        float angle = Mathf.Abs(Vector2.SignedAngle(_acMove.Right, diff));

        if (angle < Tolerance)
        {
            Fsm.Event(TrueEvent);
        }
        else
        {
            Fsm.Event(FalseEvent);
        }
    }
}
