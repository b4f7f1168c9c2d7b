/*
 * Shows the gun reload buff's charge as a row of cooldown items, one per unit of CurrentMaxQi.
 * Every frame Refresh rebuilds the row when its size no longer matches that maximum, then fills
 * the items from CurrentQi.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class UiQiang : MonoBehaviour
{
    public UiCdItem ItemTemplate;

    List<UiCdItem> _allItem = new List<UiCdItem>();

    private RlWeaponQiangReloading _buff;

    private void Awake()
    {
        var owner = BattleLogic.Instance.HuangLaoBing.AcBuff;
        owner.TryGetBuffLogic(StaticDataPkBuff.WeaponQiangReloading, out _buff);
    }

    private void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        // Rebuilds only when the item count differs from CurrentMaxQi by more than 0.1.
        if (Math.Abs(_allItem.Count - _buff.CurrentMaxQi) > 0.1f)
        {
            foreach (var item in _allItem)
            {
                Destroy(item.gameObject);
            }
            _allItem.Clear();
            for (int i = 0; i < _buff.CurrentMaxQi; i++)
            {
                var item = Instantiate(ItemTemplate, this.transform);
                item.gameObject.SetActive(true);
                _allItem.Add(item);
            }
        }

        var currentQiValue = _buff.CurrentQi;

        // Items below the integer part are full, the item at that index shows the fraction, and
        // later items are empty: CurrentQi 2.4 with four items gives 1, 1, 0.4, 0.
        var parts = (int)currentQiValue;
        var deltaPart = currentQiValue - parts;
        for (var i = 0; i < _allItem.Count; i++)
        {
            if (i < parts)
            {
                _allItem[i].Refresh(1);
            }
            else if (i == parts)
            {
                _allItem[i].Refresh(deltaPart);
            }
            else
            {
                _allItem[i].Refresh(0);
            }
        }
    }
}
