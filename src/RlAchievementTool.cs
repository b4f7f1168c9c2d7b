/*
 * Gathers data for achievements by loading static data assets from Resources subfolders, one
 * getter per entity kind. Each lock getter returns every StaticDataLock under its folder. The
 * schema getters keep only entries that are enabled, sold in friend, or shown in the wiki, then
 * map each to a statistics schema string. The getters share no state and may be called in any
 * order.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 生成成就所需的各类标识
/// </summary>
public class RlAchievementTool : MonoBehaviour
{
    public enum EntityType
    {
        Weapon,
        LongBar,
        Costume,
        Enemy,
        Can,
        Item,
        Food
    }

    public EntityType Type;

    private string[] _schemas;

    private StaticDataLock[] _locks;
    
    private StaticDataLock[] GetCostumeLocks()
    {
        return Resources.LoadAll<StaticDataLock>("StaticDataLock/Costume").ToArray();
    }
    
    private StaticDataLock[] GetLongBarLocks()
    {
        return Resources.LoadAll<StaticDataLock>("StaticDataLock/LongBar").ToArray();
    }
    
    private StaticDataLock[] GetWeaponLocks()
    {
        return Resources.LoadAll<StaticDataLock>("StaticDataLock/Weapon").ToArray();
    }

    private string[] GetFoodSchemas()
    {
        // Only foods with SellInFriend set produce a schema.
        return Resources.LoadAll<StaticDataPick>("StaticDataPick/Food")
            .Where(pick => pick.SellInFriend)
            .Select(StatisticRuntimeAcquireFood.GetSchema)
            .ToArray();
    }
    
    private string[] GetItemSchemas()
    {
        // Items and cans share the perk schema format; disabled perks are left out.
        return Resources.LoadAll<StaticDataPerk>("StaticDataPerk/Item")
            .Where(perk => perk.Enabled)
            .Select(StatisticRuntimeAcquirePerk.GetSchema)
            .ToArray();
    }

    private string[] GetEnemySchemas()
    {
        // Uses the kill schema, limited to enemies shown in the wiki.
        return Resources.LoadAll<StaticDataEnemy>("StaticDataEnemy")
            .Where(enemy => enemy.ShowEnemyInWiki)
            .Select(StatisticRuntimeEnemy.GetKillSchema)
            .ToArray();
    }
    
    private string[] GetCanSchemas()
    {
        return Resources.LoadAll<StaticDataPerk>("StaticDataPerk/Can")
            .Where(perk => perk.Enabled)
            .Select(StatisticRuntimeAcquirePerk.GetSchema)
            .ToArray();
    }
    
}
