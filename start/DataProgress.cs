using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The lobby's progression data: three long bars (Unsatisfactory, WishHealth, and HaveStrength behind the lock LongBar_1 whose quest is
    /// met from the start), the Execute costume, a wiki quest for the scarecrow, and three progress tiers (the second
    /// grants the market stall).
    /// </summary>
    public static partial class Data
    {
        public static StaticDataLongBar BarHp, BarAttack, BarReroll;
        public static StaticDataLock LockAttack;
        public static StaticDataQuest QuestUnlockAttack, QuestWikiScarecrow;
        public static StaticDataEnemy QuestWikiScarecrowTarget;
        public static StaticDataCostume CostumeExecute, CostumeDongYu;
        public static StaticDataQuest QuestAchievement;

        static void RegisterProgress()
        {
            BarHp = LongBar(StaticDataPkLongBar.WishHealth, new[] { 5, 8, 12 }, 1);
            BarAttack = LongBar(StaticDataPkLongBar.HaveStrength, new[] { 10, 20 }, 2);
            // Unsatisfactory: its buff is the item shop's reroll charge (LongBarUnsatisfactory), one a level.
            BarReroll = LongBar(StaticDataPkLongBar.Unsatisfactory, new[] { 2 }, 0);

            LockAttack = Asset<StaticDataLock>("StaticDataLock", "LongBar_1");
            LockAttack.Id = StaticDataPkLock.LongBar_1;
            LockAttack.LockKey = "LongBar_1";
            LockAttack.CostToken = 0;
            LockAttack.RelatedEntity = new Object[] { BarAttack };

            // Unlocking the attack bar: its condition (hurt at least 0 times) holds from the start.
            var unlock = QuestLogic("LongBar_1");
            unlock.AddComponent<RlQuestRequireHlbGotHurt>().RequireHurtCount = 0;
            unlock.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = LockAttack;
            QuestUnlockAttack = Quest("StaticDataQuest", StaticDataPkQuest.LongBar_1, "LongBar_1", unlock);
            RegisterLongBars();

            // A second costume: the Execute costume, whose perk (Costume_Execute_1) is the automatic execute (tiers and lock: RegisterCostumes).
            CostumeExecute = Costume(StaticDataPkCostume.Execute, 1);

            // The DongYu costume: locked (2 tokens, its quest met from the start), three levels a token each.
            var dongYuLock = Asset<StaticDataLock>("StaticDataLock", "Costume_DongYu");
            dongYuLock.Id = StaticDataPkLock.Costume_DongYu;
            dongYuLock.LockKey = "Costume_DongYu";
            dongYuLock.CostToken = 2;
            var dongYuQuest = QuestLogic("Costume_DongYu");
            dongYuQuest.AddComponent<RlQuestRequireHlbGotHurt>().RequireHurtCount = 0;
            dongYuQuest.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = dongYuLock;
            Quest("StaticDataQuest", StaticDataPkQuest.Costume_DongYu, "Costume_DongYu", dongYuQuest);
            CostumeDongYu = Costume(StaticDataPkCostume.DongYu, 3);
            CostumeDongYu.LevelEntries = new StaticDataCostume.LevelEntry[3];
            for (int i = 0; i < 3; i++)
            {
                CostumeDongYu.LevelEntries[i] = new StaticDataCostume.LevelEntry
                {
                    Perk = DataStorePerkAsset(StaticDataPkPerk.Costume_DongYu_1 + i),
                    UpgradeDescKey = "costume_DongYu_level" + (i + 1),
                    UpgradeCostToken = 1,
                };
            }
            dongYuLock.RelatedEntity = new Object[] { CostumeDongYu };
            RegisterCostumes();

            // Progress tiers: the second one's reward key opens the market stall.
            Tier("Tier1", "Progress_1", 10);
            Tier("Tier2", "MarketStall", 20);
            Tier("Tier3", "Progress_3", 30);
        }

        /// <summary>
        /// A long bar and its buff's runtime logic (RlUpgradeValue, +10 a level); the buff is the
        /// game's LongBar&lt;key&gt; entry.
        /// </summary>
        static StaticDataLongBar LongBar(int id, int[] prices, int order)
        {
            string key = KeyOf(typeof(StaticDataPkLongBar), id);
            var logic = Prefabs.ProgressPrefab("RuntimeLogicBuff_LongBar" + key);
            var upgrade = logic.AddComponent<RlUpgradeValue>();
            upgrade.TextTemplate = "+{0}";
            upgrade.DeltaValue = 10;
            upgrade.OnChange = new UnityEngine.Events.UnityEvent();
            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_LongBar" + key);
            buff.RuntimeLogic = logic;
            buff.ShowIcon = false;
            buff.SfxOnAdd = new AK.Wwise.Event();

            var bar = Asset<StaticDataLongBar>("StaticDataLongBar", key);
            bar.Id = id;
            bar.LongBarKey = key;
            bar.DisplayOrder = order;
            bar.TitleKey = "longbar_" + key;
            bar.DescKey = "longbar_" + key + "_desc";
            bar.BuffToBeAdd = buff;
            bar.PriceByLevel = prices;
            return bar;
        }

        /// <summary>
        /// The scarecrow's wiki entry (number 1) and quest (20 bing once one is killed) and an
        /// achievement quest (three killed), made with the lobby stage that
        /// holds the scarecrow's data.
        /// </summary>
        public static void RegisterScarecrowQuests(StaticDataEnemy scarecrow)
        {
            scarecrow.ShowEnemyInWiki = true;
            scarecrow.WikiNumber = 1;
            var kill = QuestLogic("Kill_Scarecrow");
            kill.AddComponent<RlQuestRequireStatisticKillEnemy>().Target = scarecrow;
            kill.AddComponent<RlQuestRewardBing>().RewardBingAmount = 20;
            QuestWikiScarecrowTarget = scarecrow;

            // An achievement for three scarecrows: the kill count's change completes it at once.
            var achievement = QuestLogic("Achievement_Boring");
            var onKill = achievement.AddComponent<RlEventStatisticChanged>();
            onKill.Schemas = new[] { StatisticRuntimeEnemy.GetKillSchema(scarecrow) };
            onKill.Next = new UnityEngine.Events.UnityEvent();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(onKill.Next, achievement.AddComponent<RlTriggerQuestComplete>().Execute);
            var kills = achievement.AddComponent<RlQuestRequireStatisticKillEnemy>();
            kills.Target = scarecrow;
            kills.RequireKillAmount = 3;
            achievement.AddComponent<RlQuestRewardSteamAchievement>().APIName = "ACH_SCARECROW_3";
            QuestAchievement = Quest("StaticDataQuest", StaticDataPkQuest.Achievement_Boring, "Achievement_Boring", achievement);

            QuestWikiScarecrow = Quest("StaticDataQuest/Wiki", StaticDataPkQuest.Kill_Scarecrow, "Kill_Scarecrow", kill);
        }

        /// <summary>The costume of this id (StaticDataPkCostume) with its texts, shown in this order.</summary>
        static StaticDataCostume Costume(int id, int order)
        {
            string key = KeyOf(typeof(StaticDataPkCostume), id);
            var costume = Asset<StaticDataCostume>("StaticDataCostume", key);
            costume.Id = id;
            costume.CostumeKey = key;
            costume.DisplayOrder = order;
            costume.TitleKey = "costume_" + key;
            costume.DescKey = "costume_" + key + "_desc";
            return costume;
        }

        static StaticDataPerk DataStorePerkAsset(int id) => Resources.Load<StaticDataPerk>("StaticDataPerk/StaticDataPerk_" + KeyOf(typeof(StaticDataPkPerk), id));

        static GameObject QuestLogic(string key) => Prefabs.ProgressPrefab("RuntimeLogicQuest_" + key);

        static StaticDataQuest Quest(string folder, int id, string key, GameObject logic)
        {
            var quest = Asset<StaticDataQuest>(folder, key);
            quest.Id = id;
            quest.QuestKey = key;
            quest.DescKey = "quest_" + key;
            quest.RuntimeLogic = logic;
            return quest;
        }

        static void Tier(string key, string reward, int experience)
        {
            var tier = Asset<StaticDataProgress>("StaticDataProgress", key);
            tier.ProgressKey = key;
            tier.TitleKey = "progress_" + key;
            tier.RewardKey = reward;
            tier.RewardType = "Stall";
            tier.ExperienceDelta = experience;
        }
    }
}
