/*
 * Supplies the red-dot system with the wiki quests of all enemies. The query is deferred, so it
 * runs again on each enumeration and keeps only quests that test true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class RedDotAnyEnemy : MonoBehaviour, IRedDotComponent
{
    public IEnumerable<StaticDataQuest> GetRelatedQuests()
    {
        // 从敌人图鉴打开页面所属任务
        return DataStoreEnemy.AllEnemies
            .Select(DataStoreQuest.GetWikiQuest)
            .Where(quest => quest);
    }
}
