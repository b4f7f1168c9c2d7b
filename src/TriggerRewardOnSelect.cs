/*
 * Runs when a wiki entry is selected and AllowAcquireBing is set. It looks up the quest tied to
 * the entry's enemy, perk or food and, if that reward can be collected, creates a mark on the
 * entry for the quest. The enemy, perk and pick components are tried in that order, the first
 * match is used, and entries with none of them are ignored.
 */
using UnityEngine;

public class TriggerRewardOnSelect : MonoBehaviour
{
    public bool AllowAcquireBing;
    
    public void HandleSelection(GameObject entry)
    {
        if (!AllowAcquireBing)
        {
            return;
        }
        
        if (entry.TryGetComponent(out WikiEnemyListItem enemy))
        {
            ALRARO.VeldaRia.StaticDataQuest quest = DataStoreQuest.GetWikiQuest(enemy.Enemy);
            if (QuestSystem.Instance.CanCollectReward(quest))
            {
                enemy.BingMark.CreateInstance(quest);
            }
        }
        else if (entry.TryGetComponent(out WikiPerkGridItem perk))
        {
            ALRARO.VeldaRia.StaticDataQuest quest = DataStoreQuest.GetWikiQuest(perk.Perk);
            if (QuestSystem.Instance.CanCollectReward(quest))
            {
                perk.BingMark.CreateInstance(quest);
            }
        }
        else if (entry.TryGetComponent(out WikiPickGridItem pick))
        {
            ALRARO.VeldaRia.StaticDataQuest quest = DataStoreQuest.GetWikiQuest(pick.Food);
            if (QuestSystem.Instance.CanCollectReward(quest))
            {
                pick.BingMark.CreateInstance(quest);
            }
        }
    }
}
