/*
 * Fires Next when the pulled enemy is of type Match and the recorded kill count for that type has
 * reached RequireCount.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlConditionEnemyKillCount : MonoBehaviour
{
    public int RequireCount = 1;
    public FlowInput2<ActorComponentEnemy> EnemySource;

    public StaticDataEnemy Match;

    public UnityEvent Next;

    public void Check()
    {
        var source = EnemySource.Pull();
        // Enemies of any other type stop here before the statistics are read.
        if (source.EnemyData != Match)
            return;
        // With a RequireCount of 3, this passes from the check that sees a recorded count of 3
        // onward, on every later matching check.
        if (StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>()
            .GetEnemyKillCount(source.EnemyData) < RequireCount)
            return;
        Next.Invoke();
    }
}
