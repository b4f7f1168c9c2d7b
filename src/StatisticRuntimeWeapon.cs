/*
 * Tracks time spent holding each weapon, emitting one event per full second under a key built from
 * the weapon's WeaponKey.
 */
using System.Collections.Generic;
using ALRARO.VeldaRia;

[System.Serializable]
public class StatisticRuntimeWeapon : StatisticRuntime
{
    private readonly Dictionary<StaticDataWeapon, float> _timerByWeapon = new Dictionary<StaticDataWeapon, float>();

    public override void Init()
    {
        // Seeds a timer for each known weapon. Tick indexes the dictionary without a check, so the
        // current weapon must be one of those seeded here.
        foreach (var weapon in DataStoreWeapon.AllWeapons)
            _timerByWeapon[weapon] = 0f;
    }

    public override void Tick(float deltaTime)
    {
        var weapon = InventorySystem.Instance.CurrentWeapon;
        // With no weapon equipped, no time accrues. Timers are kept per weapon, so a fraction
        // banked by one weapon waits until that weapon is equipped again.
        if (!weapon)
            return;

        while (_timerByWeapon[weapon] >= 1f)
        {
            StatisticManager.Instance.Event(GetWeaponTimeSchema(weapon));
            _timerByWeapon[weapon] -= 1;
        }

        _timerByWeapon[weapon] += deltaTime;
    }

    public static string GetWeaponTimeSchema(StaticDataWeapon weapon) => $"weapontime_{weapon.WeaponKey}";

    public int GetWeaponTime(StaticDataWeapon weapon)
    {
        return StatisticManager.Instance.GetValue(GetWeaponTimeSchema(weapon));
    }
}
