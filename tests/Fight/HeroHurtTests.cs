using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The hero hurt by an enemy's touch: knocked back into stun, protected from damage for a second,
    /// downed on landing, and back to fine with a jump.
    /// </summary>
    public class HeroHurtTests
    {
        [Fact]
        public void HurtStunsTheHeroWhoLandsDownAndJumpsBackToFine()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var (bandit, _) = EnemyBrainTests.PutBandit(-10);
            for (int i = 0; i < 600 && hero.AcHp.CurrentHp == hero.AcHp.MaxHp; i++)
            {
                run.Input("wait 1");
            }
            Assert.True(hero.IsInStunState(), "not stunned");
            // Knocked away from the bandit (on its left); its touches within the protection second do
            // no more damage.
            int hp = hero.AcHp.CurrentHp;
            float x = hero.transform.position.x;
            run.Input("wait 30");
            Assert.True(hero.transform.position.x > x + 0.5f, "no knock-back: " + x + " -> " + hero.transform.position.x);
            bandit.transform.position = hero.transform.position;
            run.Input("wait 20");
            Assert.Equal(hp, hero.AcHp.CurrentHp);
            Object.Destroy(bandit.gameObject);

            for (int i = 0; i < 300 && !hero.IsInDownState(); i++)
            {
                run.Input("wait 1");
            }
            Assert.True(hero.IsInDownState(), "not downed on landing");
            run.Input("Space", "wait 5");
            Assert.True(hero.IsInFineState(), "the jump did not bring the hero back to fine");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
