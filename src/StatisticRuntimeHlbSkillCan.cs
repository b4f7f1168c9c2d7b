/*
 * Reads back the count recorded by the inherited listener under the configured name.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeHlbSkillCan : StatisticRuntimeGlobalEventCount
{
    public int GetCanAcquireCount()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }
}
