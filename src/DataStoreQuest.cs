/*
 * Loads quests in Awake, and the main folder becomes AllQuest. The Wiki subfolder is indexed by
 * the enemy, perk or pick each wiki quest targets, found through components on its RuntimeLogic,
 * and the GetWikiQuest overloads look up the quest for a target.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStoreQuest : MonoBehaviour
{
    private static DataStoreQuest _instance;

    private StaticDataQuest[] _quests;
    private readonly Dictionary<StaticDataEnemy, StaticDataQuest> _wikiQuestByEnemy = new();
    private readonly Dictionary<StaticDataPerk, StaticDataQuest> _wikiQuestByPerk = new();
    private readonly Dictionary<StaticDataPick, StaticDataQuest> _wikiQuestByPick = new();

    public static IEnumerable<StaticDataQuest> AllQuest => _instance._quests;

    private void Awake()
    {
        _instance = this;

        var normalQuests = Resources.LoadAll<StaticDataQuest>("StaticDataQuest");
        var wikiQuests = Resources.LoadAll<StaticDataQuest>("StaticDataQuest/Wiki");

        _quests = normalQuests;

        foreach (var wikiQuest in wikiQuests)
        {
            var runtimeLogic = wikiQuest.RuntimeLogic;
            // Checks run in the order perk, food, enemy, and continue stops at the first match. A
            // quest with several such components is indexed only under the first, and a quest with
            // none is skipped.
            if (runtimeLogic.TryGetComponent(out RlQuestRequireAcquirePerk rlPerk))
            {
                _wikiQuestByPerk[rlPerk.Target] = wikiQuest;
                continue;
            }

            if (runtimeLogic.TryGetComponent(out RlQuestRequireConsumeFood rlFood))
            {
                _wikiQuestByPick[rlFood.Target] = wikiQuest;
                continue;
            }

            if (runtimeLogic.TryGetComponent(out RlQuestRequireStatisticKillEnemy rlEnemy))
            {
                _wikiQuestByEnemy[rlEnemy.Target] = wikiQuest;
            }
        }
    }

    public static StaticDataQuest GetWikiQuest(StaticDataEnemy enemy)
    {
        // Returns null when no wiki quest targets the given object.
        return _instance._wikiQuestByEnemy.GetValueOrDefault(enemy);
    }

    public static StaticDataQuest GetWikiQuest(StaticDataPerk perk)
    {
        return _instance._wikiQuestByPerk.GetValueOrDefault(perk);
    }

    public static StaticDataQuest GetWikiQuest(StaticDataPick pick)
    {
        return _instance._wikiQuestByPick.GetValueOrDefault(pick);
    }
}
