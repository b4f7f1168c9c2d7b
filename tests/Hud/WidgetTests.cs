using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Hud
{
    /// <summary>
    /// The HUD's widgets: faded in once the game starts, showing only what is unlocked, and the auto
    /// execute widget that shows while the costume's automatic execute is switched off.
    /// </summary>
    public class WidgetTests
    {
        [Fact]
        public void TheHudFadesInAndItsAutoExecuteWidgetShowsWhileTheCostumesExecuteIsOff()
        {
            using var run = new GameRun().ToLobby();
            var widgets = HyUiWidgets.Instance;
            Assert.Equal(1f, widgets.GetComponent<CanvasGroup>().alpha);
            // The ult perks are unlocked (no progress tier holds them): the ult widget shows. The bottom bar takes the ink.
            Assert.True(widgets.UltUi.gameObject.activeSelf);
            Assert.Equal(AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.UiBottomImage), widgets.BottomBgImage.color);

            var auto = Object.FindObjectOfType<UiAutoExecuteWidget>();
            Assert.False(auto.RootGo.activeSelf);
            var perk = DataStorePerk.GetPerk(StaticDataPkPerk.Costume_Execute_1);
            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 2");
            Assert.False(auto.RootGo.activeSelf);
            run.Input("R", "wait 2");
            Assert.True(auto.RootGo.activeSelf);
            run.Input("R", "wait 2");
            Assert.False(auto.RootGo.activeSelf);
            run.Input("R", "wait 2");
            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 2");
            Assert.False(auto.RootGo.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
