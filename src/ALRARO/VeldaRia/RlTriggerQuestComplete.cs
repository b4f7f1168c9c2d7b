/*
 * Collects the reward of the quest tied to this GameObject. It does nothing when no quest is found
 * or when QuestSystem says the reward cannot be collected.
 */
using UnityEngine;
using ALRAROTools.Runtime;

namespace ALRARO.VeldaRia
{
    public class RlTriggerQuestComplete : MonoBehaviour
    {
        public void Execute()
        {
            StaticDataQuest quest = QuestSystem.Instance.GetQuestByInstance(gameObject);
            if (!quest)
            {
                return;
            }

            if (!QuestSystem.Instance.CanCollectReward(quest))
            {
                return;
            }

            QuestSystem.Instance.CollectReward(quest);
        }
    }
}
