/*
 * Migrates a V0 save to V1 by refunding currencies. It reads the old balances of two currencies
 * and adds back what was spent on unlocks, costume levels and long bars. It then caps the totals
 * and writes a V1 record holding only those two balances. Refund prices come from the two tables.
 * Any exception during the refund is logged, and the sums gathered up to that point are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvroVel.Extension;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class SlotStoreV1 : ISlotStore
{
    // 豆
    private readonly Dictionary<string, int> _priceUnlock = new()
    {
        // 造型
        { "Costume_2_Charge", 5 },
        { "Costume_3_Bing", 5 },
        { "Costume_4_HorseRider", 5 },
        { "Costume_5_LeiBian", 5 },
        { "Costume_6_Sports", 5 },
        { "Costume_7_Toad", 5 },

        // 长条
        { "LongBar_1", 5 },
        { "LongBar_2", 5 },

        // 武器
        { "Weapon_1_Qiang", 1 },
        { "Weapon_2_Cannon", 5 },
        { "Weapon_3_Axe", 5 },
        { "Weapon_4_Qin", 7 }
    };
    
    // [ bing, doubiao ]
    private readonly Dictionary<string, int[]> _priceCostume = new()
    {
        { "Bing", new[] { 5, 5 } },
        { "Charge", new[] { 5, 5 } },
        { "HorseRider", new[] { 5, 5 } },
        { "Hp", new[] { 5, 5 } },
        { "LeiBian", new[] { 5, 5 } },
        { "Sports", new[] { 5, 5 } },
        { "Toad", new[] { 5, 5 } }
    };
    
    public string Migrate(string previousData)
    {
        var oldDataV0 = JsonUtility.FromJson<HySaveDataV0>(previousData);

        // 读取本局 饼、豆
        var bing = DataStoreMoney.GetMoneyById(StaticDataPkMoney.Bing);
        var doubiao = DataStoreMoney.GetMoneyById(StaticDataPkMoney.Token);

        // Both lookups sit outside the try, so a V0 save lacking either currency key throws out of
        // Migrate.
        var dict = oldDataV0.MoneyAmount.ToDictionary();
        var moneyBing = dict[bing.MoneyKey];
        var moneyDoubiao = dict[doubiao.MoneyKey];

        try
        {
            // A null key list counts as empty, and unlocked keys missing from the price table
            // refund nothing.
            var unlockKeys = new HashSet<string>(oldDataV0.UnlockKeys ?? Enumerable.Empty<string>());
            
            // 解锁花的豆
            foreach (var kvp in _priceUnlock.Keys.Where(key =>
                         unlockKeys.Contains(key))) // 找到在我的 unlockKeys 里的
            {
                var priceData = _priceUnlock[kvp];
                Debug.Log($"归还解锁用豆：{kvp} - {priceData}");
                moneyDoubiao += priceData;
            }

            // 升级花的豆、饼
            foreach (var keyValuePair in oldDataV0.CostumeLevel.ToDictionary())
            {
                var key = keyValuePair.Key;
                var level = keyValuePair.Value;

                var priceDataArr = _priceCostume[key];
                // Level L refunds entries 0 to L-1, so Hp at level 2 returns 5 + 5 = 10 to doubiao
                // and level 0 returns nothing. A costume key or level beyond the table throws into
                // the catch, which skips the remaining refunds, including the bing refund.
                for (var i = level - 1; i >= 0; i--)
                {
                    var priceData = priceDataArr[i];
                    Debug.Log($"归还升级用豆：{key} - {priceData}");
                    moneyDoubiao += priceData;
                }
            }

            // 长条花的饼
            Debug.Log($"归还长条用饼：{oldDataV0.SpendBing}");
            moneyBing += oldDataV0.SpendBing;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.LogError("归还货币时发生异常");
        }

        // Both balances are capped; for example, 3 doubiao plus refunds of 1, 7 and 5 gives 16,
        // which is stored as 15.
        moneyBing = Mathf.Min(moneyBing, 500);
        moneyDoubiao = Mathf.Min(moneyDoubiao, 15);
        
        var oldData = new HySaveDataV1()
        {
            // 访问 moneyStore.MoneyAmount
            // Key：-> MoneyId -> MoneyKey
            // 比如 "1000418" -> "Bing"
            MoneyAmount = new Dictionary<string, int>
            {
                { bing.MoneyKey, moneyBing }, // 饼
                { doubiao.MoneyKey, moneyDoubiao }, // 豆
            }.ToSaveData(),
        };
        
        return JsonUtility.ToJson(oldData);
    }
}
