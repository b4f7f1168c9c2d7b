using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Picks
{
    /// <summary>
    /// A bing pick dropped above the hero (as a combo's end drops them) falls, touches him and is
    /// collected: the bing amount goes up and is kept in the save for the next launch.
    /// </summary>
    public class PickTests
    {
        static int Bing => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing);

        [Fact]
        public void APickTouchedByTheHeroAddsItsMoneyWhichIsSaved()
        {
            using var run = new GameRun().ToLobby();
            int before = Bing;
            var hero = BattleLogic.Instance.HuangLaoBing.transform.position;
            var pick = DataStorePick.GetPick(StaticDataPkPick.Bing);

            var near = PickSystem.Instance.SpawnPick(pick, hero + Vector3.up * 2);
            var far = PickSystem.Instance.SpawnPick(pick, hero + new Vector3(10, 2, 0));
            run.Input("wait 120");
            Assert.Equal(before + 1, Bing);
            Assert.False(near.gameObject.activeInHierarchy);
            Assert.True(far.gameObject.activeInHierarchy);

            HySaveSystem.Instance.SaveCurrentData();
            run.Relaunch().ToLobby();
            Assert.Equal(before + 1, Bing);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
