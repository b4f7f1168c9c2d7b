/*
 * Counts damage the owner takes while this FSM state is active. It sends OnFulfill once for every
 * full TriggerAmount accumulated, subscribing to the hurt event on enter and unsubscribing on
 * exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 统计伤害数，累计达到一定量后产生事件
/// </summary>
public class ActionDamageCounter : FsmStateAction
{
    public FsmInt AccumulatedAmount;
    public FsmInt TriggerAmount = 1000;
    public FsmEvent OnFulfill;
    private ActorComponentHurt _acHurt;

    public override void OnEnter()
    {
        var acBrain = base.Owner.GetComponent<ActorComponentBrain>();
        _acHurt = acBrain.AcHurt;
        _acHurt.OnGetHurt += OnGetHurt;
    }

    public override void OnExit()
    {
        if (_acHurt)
        {
            _acHurt.OnGetHurt -= OnGetHurt;
        }
    }

    private void OnGetHurt(HitHurtEventData eventData)
    {
        AccumulatedAmount.Value += eventData.Damage;
        // With 300 stored, 2500 damage and a trigger of 1000, the total of 2800 fires twice and
        // leaves 800; the loop relies on a positive TriggerAmount to end.
        while (AccumulatedAmount.Value >= TriggerAmount.Value)
        {
            Fsm.Event(OnFulfill);
            AccumulatedAmount.Value -= TriggerAmount.Value;
        }
    }
}
