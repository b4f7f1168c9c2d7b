using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The costumes of the table besides Hp, DongYu and Execute: each locked (its lock Costume_X, two
    /// tokens, and its quest Costume_X, whose condition is one of the game's quest requirements), with
    /// its three tiers Costume_X_1..3 (a token an upgrade); their logic: DataCostumeLogic.cs.
    /// The second persona slot's lock (System_Persona2, three tokens) opens at progress level 2.
    /// </summary>
    public static partial class Data
    {
        public static StaticDataCostume CostumeSports, CostumeLeiBian, CostumeHorseRider;
        public static StaticDataLock LockPersona2;
        public static StaticDataQuest QuestSports, QuestPersona2;

        static void RegisterCostumes()
        {
            CostumeLock(StaticDataPkCostume.Bing).AddComponent<RlQuestRequireBing>().RequireTotalAmount = 100;
            Schema(CostumeLock(StaticDataPkCostume.Can), "HlbSkillCan", 10);
            CostumeLock(StaticDataPkCostume.Charge).AddComponent<RlQuestRequireEnterStage>().RequireEnterCount = 3;
            Schema(CostumeLock(StaticDataPkCostume.Coin), "maxstagecoin", 50);
            CostumeLock(StaticDataPkCostume.Curse).AddComponent<RlQuestRequireHlbGotHurt>().RequireHurtCount = 20;
            CostumeLock(StaticDataPkCostume.HorseRider).AddComponent<RlQuestRequireStatisticKillEnemy>();
            CostumeLock(StaticDataPkCostume.LeiBian).AddComponent<RlQuestRequireStatisticKillEnemyV2>();
            CostumeLock(StaticDataPkCostume.Sports).AddComponent<RlQuestRequireHlbStomp>().RequireStompCount = 3;
            var telecontrol = CostumeLock(StaticDataPkCostume.Telecontrol).AddComponent<RlQuestRequireStatisticValueAllGreaterEqualThan>();
            telecontrol.Schemas = new[] { "weapontime_Axe", "weapontime_Bow", "weapontime_Cannon", "weapontime_Qin" };
            telecontrol.GreaterEqualThan = 60;
            var toad = CostumeLock(StaticDataPkCostume.Toad).AddComponent<RlQuestRequireConsumeFood>();
            toad.Target = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_Bun");
            toad.RequireConsumeCount = 5;
            // Execute: its tiers carry the automatic execute, wider a tier; its lock opens on a boss executed.
            Tiers(CostumeExecute, key => { var go = Prefabs.Blank(key); go.AddComponent<RlCostumeExecute>().RadiusMul = key.EndsWith("2") ? 1.25f : 1.5f; return go; });
            Schema(LockOf(CostumeExecute), "HlbExecuteBoss", 1);
            CostumeSports = Resources.Load<StaticDataCostume>("StaticDataCostume/StaticDataCostume_Sports");
            CostumeLeiBian = Resources.Load<StaticDataCostume>("StaticDataCostume/StaticDataCostume_LeiBian");
            CostumeHorseRider = Resources.Load<StaticDataCostume>("StaticDataCostume/StaticDataCostume_HorseRider");
            QuestSports = Resources.Load<StaticDataQuest>("StaticDataQuest/StaticDataQuest_Costume_Sports");

            LockPersona2 = Asset<StaticDataLock>("StaticDataLock", "System_Persona2");
            LockPersona2.Id = StaticDataPkLock.System_Persona2;
            LockPersona2.LockKey = "System_Persona2";
            LockPersona2.CostToken = 3;
            LockPersona2.RelatedEntity = new Object[0];
            var persona2 = QuestLogic("System_Persona2");
            persona2.AddComponent<RlQuestRequireProgress>().RequireLevel = 2;
            persona2.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = LockPersona2;
            QuestPersona2 = Quest("StaticDataQuest", StaticDataPkQuest.System_Persona2, "System_Persona2", persona2);
        }

        /// <summary>
        /// The costume of this id, shown after DongYu, with its three tiers and its lock; returns its
        /// quest's logic, which unlocks the lock and is given its condition by the caller.
        /// </summary>
        static GameObject CostumeLock(int id)
        {
            var costume = Costume(id, 4 + id);
            Tiers(costume, key => CostumeLogic(id, key));
            return LockOf(costume);
        }

        /// <summary>
        /// The costume's tiers Costume_X_1..3 (a token an upgrade): the perks already registered, or
        /// new ones with this logic.
        /// </summary>
        static void Tiers(StaticDataCostume costume, System.Func<string, GameObject> logic)
        {
            string key = costume.CostumeKey;
            int first = (int)typeof(StaticDataPkPerk).GetField("Costume_" + key + "_1").GetRawConstantValue();
            costume.LevelEntries = new StaticDataCostume.LevelEntry[3];
            for (int i = 0; i < 3; i++)
            {
                var perk = DataStorePerkAsset(first + i) ?? Perk(first + i, PerkType.Costume);
                if (!perk.RuntimeLogic)
                {
                    perk.RuntimeLogic = logic("PerkLogic_" + perk.PerkKey);
                }
                costume.LevelEntries[i] = new StaticDataCostume.LevelEntry { Perk = perk, UpgradeDescKey = "costume_" + key + "_level" + (i + 1), UpgradeCostToken = 1 };
            }
        }

        /// <summary>The costume's lock Costume_X (two tokens) and its quest; returns the quest's logic.</summary>
        static GameObject LockOf(StaticDataCostume costume)
        {
            string key = "Costume_" + costume.CostumeKey;
            var lockData = Asset<StaticDataLock>("StaticDataLock", key);
            lockData.Id = (int)typeof(StaticDataPkLock).GetField(key).GetRawConstantValue();
            lockData.LockKey = key;
            lockData.CostToken = 2;
            lockData.RelatedEntity = new Object[] { costume };
            var logic = QuestLogic(key);
            logic.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = lockData;
            Quest("StaticDataQuest", (int)typeof(StaticDataPkQuest).GetField(key).GetRawConstantValue(), key, logic);
            return logic;
        }

        static void Schema(GameObject quest, string schema, int atLeast)
        {
            var require = quest.AddComponent<RlQuestRequireStatisticValueGreaterEqualThan>();
            require.Schema = schema;
            require.GreaterEqualThan = atLeast;
        }

        /// <summary>
        /// The kill quests' enemies, built with the runs: the HorseRider costume's quest counts the
        /// HorseRider boss, the LeiBian costume's three of each lightning kind (LeiHouer_Shoot, DongYu_Lightning).
        /// </summary>
        static void AimCostumeQuests(HyTheme gobi)
        {
            QuestLogicOf("Costume_HorseRider").GetComponent<RlQuestRequireStatisticKillEnemy>().Target = gobi.BossAdventures.TribePairs[0].AllTribes[0].Tribe.Enemy;
            QuestLogicOf("Costume_LeiBian").GetComponent<RlQuestRequireStatisticKillEnemyV2>().AllWrapper = new[]
            {
                new RlQuestRequireStatisticKillEnemyV2.Wrapper { Target = Prefabs.Family("LeiHouer_Shoot"), RequireKillAmount = 3 },
                new RlQuestRequireStatisticKillEnemyV2.Wrapper { Target = Prefabs.Family("DongYu_Lightning"), RequireKillAmount = 3 },
            };
        }

        static GameObject QuestLogicOf(string key) => Resources.Load<StaticDataQuest>("StaticDataQuest/StaticDataQuest_" + key).RuntimeLogic;
    }
}
