/*
 * Reads back the value the inherited listener recorded under its configured name.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeHlbStomp : StatisticRuntimeGlobalEventCount
{
    public int GetHlbStompCount()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }
}
