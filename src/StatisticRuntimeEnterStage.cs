/*
 * Counts stage entries through the inherited channel listener and exposes the stored total.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeEnterStage : StatisticRuntimeGlobalEventCount
{
    public int GetEnterStageCount()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }
}
