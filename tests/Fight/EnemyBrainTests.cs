using System.Collections.Generic;
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// An enemy whose brain is a PlayMaker FSM of the game's actions, put in the lobby: after its
    /// birth it waits, finds a tactical point by the hero, moves there and dashes at the hero; its
    /// touch hurts the hero (its damage number pops up).
    /// </summary>
    public class EnemyBrainTests
    {
        internal static (ActorComponentEnemy, PlayMakerFSM) PutBandit(float x)
        {
            var enemy = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, Start.Prefabs.Bandit,
                new Vector2(x, 1), Quaternion.identity, false);
            return (enemy, enemy.GetComponentInChildren<PlayMakerFSM>(true));
        }

        [Fact]
        public void BanditWaitsFindsMovesAttacksAndItsTouchHurtsTheHero()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var (bandit, fsm) = PutBandit(-10);

            var states = new List<string>();
            for (int i = 0; i < 600 && !states.Contains("Attack"); i++)
            {
                run.Input("wait 1");
                if (fsm.ActiveStateName != null && (states.Count == 0 || states[^1] != fsm.ActiveStateName))
                {
                    states.Add(fsm.ActiveStateName);
                }
            }

            Assert.Equal(new[] { "Wait", "Find", "Move", "Attack" }, states.Where(s => s != ""));
            Assert.True(bandit.transform.position.x > -6, "did not move: " + bandit.transform.position);
            Assert.Equal(hero.AcHp.MaxHp - 500, hero.AcHp.CurrentHp);
            Assert.Contains("[screen] Text: 5.<size=70%>0", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
