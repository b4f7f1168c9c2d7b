/*
 * Multiplies a horizontal speed by MultiplierPerActor once per enemy actor found within Radius of
 * BattleLogic.Instance.HuangLaoBing, counting at most MaxActor; three enemies at 1.2 give about
 * 1.73.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Obesolete. 不删，保持参考作用。
/// </summary>
public class RlPoisonEnormousModifier_Obesolete : MonoBehaviour
{
    public float Radius = 10f;
    public float MultiplierPerActor = 1.2f;
    public int MaxActor = 5;
    List<ActorComponentBuff> _acBuffs;

    public void Modify(ref float horizontalSpeed)
    {
        // The list is created once and cleared on each call.
        _acBuffs ??= new List<ActorComponentBuff>(MaxActor);
        _acBuffs.Clear();
        ActorUtil.OverlapActorBuff(BattleLogic.Instance.HuangLaoBing.transform.position, Radius, ActorType.Enemy, _acBuffs);

        int count = Mathf.Clamp(_acBuffs.Count, 0, MaxActor);
        horizontalSpeed *= Mathf.Pow(MultiplierPerActor, count);
    }
}
