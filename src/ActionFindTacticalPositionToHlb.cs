/*
 * Each frame, stores in StorePosition the point DistanceToHlb from HuangLaoBing's center, along
 * the line from the owner through that center; it never finishes on its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionFindTacticalPositionToHlb : FsmStateAction
{
    public FsmFloat DistanceToHlb;
    [RequiredField]
    public FsmVector2 StorePosition;

    private ActorComponentMovement _acMovement;

    public override void Awake()
    {
        if (!Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acMovement = brain.AcMovement;
    }

    public override void OnUpdate()
    {
        Vector2 hlbPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        Vector2 myPos = _acMovement.Position;
        Vector2 hlbToMe = hlbPos - myPos;
        // Example: owner at (0,0), HuangLaoBing at (4,0) and a distance of 2 give a direction of
        // (1,0) and a result of (6,0).
        Vector2 result = hlbPos + hlbToMe.normalized * DistanceToHlb.Value;

        StorePosition.Value = result;
    }
}
