/*
 * Supplies the wiki quests of all perks whose types are listed in Filter; several types may add
 * the same quest more than once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class RedDotAnyPerk : MonoBehaviour, IRedDotComponent
{
    public PerkType[] Filter;
    public IEnumerable<StaticDataQuest> GetRelatedQuests()
    {
        // 从道具图鉴打开页面所属任务
        return Filter.SelectMany(DataStorePerk.GetPerksByType)
            .Select(DataStoreQuest.GetWikiQuest)
            .Where(quest => quest);
    }
}
