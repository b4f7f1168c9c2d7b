using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The wiki quests of the registered perks and foods that the game's quest table names
        /// (Acquire_&lt;perk key&gt;, Consume_&lt;food key&gt;): each done once the perk is acquired or the
        /// food eaten, worth 20 bing, as the scarecrow's.
        /// </summary>
        public static void RegisterWikiQuests()
        {
            foreach (var perk in Resources.LoadAll<StaticDataPerk>("StaticDataPerk"))
            {
                WikiQuest("Acquire_" + perk.PerkKey)?.AddComponent<RlQuestRequireAcquirePerk>().Target = perk;
            }
            foreach (var food in Resources.LoadAll<StaticDataPick>("StaticDataPick"))
            {
                WikiQuest("Consume_" + food.PickKey)?.AddComponent<RlQuestRequireConsumeFood>().Target = food;
            }
        }

        static GameObject WikiQuest(string key)
        {
            var id = typeof(StaticDataPkQuest).GetField(key);
            if (id == null)
            {
                return null;
            }
            var logic = QuestLogic(key);
            logic.AddComponent<RlQuestRewardBing>().RewardBingAmount = 20;
            Quest("StaticDataQuest/Wiki", (int)id.GetValue(null), key, logic);
            return logic;
        }
    }
}
