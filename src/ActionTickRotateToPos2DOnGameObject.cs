/*
 * Each update, rotates the target GameObject toward the rotation XLookRotation2D gives for Dir. It
 * turns at most RotateSpeed degrees per second of general delta time; the default 1080 is three
 * full turns a second.
 */
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;
using EvroVel.Tool;

public class ActionTickRotateToPos2DOnGameObject : FsmStateAction
{
    public FsmGameObject TargetGo;
    public FsmVector2 Dir;
    public FsmFloat RotateSpeed = 1080f;

    public override void Awake()
    {
    }

    public override void OnEnter()
    {
    }

    public override void OnUpdate()
    {
        Transform transformAtor = TargetGo.Value.transform;
        transformAtor.rotation = Quaternion.RotateTowards(transformAtor.rotation,
            Utility.XLookRotation2D(Dir.Value), RotateSpeed.Value * WbtTree.GeneralDeltaTime);
    }
}
