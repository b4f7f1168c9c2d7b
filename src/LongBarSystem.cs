/*
 * Keeps the upgrade level of every long bar, keyed by LongBarKey, and turns each level into a buff
 * on HuangLaoBing. The save system calls ApplyData to load the level table and RecordData to write
 * it back. InitProgress must then run: it adds missing bars at level 0 and replays every level
 * through OnLevelChange and SyncBuff. TryUpgrade prices a level change from PriceByLevel, settles
 * it through the Bing and SpendBing money entries, applies the buff and saves. SpendBing and
 * ResetBing both keep the sum behind TotalBingAmount unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;
using ALRARO;

public class LongBarSystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    /// <summary>
    /// Raised with the bar and its new level whenever a level is set: once per stored bar in
    /// InitProgress, and on each successful TryUpgrade or ResetBar.
    /// </summary>
    public UnityEvent<StaticDataLongBar, int> OnLevelChange;

    /// <summary>
    /// Level per bar key. It is null until ApplyData runs, so every other member that reads it
    /// needs loading done first.
    /// </summary>
    private Dictionary<string, int> _levelByLongBarKey;

    public static LongBarSystem Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        HySaveSystem.Instance.RegisterSaver(this, 2);
    }

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取长条");
        // Replaces the whole table, so any levels held before loading are dropped.
        _levelByLongBarKey = data.LongBarLevel.ToDictionary();
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        Debug.Log("保存长条");
        data.LongBarLevel = _levelByLongBarKey.ToSaveData();
    }

    public bool InitProgress()
    {
        foreach (var bar in DataStoreLongBar.AllBars)
        {
            // Bars added to the data after the save was written start at level 0, so GetLevel
            // finds every bar in AllBars after this.
            if (!_levelByLongBarKey.ContainsKey(bar.LongBarKey))
            {
                _levelByLongBarKey[bar.LongBarKey] = 0;
            }
        }

        foreach (var pair in _levelByLongBarKey)
        {
            var bar = DataStoreLongBar.GetBar(pair.Key);
            var level = pair.Value;
            OnLevelChange.Invoke(bar, level);
            SyncBuff(bar, level);
        }

        return true;
    }

    /// <summary>
    /// Brings the bar's buff on HuangLaoBing in line with the level. An existing buff gets the new
    /// level and is removed at level 0. A missing buff is added only for a level above 0. Level 0
    /// with no buff does nothing.
    /// </summary>
    private void SyncBuff(StaticDataLongBar bar, int level)
    {
        var buff = bar.BuffToBeAdd;
        var hlb = BattleLogic.Instance.HuangLaoBing;
        if (hlb.AcBuff.HasBuff(buff))
        {
            if (hlb.AcBuff.TryGetBuffLogic(buff, out RlUpgradeValue upgradeValue))
            {
                upgradeValue.OnLevelChange(level);
            }

            if(level == 0)
            {
                hlb.AcBuff.RemoveBuff(buff, true);
            }
        }
        else
        {
            if (level > 0)
            {
                var runtimeBuff = hlb.AcBuff.AddBuff(buff);
                var upgradeValue = runtimeBuff.ComponentIndex.GetComponent<RlUpgradeValue>();
                upgradeValue.OnLevelChange(level);
            }
        }
    }

    public bool TryUpgrade(StaticDataLongBar bar, int deltaLevel)
    {
        var lastLevel = GetLevel(bar);
        var nextLevel = lastLevel + deltaLevel;
        // Rejects any target outside 0..MaxLevel without charging anything.
        if (nextLevel < 0 || nextLevel > bar.MaxLevel)
        {
            return false;
        }

        // PriceByLevel[i] is the cost of going from level i to i+1. Example: from 2 up by 2 costs
        // PriceByLevel[2] + PriceByLevel[3]. From 4 down by 2 gives bingCost = -(PriceByLevel[3] +
        // PriceByLevel[2]), which is a refund.
        var bingCost = 0;
        if (deltaLevel > 0)
        {
            for (var i = lastLevel; i < nextLevel; i++)
            {
                bingCost += bar.PriceByLevel[i];
            }
        }
        else
        {
            for (var i = lastLevel; i > nextLevel; i--)
            {
                bingCost -= bar.PriceByLevel[i - 1];
            }
        }

        Debug.Log($"变更饼数: {bingCost}");
        // A negative cost always passes, and SpendBing then raises Bing and lowers SpendBing by
        // the refund.
        if (CurrentBingAmount < bingCost)
        {
            return false;
        }

        // Nothing changes until the price check passes; the save comes last, after level, buff and
        // event are all updated.
        SpendBing(bingCost);
        _levelByLongBarKey[bar.LongBarKey] = nextLevel;
        SyncBuff(bar, nextLevel);
        OnLevelChange.Invoke(bar, nextLevel);
        HySaveSystem.Instance.SaveCurrentData();
        return true;
    }

    public int GetLevel(int barId)
    {
        var bar = DataStoreLongBar.GetBar(barId);
        return GetLevel(bar);
    }
    
    public int GetLevel(StaticDataLongBar bar)
    {
        // The Dictionary indexer throws KeyNotFoundException for a key not in the table.
        return _levelByLongBarKey[bar.LongBarKey];
    }

    public string GetValueText(StaticDataLongBar bar)
    {
        var buff = bar.BuffToBeAdd;
        var hlb = BattleLogic.Instance.HuangLaoBing;
        if (hlb.AcBuff.TryGetBuffLogic(buff, out RlUpgradeValue upgradeValue))
        {
            return upgradeValue.GetValueText();
        }

        // Null when HuangLaoBing has no RlUpgradeValue logic for the bar's buff.
        return null;
    }

    public void ResetBar()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        foreach (var bar in DataStoreLongBar.AllBars)
        {
            // Zeroes every bar without refunding; ResetBing returns spent Bing separately. Level 0
            // is pushed to the buff logic before the buff is removed.
            _levelByLongBarKey[bar.LongBarKey] = 0;
            if (hlb.AcBuff.TryGetBuffLogic(bar.BuffToBeAdd, out RlUpgradeValue upgradeValue))
            {
                upgradeValue.OnLevelChange(0);
            }
            hlb.AcBuff.RemoveBuff(bar.BuffToBeAdd, true);
            OnLevelChange.Invoke(bar, 0);
        }
    }

    #region 货币管理

    public int CurrentBingAmount => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing);

    /// <summary>
    /// Bing held plus Bing spent on bars; SpendBing and ResetBing move amounts between the two
    /// without changing the sum.
    /// </summary>
    public int TotalBingAmount =>
        MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing) +
        MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.SpendBing);

    public void SpendBing(int price)
    {
        // A negative price refunds. Example: Bing 10 and spent 5 with price 3 gives Bing 7 and
        // spent 8; with price -3 it gives Bing 13 and spent 2.
        var currentBing = CurrentBingAmount;
        var paidHistory = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.SpendBing);
        currentBing -= price;
        paidHistory += price;
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.SpendBing, paidHistory);
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, currentBing);
    }
    
    public void ResetBing()
    {
        // Moves all spent Bing back. Example: Bing 7 and spent 8 become Bing 15 and spent 0.
        var currentBing = CurrentBingAmount;
        var paidHistory = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.SpendBing);
        currentBing += paidHistory;
        paidHistory = 0;
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.SpendBing, paidHistory);
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, currentBing);
        
    }

    #endregion
}
