/*
 * Holds one perk and raises OnPerkChanged on every assignment of Perk, even for an unchanged
 * value.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

public class PerkStore : MonoBehaviour
{
    [SerializeField] private StaticDataPerk _perk;

    public StaticDataPerk Perk
    {
        get => _perk;
        set
        {
            _perk = value;
            OnPerkChanged?.Invoke(value);
        }
    }

    public event Action<StaticDataPerk> OnPerkChanged;

    private void OnDestroy()
    {
        OnPerkChanged = null;
    }
}
