/*
 * Base for counters that record one statistic event each time an inspector-assigned channel is
 * raised, keyed by StatisticEventName. Init and Dispose add and remove the same handler, so they
 * must be called in pairs.
 */
using UnityEngine;

public abstract class StatisticRuntimeGlobalEventCount : StatisticRuntime
{
    public EventChannelSO EventToBeCount;
    public string StatisticEventName;

    public override void Init()
    {
        EventToBeCount.AddListener(HandleEvent);
    }

    public override void Dispose()
    {
        EventToBeCount.RemoveListener(HandleEvent);
    }

    protected virtual void HandleEvent(EventChannelSO obj)
    {
        StatisticManager.Instance.Event(GetSchema());
    }

    protected string GetSchema() => StatisticEventName;
}
