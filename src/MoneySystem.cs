/*
 * Keeps an integer amount per money key, loaded from save data and written back to it through
 * ISaver. ApplyData loads the amounts, InitProgress sets IsReady, and RecordData stores them.
 * Reads and writes before IsReady are rejected with a warning. SetMoneyAmount raises
 * OnMoneyChanged with the old and new amounts, which widgets use to refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class MoneySystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    public static MoneySystem Instance { get; private set; }

    /// <summary>
    ///  key 是 money key
    /// </summary>
    private Dictionary<string, int> _amountByMoneyKey;

    public bool IsReady { get; private set; }

    public event EventMoneyChanged OnMoneyChanged;

    public event System.Action<int, int> OnBuy;

    private void Awake()
    {
        Instance = this;
        IsReady = false;
        HySaveSystem.Instance.RegisterSaver(this, 0);
    }

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取货币");
        // Saved keys that match no entry in AllMoney are kept as loaded.
        _amountByMoneyKey = data.MoneyAmount.ToDictionary();
        // 补充默认值，和最大值截取
        foreach (var money in DataStoreMoney.AllMoney)
        {
            if (_amountByMoneyKey.ContainsKey(money.MoneyKey))
            {
                // 如果有最大值，要进行截取
                if (money.HasMax)
                {
                    // Example: with Max 99, a saved 150 becomes 99 and a saved -5 becomes 0.
                    // Moneys without a Max keep their saved value unclamped.
                    _amountByMoneyKey[money.MoneyKey]
                        = Mathf.Clamp(_amountByMoneyKey[money.MoneyKey], 0, money.Max);
                }
            }
            else
            {
                // 补充默认值
                _amountByMoneyKey[money.MoneyKey] = money.InitialAmount;
            }
        }
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        // Only keys that resolve to a money marked Persistent are saved, so other moneys fall back
        // to InitialAmount on the next ApplyData.
        data.MoneyAmount = _amountByMoneyKey.
            Where(pair =>
            {
                // money 是空
                StaticDataMoney money = DataStoreMoney.GetMoneyByKey(pair.Key);
                if (!money)
                {
                    return false;
                }
                // 如果不是持久类型，则不存档
                if (!money.Persistent)
                {
                    return false;
                }
                return true;
            }).
            ToSaveData();
    }

    public bool InitProgress()
    {
        IsReady = true;
        return true;
    }

    public int GetMoneyAmount(int moneyId)
    {
        StaticDataMoney money = DataStoreMoney.GetMoneyById(moneyId);

        if (!money)
        {
            Debug.LogWarning(
                $"查询 money id ({moneyId}) 的类型为空");
            // -1 signals any failed lookup, so callers must not treat it as an amount.
            return -1;
        }

        return GetMoneyAmount(money);
    }

    public int GetMoneyAmount(StaticDataMoney money)
    {
        if (!IsReady)
        {
            Debug.LogWarning($"试图查询 {money}，但此时 MoneySystem 还没初始化完毕");
            return -1;
        }

        if (!money)
        {
            Debug.LogWarning($"查询 money 的类型为空");
            return -1;
        }

        if (!_amountByMoneyKey.ContainsKey(money.MoneyKey))
        {
            Debug.LogWarning($"_amountByMoneyKey 里没有这个 key：{money.MoneyKey}");
            return -1;
        }

        return _amountByMoneyKey[money.MoneyKey];
    }

    public void SetMoneyAmount(int moneyId, int amount)
    {
        if (!IsReady)
        {
            Debug.LogWarning(
                $"试图设置 id {moneyId} 的值为 {amount}，但此时 MoneySystem 还没初始化完毕");
            return;
        }

        // Negative amounts are stored as 0; no Max clamp is applied here.
        if (amount < 0)
        {
            Debug.LogWarning(
                $"试图设置 id {moneyId} 的值为 {amount}，但 money 不能为负");
            amount = 0;
        }
        
        var money = DataStoreMoney.GetMoneyById(moneyId);
        // Expects moneyId to resolve and its key to have been loaded by ApplyData; neither is
        // checked.
        int before = _amountByMoneyKey[money.MoneyKey];
        int after = amount;
        _amountByMoneyKey[money.MoneyKey] = amount;
        
        // Raised after the store, so handlers that call GetMoneyAmount see the new value.
        OnMoneyChanged?.Invoke(money, before, after);
    }
    
    private void ClampMoney(int id, int min, int max)
    {
        string key = DataStoreMoney.GetMoneyById(id).MoneyKey;
        int before = _amountByMoneyKey[key];
        before = Mathf.Clamp(before, min, max);
        _amountByMoneyKey[key] = before;
    }
}
