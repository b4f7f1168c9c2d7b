/*
 * Loads weapons in Awake and sorts them by DisplayOrder, so AllWeapons yields that order. It also
 * indexes them by WeaponKey for GetWeapon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStoreWeapon : MonoBehaviour
{
    private StaticDataWeapon[] _weapons;
    private readonly Dictionary<string, StaticDataWeapon> _weaponByKey = new();

    private const string WEAPON_PATH = "StaticDataWeapon";

    private static DataStoreWeapon _instance;
    public static IEnumerable<StaticDataWeapon> AllWeapons => _instance._weapons;

    private void Awake()
    {
        _instance = this;
        _weapons = Resources.LoadAll<StaticDataWeapon>(WEAPON_PATH)
            .OrderBy(weapon => weapon.DisplayOrder)
            .ToArray();
        foreach (var weapon in _weapons)
        {
            // With a duplicate WeaponKey, the weapon later in display order wins.
            _weaponByKey[weapon.WeaponKey] = weapon;
        }
    }

    public static StaticDataWeapon GetWeapon(string weaponKey)
    {
        // Null, empty and unknown keys all give null instead of throwing.
        if (string.IsNullOrEmpty(weaponKey)) return null;
        if (!_instance._weaponByKey.ContainsKey(weaponKey)) return null;
        return _instance._weaponByKey[weaponKey];
    }
}
