/*
 * Counter driven by the inherited channel listener. It has a getter and a setter that overwrites
 * the stored value under the same key.
 */
using UnityEngine;

[System.Serializable]
public class StatisticRuntimeHlbHurt : StatisticRuntimeGlobalEventCount
{
    public int GetHlbHurtCount()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }

    public void SetHlbHurtCount(int count)
    {
        StatisticManager.Instance.SetValue(GetSchema(), count);
    }
}
