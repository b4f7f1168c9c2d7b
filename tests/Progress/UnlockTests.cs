using System.Linq;
using ALRARO.VeldaRia;
using Start;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Unlocks and the long bar: the long bar vendor's lock tile, its quest and token cost, the bars'
    /// bing prices and levels, all saved.
    /// </summary>
    public class UnlockTests
    {
        // The hero walks from the lobby's spawn to the long bar vendor and stands until its panel opens.
        static readonly string[] ToLongBar = { "hold A 90", "wait 60" };

        [Fact]
        public void BuyingTheLockOpensTheBarAndStaysAfterRelaunch()
        {
            using var run = new GameRun().ToLobby();
            Assert.True(LockSystem.Instance.IsEntityLocked(Data.BarAttack));
            // Its quest's condition holds, so the lock shows its price; a bar without a lock is open.
            Assert.Equal(LockState.RevealedButLocked, LockUtil.GetLockState(Data.BarAttack));
            Assert.Equal(LockState.Normal, LockUtil.GetLockState(Data.BarHp));

            run.Input(ToLongBar).Input("click PayToUnlock", "wait 30");
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestUnlockAttack));
            Assert.False(LockSystem.Instance.IsEntityLocked(Data.BarAttack));
            Assert.Equal(LockState.Normal, LockUtil.GetLockState(Data.BarAttack));

            run.Relaunch().ToLobby();
            Assert.False(LockSystem.Instance.IsEntityLocked(Data.BarAttack));
            Assert.True(QuestSystem.Instance.IsCompleted(Data.QuestUnlockAttack));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Theory]
        [InlineData(1, false, 1)]
        [InlineData(3, true, 1)]
        public void TheLockChargesItsTokenCostOrRefuses(int tokens, bool unlocked, int tokensLeft)
        {
            using var run = new GameRun().Boot();
            Data.LockAttack.CostToken = 2;
            run.Input("Space", "wait 300");
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, tokens);

            run.Input(ToLongBar).Input("click PayToUnlock", "wait 30");
            Assert.Equal(unlocked, LockSystem.Instance.IsUnlocked(Data.LockAttack));
            Assert.Equal(tokensLeft, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token));
        }

        [Fact]
        public void RaisingABarChargesItsPriceAddsItsBuffAndRefundGivesAllBack()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 25);

            // The attack bar (prices 10, 20; the third bar open after Unsatisfactory and WishHealth) once
            // unlocked: the first step is paid, the second refused.
            run.Input(ToLongBar).Input("click PayToUnlock", "wait 30", "click Plus 2", "wait 5", "click Plus 2", "wait 5");
            Assert.Equal(1, LongBarSystem.Instance.GetLevel(Data.BarAttack));
            Assert.Equal(15, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(Data.BarAttack.BuffToBeAdd));
            Assert.Contains("[screen] LevelControl: 1/2", run.Log);

            run.Relaunch().ToLobby();
            Assert.Equal(1, LongBarSystem.Instance.GetLevel(Data.BarAttack));
            Assert.True(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(Data.BarAttack.BuffToBeAdd));

            run.Input(ToLongBar).Input("click ResetBars", "wait 5");
            Assert.Equal(0, LongBarSystem.Instance.GetLevel(Data.BarAttack));
            Assert.Equal(25, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.False(BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(Data.BarAttack.BuffToBeAdd));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
