/*
 * Debug IMGUI panel that pushes achievement progress straight into the game systems. DrawDebugGUI
 * draws one button per action and, on a click, calls a private helper. Some helpers send
 * acquisition or kill events through StatisticManager for the entries of a data store. Others
 * write a counter into a statistics runtime, or unlock locked content through LockSystem. Nothing
 * is stored here, and each click acts at once on the shared singletons.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public static class AchievementUtil
{
    /// <summary>
    /// Must be called from OnGUI, because GUILayout.Button only draws and reports clicks there; it
    /// returns true on the click, so each action runs once per press.
    /// </summary>
    public static void DrawDebugGUI()
    {
        if (GUILayout.Button("点亮全部罐头"))
        {
            DebugCan();
        }
                
        if (GUILayout.Button("点亮全部道具"))
        {
            DebugItem();
        }
        
        if (GUILayout.Button("点亮全部小吃"))
        {
            DebugFood();
        }
        
        if (GUILayout.Button("点亮全部敌人"))
        {
            DebugEnemy();
        }

        if (GUILayout.Button("解锁全部武器"))
        {
            DebugWeapon();
        }
                
        if (GUILayout.Button("解锁全部套装"))
        {
            DebugCostume();
        }
                
        if (GUILayout.Button("解锁全部长条"))
        {
            DebugLongBar();
        }
        
        if (GUILayout.Button("设置游戏时长为即将到达 2 小时"))
        {
            DebugPlayTime(2);
        }
                
        if (GUILayout.Button("设置游戏时长为即将到达 10 小时"))
        {
            DebugPlayTime(10);
        }
                
        if (GUILayout.Button("设置游戏时长为即将到达 20 小时"))
        {
            DebugPlayTime(20);
        }

        if (GUILayout.Button("设置挨打次数为 999"))
        {
            DebugHurtCount(999);
        }

        if (GUILayout.Button("设置击败冻鱼次数为 499"))
        {
            DebugTagCount(499);
        }
        
        if (GUILayout.Button("追加连坐次数"))
        {
            DebugCombo();
        }
    }

    private static void DebugCombo()
    {
        ComboSystem.Instance.AddComboManually();
    }
    
    private static void DebugTagCount(int count)
    {
        StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().SetTagDongYuKillCount(count);
    }

    private static void DebugHurtCount(int count)
    {
        StatisticManager.Instance.GetRuntime<StatisticRuntimeHlbHurt>().SetHlbHurtCount(count);
    }
    
    private static void DebugPlayTime(int hours)
    {
        // Puts the counter three seconds short of the threshold, so it is crossed moments later: 2
        // hours gives 2 * 3600 - 3 = 7197 seconds.
        int seconds = hours * 3600 - 3;
        StatisticManager.Instance.GetRuntime<StatisticRuntimePlayTime>().SetPlayTime(seconds);
    }
    
    private static void DebugWeapon()
    {
        // Only entries for which IsUnlockRequired holds are unlocked; each one's lock data is
        // looked up and handed to LockSystem, and DebugCostume and DebugLongBar repeat these steps
        // for their stores.
        foreach (var weapon in DataStoreWeapon.AllWeapons.Where(DataStoreLock.IsUnlockRequired))
        {
            var lockData = DataStoreLock.GetLock(weapon);
            LockSystem.Instance.Unlock(lockData);
        }
    }
    
    private static void DebugCostume()
    {
        foreach (var weapon in DataStoreCostume.AllCostume.Where(DataStoreLock.IsUnlockRequired))
        {
            var lockData = DataStoreLock.GetLock(weapon);
            LockSystem.Instance.Unlock(lockData);
        }
    }
    
    private static void DebugLongBar()
    {
        foreach (var weapon in DataStoreLongBar.AllBars.Where(DataStoreLock.IsUnlockRequired))
        {
            var lockData = DataStoreLock.GetLock(weapon);
            LockSystem.Instance.Unlock(lockData);
        }
    }

    private static void DebugEnemy()
    {
        // Sends each enemy's kill schema as a statistics event, one per enemy in the store,
        // instead of setting a counter.
        foreach (var enemy in DataStoreEnemy.AllEnemies)
        {
            StatisticManager.Instance.Event(StatisticRuntimeEnemy.GetKillSchema(enemy));
        }
    }

    private static void DebugFood()
    {
        // Only picks flagged SellInFriend get an acquisition event; the rest are skipped.
        foreach (var pick in DataStorePick.AllPicks.Where(pick => pick.SellInFriend))
        {
            StatisticManager.Instance.Event(StatisticRuntimeAcquireFood.GetSchema(pick));
        }
    }

    private static void DebugCan()
    {
        // Cans and items both go through StatisticRuntimeAcquirePerk and differ only in the
        // PerkType filter.
        foreach (var pick in DataStorePerk.GetPerksByType(PerkType.Can))
        {
            StatisticManager.Instance.Event(StatisticRuntimeAcquirePerk.GetSchema(pick));
        }
    }

    private static void DebugItem()
    {
        foreach (var perk in DataStorePerk.GetPerksByType(PerkType.Item))
        {
            StatisticManager.Instance.Event(StatisticRuntimeAcquirePerk.GetSchema(perk));
        }
    }
}
