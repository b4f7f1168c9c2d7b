using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The spear's shot (J) and the hat (L) in the lobby. With whole qi the shot is a volley whose
    /// bullets fly at the aim and hit the scarecrow; each hit pops up its damage and fills the stagger,
    /// which opens the execute window; the scarecrow's lock keeps its hp until it is executed. The hat
    /// flies out, hits, stays, then comes back to the hero. The stab (K) dashes; the HUD shows its cool-down.
    /// </summary>
    public class SkillHitTests
    {
        // The hero stands clear of the vendors (a vendor's panel in reach keeps the skills from running)
        // and within the execute's reach of the scarecrow.
        internal static ActorComponentEnemy AimAtScarecrow(GameRun run)
        {
            var scarecrow = Object.FindObjectsOfType<ActorComponentEnemy>().Single();
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(2.2f, 0.5f, 0);
            InputFeed.MoveMouse(CameraManager.Instance.MainCam.WorldToScreenPoint(scarecrow.transform.position));
            run.Input("wait 30");
            return scarecrow;
        }

        [Fact]
        public void SpearVolleyHitsTheScarecrowPopsUpDamageAndOpensTheExecuteWindow()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
            var scarecrow = AimAtScarecrow(run);
            var stagger = scarecrow.GetComponent<ActorComponentNanShou>();
            BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponQiangReloading, out RlWeaponQiangReloading qi);
            Assert.Equal(2f, qi.CurrentQi);

            run.Input("J", "wait 60");

            Assert.Equal(3, run.Log.Count(l => l == "[screen] Text: 3.<size=70%>0"));
            Assert.True(qi.CurrentQi < 2f, "no qi spent");
            // The HUD's qi slots follow: the first full, the second filling again.
            var slots = Object.FindObjectsOfType<UiCdItem>().Where(i => i.transform.parent.GetComponent<UiQiang>()).ToArray();
            Assert.Equal(new[] { 1f, qi.CurrentQi - 1 }, slots.Select(i => i.Cover.fillAmount));
            Assert.True(stagger.IsNanShou, "no execute window at np " + stagger.CurrentNp);
            Assert.Equal(1000, stagger.AcHp.CurrentHp);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Fact]
        public void HatFliesOutHitsTheScarecrowStaysAndComesBack()
        {
            using var run = new GameRun().ToLobby();
            AimAtScarecrow(run);
            var hero = BattleLogic.Instance.HuangLaoBing;

            run.Input("L", "wait 40");
            var hat = Object.FindObjectsOfType<HuangHat>().Single();
            float x = hat.transform.position.x;
            Assert.True(x > 8, "the hat is at " + x);
            Assert.Contains("[screen] Text: 2.<size=70%>5", run.Log);
            run.Input("wait 60");
            Assert.Equal(x, hat.transform.position.x);
            run.Input("wait 120");
            Assert.Empty(Object.FindObjectsOfType<HuangHat>());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        [Fact]
        public void StabDashesAndTheHudSkillIconFollowsItsCoolDown()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby();
            AimAtScarecrow(run);
            var icon = Object.FindObjectsOfType<SkillIcon>().Single();
            Assert.True(icon.Icon.enabled, "the special skill's icon is hidden");
            Assert.Equal(0f, icon.Fill.fillAmount);

            run.Input("K", "wait 30");
            Assert.True(BattleLogic.Instance.HuangLaoBing.transform.position.x > 3, "no dash");
            Assert.True(icon.Fill.fillAmount > 0, "no cool-down shown");
            run.Input("wait 300");
            Assert.Equal(0f, icon.Fill.fillAmount);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
