using System.Linq;
using Xunit;

namespace Game.Tests.Progress
{
    /// <summary>
    /// Statistics: play time and the worn weapon's time are counted each second of game time, deaths by
    /// their event, and all of it is saved; the run timer's show option is kept.
    /// </summary>
    public class StatisticsTests
    {
        [Fact]
        public void TimeAndEventsAreCountedAndSaved()
        {
            using var run = new GameRun().ToLobby();
            var statistics = StatisticManager.Instance;
            int playTime = statistics.GetRuntime<StatisticRuntimePlayTime>().GetPlayTime();
            run.Input("wait 190");
            Assert.InRange(statistics.GetRuntime<StatisticRuntimePlayTime>().GetPlayTime() - playTime, 3, 4);
            int weaponTime = statistics.GetRuntime<StatisticRuntimeWeapon>().GetWeaponTime(InventorySystem.Instance.CurrentWeapon);
            Assert.True(weaponTime >= 3, "weapon time " + weaponTime);

            // The hero's death event, as HuangLaoBing raises it.
            EventChannelBus.Lib.OnHlbDied.Trigger();
            Assert.Equal(1, statistics.GetValue("HlbDie"));
            int saved = statistics.GetRuntime<StatisticRuntimePlayTime>().GetPlayTime();
            HySaveSystem.Instance.SaveCurrentData();

            BestTimeRecorder.Instance.Visible = false;
            run.Relaunch().ToLobby();
            Assert.True(StatisticManager.Instance.GetRuntime<StatisticRuntimePlayTime>().GetPlayTime() >= saved);
            Assert.Equal(1, StatisticManager.Instance.GetValue("HlbDie"));
            Assert.False(BestTimeRecorder.Instance.Visible);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
