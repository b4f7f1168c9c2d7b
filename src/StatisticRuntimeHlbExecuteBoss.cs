/*
 * Narrows the inherited counter to bosses. An event is recorded only when the raised NanShou
 * actor's enemy data is flagged as a boss.
 */
using UnityEngine;
using ALRARO.VeldaRia;

[System.Serializable]
public class StatisticRuntimeHlbExecuteBoss : StatisticRuntimeGlobalEventCount
{
    protected override void HandleEvent(EventChannelSO eventData)
    {
        var acNanShou = eventData.GetFirstParaValue<ActorComponentNanShou>();
        var isBoss = acNanShou.AcEnemy.EnemyData.IsBoss;
        if (isBoss)
            StatisticManager.Instance.Event(GetSchema());
    }
}
