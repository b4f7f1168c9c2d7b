using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Hud
{
    /// <summary>
    /// The HUD's buff row: a shown buff the hero gets (the sturdy perk's 2 s speed buff) puts an icon
    /// there with its timer filling; when the buff runs out the icon goes.
    /// </summary>
    public class BuffWidgetTests
    {
        [Fact]
        public void AHeroBuffShowsAnIconWhileItLasts()
        {
            using var run = new GameRun().ToLobby();
            var widget = Object.FindObjectOfType<HlbBuffWidget>();
            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_Rts_MoveSpeedUp");
            BuffIcon[] Icons() => widget.GetComponentsInChildren<BuffIcon>().Where(i => i.Buff == buff).ToArray();
            Assert.Empty(Icons());

            PerkSystem.Instance.AcquirePerk(DataStorePerk.GetPerk(Start.Data.PerkSturdy));
            run.Input("wait 60");
            var icon = Assert.Single(Icons());
            Assert.InRange(icon.TimerControl.fillAmount, 0.4f, 0.6f);

            run.Input("wait 70");
            Assert.Empty(Icons());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
