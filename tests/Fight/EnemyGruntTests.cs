using System.Collections.Generic;
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The run's enemies fight through their brains, FSMs of the game's actions: a wave grunt walks
    /// in, finds the hero and hits him as he stands still; each family's rule (targeting, shooting,
    /// leaping, fleeing with its coins) as its actions work it out.
    /// </summary>
    public class EnemyGruntTests
    {
        static (ActorComponentEnemy, PlayMakerFSM) Put(StaticDataEnemy data, float x)
        {
            var enemy = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, data, new Vector2(x, 1), Quaternion.identity, false);
            return (enemy, enemy.GetComponentInChildren<PlayMakerFSM>(true));
        }

        /// <summary>The FSM's states in order, over the frames or until the condition holds.</summary>
        static List<string> Watch(GameRun run, PlayMakerFSM fsm, int frames, System.Func<bool> until)
        {
            var states = new List<string>();
            for (int i = 0; i < frames && !until(); i++)
            {
                run.Input("wait 1");
                if (fsm && fsm.ActiveStateName != "" && states.LastOrDefault() != fsm.ActiveStateName)
                {
                    states.Add(fsm.ActiveStateName);
                }
            }
            return states;
        }

        [Fact]
        public void AWaveGruntHurtsTheIdleHeroThroughItsFsm()
        {
            using var run = new GameRun().ToLobby().GruntWaves();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 200");
            var hero = BattleLogic.Instance.HuangLaoBing;
            var grunt = EnemyManager.Instance.GetCurrentCount(EnemyManager.WhoCreateTypeEnum.WaveTribe) > 0
                ? Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WaveTribe) : null;
            Assert.NotNull(grunt);
            var states = Watch(run, grunt.GetComponentInChildren<PlayMakerFSM>(true), 1200, () => hero.AcHp.CurrentHp < hero.AcHp.MaxHp);

            Assert.True(hero.AcHp.CurrentHp < hero.AcHp.MaxHp, string.Join(",", states));
            Assert.Equal(new[] { "Enter", "Find", "Move" }, states.Take(3));
            Assert.Contains("[screen] Text: 5.<size=70%>0", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// Targeting: from the hero's right, a melee DongYu's place lies past him (it dashes through
        /// him), a shooter's short of him; the vault king heads away from him.
        /// </summary>
        [Fact]
        public void MeleeKindsAimPastTheHeroShootersShortOfHimTheVaultKingRunsAway()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var (melee, meleeFsm) = Put(Start.Prefabs.Family("DongYu_Spear"), 2);
            var (shooter, shooterFsm) = Put(Start.Prefabs.Family("DongYu_SpellBullet"), 3);
            var (king, kingFsm) = Put(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.EnemyTypeEnemy_005), 0);
            Watch(run, meleeFsm, 600, () => meleeFsm.ActiveStateName == "Move" && shooterFsm.ActiveStateName == "Move");

            float heroX = hero.CenterPosition.x;
            Assert.True(meleeFsm.FsmVariables.GetFsmVector2("Target").Value.x < heroX);
            Assert.True(shooterFsm.FsmVariables.GetFsmVector2("Target").Value.x > heroX);
            Assert.Equal(Vector2.left, meleeFsm.FsmVariables.GetFsmVector2("Dir").Value);
            Assert.Equal("Flee", kingFsm.ActiveStateName);
            Assert.Equal(Vector2.right, kingFsm.FsmVariables.GetFsmVector2("Dir").Value);
            Assert.True(king.transform.position.x > 0.5f, king.transform.position.ToString());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// Shooting and leaping: a shooter's arc (ActionTickTryShootHlb) lands its bullet (100, shown
        /// halved) on the hero; a ninja's leap (ActionGetJumpSpeedTryJumpToHlb) carries its touch
        /// (1000, shown halved) onto him.
        /// </summary>
        [Theory]
        [InlineData("DongYu_Lightning", "Attack", "[screen] Text: 0.<size=70%>5")]
        [InlineData("Ninja", "Jump", "[screen] Text: 5.<size=70%>0")]
        public void ShotsAndLeapsReachTheHero(string kind, string attack, string popup)
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            var (_, fsm) = Put(Start.Prefabs.Family(kind), 3);
            var states = Watch(run, fsm, 900, () => hero.AcHp.CurrentHp < hero.AcHp.MaxHp);

            Assert.Contains(attack, states);
            Assert.True(hero.AcHp.CurrentHp < hero.AcHp.MaxHp, string.Join(",", states));
            Assert.Contains(popup, run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// The coins node's vault king dies with its coins, which burst out; the hero's pull draws
        /// those about him in and he picks them up.
        /// </summary>
        [Fact]
        public void TheVaultKingDropsItsCoinsAndTheHeroDrawsThemIn()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            var (king, _) = Put(DataStoreEnemy.GetEnemy(StaticDataPkEnemy.EnemyTypeEnemy_005), hero.transform.position.x + 1);
            run.Input("wait 30");
            Assert.Equal(30, king.DropCoin);
            int coins = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
            king.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(9999));
            run.Input("wait 300");

            Assert.False(king);
            Assert.True(MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi) > coins);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
