/*
 * Supplies the wiki quests of perks whose BelongsToWeapon matches the pulled weapon. Weapon.Pull
 * runs once per perk inside the filter, each time the query is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class RedDotWeapon : MonoBehaviour, IRedDotComponent
{
    public FlowInput2<StaticDataWeapon> Weapon;

    public IEnumerable<StaticDataQuest> GetRelatedQuests()
    {
        // 从武器图鉴打开页面所属任务
        return DataStorePerk.AllPerks
            .Where(perk => perk.BelongsToWeapon == Weapon.Pull())
            .Select(DataStoreQuest.GetWikiQuest)
            .Where(quest => quest);
    }
}
