using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Diarrhea
{
    /// <summary>
    /// Foods raise the diarrhea value; at the threshold the hero's diarrhea runs, and the map and
    /// the shops read it.
    /// </summary>
    public class DiarrheaTests
    {
        [Fact]
        public void TwoBunsGiveTheHeroDiarrheaThatThrowsHimUpHurtsHimAndLeavesHisPoop()
        {
            using var run = new GameRun().ToLobby();
            var hlb = BattleLogic.Instance.HuangLaoBing;
            var diarrhea = DiarrheaSystem.Instance;
            var bun = DataStorePick.GetPick(StaticDataPkPick.Bun);
            // Two buns fall on him: 60 each, the second reaches the threshold.
            int hp = hlb.AcHp.CurrentHp;
            var first = PickSystem.Instance.SpawnPick(bun, hlb.transform.position + Vector3.up * 2);
            var second = PickSystem.Instance.SpawnPick(bun, hlb.transform.position + Vector3.up * 2.5f);
            run.Input("wait 120");
            Assert.True(diarrhea.IsDiarrheaing, first.transform.position + " " + second.transform.position + " " + hlb.transform.position + " " + diarrhea.CurrentDiarrheaValue);
            Assert.Equal(120, diarrhea.CurrentDiarrheaValue);
            Assert.True(hlb.AcHp.CurrentHp < hp, hp + " " + hlb.AcHp.CurrentHp);
            Assert.Contains(Object.FindObjectsOfType<PickItem>(), p => p.Pick.Id == StaticDataPkPick.HlbPoop);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheDiarrheaStartsOnlyOnCrossingTheThresholdAndTheShopsRefuseToSellMeanwhile()
        {
            using var run = new GameRun().ToLobby();
            var diarrhea = DiarrheaSystem.Instance;
            int starts = 0;
            diarrhea.OnStartDiarrhea.AddListener(() => starts++);
            // The value never goes below 0; only the crossing of 100 from below starts the diarrhea.
            diarrhea.ChangeDiarrheaValue(-20);
            Assert.Equal(0, diarrhea.CurrentDiarrheaValue);
            diarrhea.ChangeDiarrheaValue(99);
            Assert.Equal((false, 0), (diarrhea.IsDiarrheaing, starts));
            diarrhea.ChangeDiarrheaValue(1);
            diarrhea.ChangeDiarrheaValue(30);
            Assert.Equal((true, 1), (diarrhea.IsDiarrheaing, starts));
            run.Input("wait 60");

            // A shop's card refuses the purchase with the hero's bark, before the money is looked at.
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, 50);
            new GameObject("Card").AddComponent<PickCard>().TryPurchaseWithHuangBi();
            run.Input("wait 5");
            Assert.Equal(50, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi));
            Assert.Equal("Not now. My stomach hurts.", GameObject.Find("BubbleText(Clone)").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Back under the threshold the diarrhea is over; crossing again starts it again.
            diarrhea.ChangeDiarrheaValue(-100);
            diarrhea.ChangeDiarrheaValue(100);
            Assert.Equal((true, 2), (diarrhea.IsDiarrheaing, starts));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
