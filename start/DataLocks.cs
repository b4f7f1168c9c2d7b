using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The run and weapon locks of the table with their quests: the runs' quests (collected at the gate
    /// once met) ask for a boss killed or other runs unlocked; the weapons' quests a progress level
    /// (0 to the three tiers' 3), their locks the tokens SlotStoreV1 refunds for them. Run_Mountain2,
    /// Run_Sea1 and Run_Sea2 have no run in the start's paths and lock nothing.
    /// </summary>
    public static partial class Data
    {
        static void LockRuns(RunManager runs, HyTheme gobi)
        {
            var forest = runs.AllRunPath[0].AllRun[0].AllWrapper[0].Theme;
            var gobi2 = Resources.Load<StaticDataLock>("StaticDataLock/StaticDataLock_Run_Gobi2");
            var mountain = runs.AllRunPath[2].AllRun[0];
            KillQuest(gobi2, StaticDataPkQuest.Run_Gobi2, forest);
            var mountain1 = NewLock(StaticDataPkLock.Run_Mountain1, mountain);
            KillQuest(mountain1, StaticDataPkQuest.Run_Mountain1, gobi);
            UnlockQuest(NewLock(StaticDataPkLock.Run_Mountain2, null), StaticDataPkQuest.Run_Mountain2, mountain1);
            var sea1 = NewLock(StaticDataPkLock.Run_Sea1, null);
            KillQuest(sea1, StaticDataPkQuest.Run_Sea1, mountain.AllWrapper[0].Theme);
            UnlockQuest(NewLock(StaticDataPkLock.Run_Sea2, null), StaticDataPkQuest.Run_Sea2, sea1);
            var final1 = NewLock(StaticDataPkLock.Run_Final1, runs.FinalRun1);
            UnlockQuest(final1, StaticDataPkQuest.Run_Final1, gobi2, mountain1);
            UnlockQuest(NewLock(StaticDataPkLock.Run_Final2, runs.FinalRun2), StaticDataPkQuest.Run_Final2, final1);
            AimCostumeQuests(gobi);
        }

        /// <summary>The weapon locks Weapon_1..4 on the spear, cannon, axe and qin.</summary>
        public static void LockWeapons()
        {
            string[] keys = { "Qiang", "Cannon", "Axe", "Qin" };
            int[] tokens = { 1, 5, 5, 7 };
            for (int i = 0; i < 4; i++)
            {
                var weapon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_" + keys[i]);
                var lockData = NewLock(StaticDataPkLock.Weapon_1_Qiang + i, weapon);
                lockData.CostToken = tokens[i];
                LockQuest(lockData, lockData.LockKey, StaticDataPkQuest.Weapon_1_Qiang + i).AddComponent<RlQuestRequireProgress>().RequireLevel = i;
            }
        }

        static StaticDataLock NewLock(int id, Object entity)
        {
            string key = KeyOf(typeof(StaticDataPkLock), id);
            var lockData = Asset<StaticDataLock>("StaticDataLock", key);
            lockData.Id = id;
            lockData.LockKey = key;
            lockData.RelatedEntity = entity ? new[] { entity } : new Object[0];
            return lockData;
        }

        /// <summary>The lock's quest (key and id of the quest table), whose reward unlocks it; returns its logic.</summary>
        static GameObject LockQuest(StaticDataLock lockData, string key, int id)
        {
            var logic = QuestLogic(key);
            logic.AddComponent<RlQuestRewardUnlock>().ToBeUnlock = lockData;
            Quest("StaticDataQuest", id, key, logic);
            return logic;
        }

        /// <summary>The lock's quest: this theme's boss killed once.</summary>
        static void KillQuest(StaticDataLock lockData, int id, HyTheme theme) =>
            LockQuest(lockData, lockData.LockKey, id).AddComponent<RlQuestRequireStatisticKillEnemy>().Target = theme.BossAdventures.TribePairs[0].AllTribes[0].Tribe.Enemy;

        /// <summary>The lock's quest: these locks opened first.</summary>
        static void UnlockQuest(StaticDataLock lockData, int id, params StaticDataLock[] first) =>
            LockQuest(lockData, lockData.LockKey, id).AddComponent<RlQuestRequireUnlock>().RequireLocks = first;
    }
}
