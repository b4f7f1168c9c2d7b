/*
 * Counts food pickups per food kind. Init subscribes to the acquire-food channel, and each event
 * adds one to the food's statistic key. Dispose removes the listener.
 */
using ALRARO.VeldaRia;

[System.Serializable]
public class StatisticRuntimeAcquireFood : StatisticRuntime
{
    private PerkSystem _perkSystem;

    public override void Init()
    {
        EventChannelBus.Instance.EventChannelLib.OnAcquireFood.AddListener(HandleAcquireFood);
    }

    public override void Dispose()
    {
        EventChannelBus.Instance.EventChannelLib.OnAcquireFood.RemoveListener(HandleAcquireFood);
    }

    private void HandleAcquireFood(EventChannelSO eventData)
    {
        var food = eventData.GetFirstParaValue<StaticDataPick>();
        StatisticManager.Instance.Event(GetSchema(food));
    }

    /// <summary>
    /// Key shared by recording and lookup, built from the pick's key.
    /// </summary>
    public static string GetSchema(StaticDataPick food) => $"foodacquire_{food.PickKey}";

    /// <summary>
    /// Returns 0 for a food never picked up.
    /// </summary>
    public int GetFoodAcquireCount(StaticDataPick food) => StatisticManager.Instance.GetValue(GetSchema(food));
}
