/*
 * Waits until the origin is inside a box of half-size Extents around TargetPoint while staying at
 * least MinDistanceToHlb from the HuangLaoBing center. It then sends FinishEvent and finishes;
 * passing MaxTime ends the wait regardless.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActionWaitDistanceWithin: FsmStateAction
{
    public FsmOwnerDefault Origin;
    public FsmVector2 TargetPoint;
    public Vector2 Extents;
    public FsmFloat MinDistanceToHlb;
    public FsmFloat MinTime;
    public FsmFloat MaxTime;
    public FsmEvent FinishEvent;

    private Transform _self;
    
    private float _timer;

    public override void Awake()
    {
        if (!Application.isPlaying)
            return;
        
        var self = Fsm.GetOwnerDefaultTarget(Origin);
        _self = self.transform;
    }

    public override void OnEnter()
    {
        _timer = 0;
    }

    public override void OnUpdate()
    {
        _timer += WbtTree.GeneralDeltaTime;

        // Nothing is checked until MinTime has passed, so even a start inside the box waits that
        // long.
        if (_timer <= MinTime.Value)
        {
            return;
        }

        Vector2 selfToTarget = TargetPoint.Value - (Vector2)_self.position;
        // Absolute values make the sign of Extents irrelevant, and the bounds are exclusive. With
        // Extents (2,1), an offset of (1.5,0.5) is inside, but (2,0.5) is not.
        if (Math.Abs(selfToTarget.x) < Math.Abs(Extents.x) && Math.Abs(selfToTarget.y) < Math.Abs(Extents.y)
            && Vector2.Distance(BattleLogic.Instance.HuangLaoBing.CenterPosition, _self.position) >= MinDistanceToHlb.Value)
        {
            Fsm.Event(FinishEvent);
            Finish();
            return;
        }

        if (_timer > MaxTime.Value)
        {
            Fsm.Event(FinishEvent);
            Finish();
            return;
        }
    }
}
