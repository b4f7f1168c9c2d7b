/*
 * For each listed quest, in array order, fetches its live instance from QuestSystem and runs the
 * RlTriggerQuestComplete component found on it.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlManuallyTriggerQuest : MonoBehaviour
{
    public StaticDataQuest[] Quests;

    public void Execute()
    {
        foreach (StaticDataQuest quest in Quests)
        {
            GameObject questInstance = QuestSystem.Instance.GetQuestInstance(quest);

            RlTriggerQuestComplete rc = questInstance.GetComponent<RlTriggerQuestComplete>();

            rc.Execute();
        }
    }
}
