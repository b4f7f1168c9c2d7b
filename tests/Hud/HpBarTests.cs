using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Hud
{
    /// <summary>
    /// The hp bars in a boss fight: the hero's in the HUD, the boss's (opened by its hello) and the one
    /// over its head.
    /// </summary>
    public class HpBarTests
    {
        [Fact]
        public void TheHerosAndTheBossesBarsFollowTheirHp()
        {
            using var run = new GameRun().ToLobby();
            var hpBar = Object.FindObjectOfType<UiHpBar>();
            Assert.Equal(1f, hpBar.FrontFill);
            run.Input("debug Boss");
            // The draws from here on are the same, however many strange adventures the run's levels shuffled.
            UnityEngine.Random.InitState(1);
            run.Input("wait 400");

            var bossBars = Object.FindObjectsOfType<BossBars>(true).Single(b => b.transform.root.gameObject.activeSelf);
            Assert.True(bossBars.gameObject.activeSelf);
            Assert.Equal("enemy_DongYuBoss", bossBars.TextControl.text);
            // The boss's touch has hurt the hero.
            var hero = BattleLogic.Instance.HuangLaoBing.AcHp;
            Assert.True(hero.CurrentHp < hero.MaxHp);
            Assert.Equal((float)hero.CurrentHp / hero.MaxHp, hpBar.FrontFill, 3);

            // A stomp: the boss's fill falls at once, its middle fill after a pause.
            var boss = Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.IsBoss);
            var bossHp = boss.GetComponent<ActorComponentHp>();
            int before = bossHp.CurrentHp;
            BattleLogic.Instance.HuangLaoBing.transform.position = boss.transform.position + Vector3.up * 2.5f;
            for (int i = 0; i < 60 && bossHp.CurrentHp == before; i++) run.Input("wait 1");
            Assert.True(bossHp.CurrentHp < before);
            run.Input("wait 2");
            float width = ((RectTransform)bossBars.transform).sizeDelta.x;
            Assert.Equal(bossHp.HpRatio01 * width, bossBars.FillTransform.sizeDelta.x, 3);
            Assert.True(bossBars.MiddleTransform.sizeDelta.x > bossBars.FillTransform.sizeDelta.x);
            var overHead = boss.GetComponentInChildren<ActorBarsHpRoot>();
            Assert.True(overHead.Root.activeSelf);
            Assert.Equal(bossHp.HpRatio01, overHead.HpFill.fillAmount, 3);
            run.Input("wait 120");
            Assert.Equal(bossBars.FillTransform.sizeDelta.x, bossBars.MiddleTransform.sizeDelta.x, 3);

            // Its bye closes its bar.
            Run.RunTests.StompAll(run);
            run.Input("wait 600");
            Assert.False(bossBars.gameObject.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
