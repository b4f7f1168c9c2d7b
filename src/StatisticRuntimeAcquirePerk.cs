/*
 * Counts how many times each perk is acquired. It subscribes to the perk system in Init and
 * unsubscribes in Dispose.
 */
using UnityEngine;
using ALRARO.VeldaRia;

[System.Serializable]
public class StatisticRuntimeAcquirePerk : StatisticRuntime
{
    private PerkSystem _perkSystem;

    public override void Init()
    {
        // Cached so that Dispose unsubscribes from the same instance it subscribed to, and can
        // skip the step if that instance has been destroyed.
        _perkSystem = PerkSystem.Instance;
        _perkSystem.OnAcquirePerk += OnAcquirePerk;
    }

    public override void Dispose()
    {
        if (_perkSystem)
        {
            _perkSystem.OnAcquirePerk -= OnAcquirePerk;
        }
    }

    private void OnAcquirePerk(RuntimePerk instance)
    {
        StaticDataPerk perk = instance.StaticData;
        StatisticManager.Instance.Event(GetSchema(perk));
    }

    public static string GetSchema(StaticDataPerk perk) => $"perkacquire_{perk.PerkKey}";

    /// <summary>
    /// Returns 0 for a perk never acquired.
    /// </summary>
    public int GetPerkAcquireCount(StaticDataPerk perk) => StatisticManager.Instance.GetValue(GetSchema(perk));
}
