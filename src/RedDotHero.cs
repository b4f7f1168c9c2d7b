/*
 * Supplies the wiki quests of perks related to the hero pulled from Hero. The pull happens when
 * the query is built, not later when it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class RedDotHero : MonoBehaviour, IRedDotComponent
{
    public FlowInput2<StaticDataHero> Hero;

    public IEnumerable<StaticDataQuest> GetRelatedQuests()
    {
        // 从宿主图鉴打开页面所属任务
        return DataStorePerk.GetRelatedPerks(Hero.Pull())
            .Select(DataStoreQuest.GetWikiQuest)
            .Where(quest => quest);
    }
}
