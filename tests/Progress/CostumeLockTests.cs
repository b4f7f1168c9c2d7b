using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// The table's costume and persona locks: a costume's quest reveals its lock, its tokens open it
    /// and the worn costume's node acts; the second persona slot's pay button refuses a short balance;
    /// the quest requirements that count several things need each of them.
    /// </summary>
    public class CostumeLockTests
    {
        static int Tokens => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);

        static IQuestCondition Condition(string questKey) =>
            QuestSystem.Instance.GetQuestInstance(Resources.Load<StaticDataQuest>("StaticDataQuest/StaticDataQuest_" + questKey)).GetComponent<IQuestCondition>();

        /// <summary>
        /// The Sports costume: unrevealed until its quest's three stomps (on the lobby's scarecrow),
        /// then unlocked for its two tokens; worn, its node turns speed above 100 into critical rate.
        /// </summary>
        [Fact]
        public void StompsRevealTheSportsCostumeTokensOpenItAndItsNodeTurnsSpeedIntoCrit()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 45", "wait 60", "click IconControl 10", "wait 10");
            Assert.Equal(LockState.Unrevealed, LockUtil.GetLockState(Data.CostumeSports));
            Assert.Contains("[screen] QuestDescControl: quest_Costume_Sports", run.Log);
            Assert.False(Object.FindObjectOfType<CosplayPanel>().UnlockButtonGo.activeInHierarchy);

            // Jumps onto the scarecrow, bouncing on it; then back to the vendor.
            run.Input("hold D 10", "Space", "hold D 12", "wait 60", "Space", "wait 60", "hold A 150", "wait 30", "hold D 120", "wait 60");
            Assert.True(StatisticManager.Instance.GetRuntime<StatisticRuntimeHlbStomp>().GetHlbStompCount() >= 3);
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, 2);
            run.Input("click IconControl 10", "wait 10");
            Assert.Contains("[screen] UnlockLabel: Unlock (2 tokens)", run.Log);
            run.Input("click UnlockButton", "wait 120");
            Assert.Equal(0, Tokens);
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestSports));
            Assert.Equal(Data.CostumeSports, InventorySystem.Instance.PersonaSlots[0].Costume);
            Assert.True(PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Sports_1));

            AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierFineSpeed).SetModifier("test", 60);
            run.Input("wait 30");
            Assert.Equal(30, AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.CriticalRate).GetModifiedValue());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// The second persona slot (System_Persona2): its pay button shows at progress level 2, refuses
        /// two tokens of its three, and takes three.
        /// </summary>
        [Fact]
        public void TheSecondPersonaSlotIsPaidForOnceItsLevelIsReached()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 45", "wait 60");
            Assert.Contains("[screen] LabelQuestDesc: quest_System_Persona2", run.Log);
            Assert.Null(GameObject.Find("ButtonPayToken"));

            ProgressSystem.Instance.Level = 2;
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, 2);
            run.Input("hold A 60", "wait 30", "hold D 60", "wait 60", "click ButtonPayToken", "wait 60");
            Assert.False(LockSystem.Instance.IsUnlocked(Data.LockPersona2));
            Assert.Equal(2, Tokens);
            Assert.Contains(Object.FindObjectsOfType<BubbleItem>(), b => b.Tmp.text.Length > 0);

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, 3);
            run.Input("click ButtonPayToken", "wait 120");
            Assert.True(LockSystem.Instance.IsUnlocked(Data.LockPersona2));
            Assert.Equal(0, Tokens);
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestPersona2));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// Requirements over several counts need each: every weapon's time (Telecontrol), each kind's
        /// kills (LeiBian), the best stage's coins (Coin), both runs' locks (Run_Final1).
        /// </summary>
        [Fact]
        public void RequirementsOverSeveralCountsNeedEachOfThem()
        {
            using var run = new GameRun().ToLobby();
            var stats = StatisticManager.Instance;
            foreach (var weapon in new[] { "Axe", "Bow", "Cannon" })
            {
                stats.SetValue("weapontime_" + weapon, 60);
            }
            Assert.False(Condition("Costume_Telecontrol").IsFulfill());
            Assert.Equal(3, Condition("Costume_Telecontrol").GetProgress());
            stats.SetValue("weapontime_Qin", 60);
            Assert.True(Condition("Costume_Telecontrol").IsFulfill());

            stats.SetValue(StatisticRuntimeEnemy.GetKillSchema(Prefabs.Family("LeiHouer_Shoot")), 5);
            stats.SetValue(StatisticRuntimeEnemy.GetKillSchema(Prefabs.Family("DongYu_Lightning")), 2);
            Assert.False(Condition("Costume_LeiBian").IsFulfill());
            stats.SetValue(StatisticRuntimeEnemy.GetKillSchema(Prefabs.Family("DongYu_Lightning")), 3);
            Assert.True(Condition("Costume_LeiBian").IsFulfill());

            stats.SetValue("maxstagecoin", 49);
            Assert.False(Condition("Costume_Coin").IsFulfill());
            stats.SetValue("maxstagecoin", 50);
            Assert.True(Condition("Costume_Coin").IsFulfill());

            var runs = RunManager.Instance;
            LockSystem.Instance.Unlock(DataStoreLock.GetLock(runs.AllRunPath[1].AllRun[0]));
            Assert.False(Condition("Run_Final1").IsFulfill());
            LockSystem.Instance.Unlock(DataStoreLock.GetLock(runs.AllRunPath[2].AllRun[0]));
            Assert.True(Condition("Run_Final1").IsFulfill());
            Assert.True(LockSystem.Instance.IsEntityLocked(runs.FinalRun1));
        }
    }
}
