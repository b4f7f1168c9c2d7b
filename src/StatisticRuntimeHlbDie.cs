/*
 * Reads back the value recorded by the inherited listener under its configured name.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeHlbDie : StatisticRuntimeGlobalEventCount
{
    public int GetHlbDieCount()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }
}
