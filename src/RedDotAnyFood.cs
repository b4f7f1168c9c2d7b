/*
 * Supplies the red-dot system with the wiki quests of every pick in DataStorePick, dropping
 * entries that test false, each time it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class RedDotAnyFood : MonoBehaviour, IRedDotComponent
{
    public IEnumerable<StaticDataQuest> GetRelatedQuests()
    {
        // 从食物图鉴打开页面所属任务
        return DataStorePick.AllPicks
            .Select(DataStoreQuest.GetWikiQuest)
            .Where(quest => quest);
    }
}
