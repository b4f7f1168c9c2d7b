using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// The Wb challenge node: its waves fight as usual; after a third of the wave's kills the
    /// challenge hero (DaKui) joins as a WbTribe enemy, its brain turning the gamepad's buttons into
    /// its axe throw; killed it drops its hero's pick and the token.
    /// </summary>
    public class WbChallengeTests
    {
        static ActorComponentEnemy[] Enemies(EnemyManager.WhoCreateTypeEnum who) =>
            Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e.WhoCreateType == who && e.GetComponent<ActorComponentHp>().CurrentHp > 0).ToArray();

        /// <summary>Kills the enemy with a hit on its hurt box, wherever it stands on the random terrain.</summary>
        static void Kill(GameRun run, ActorComponentEnemy enemy)
        {
            for (int i = 0; i < 5 && enemy && enemy.GetComponent<ActorComponentHp>().CurrentHp > 0; i++)
            {
                enemy.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(enemy.GetComponent<ActorComponentHp>().CurrentHp));
                run.Input("wait 30");
            }
        }

        [Fact]
        public void TheChallengerJoinsAfterAThirdOfTheKillsThrowsItsAxeAndDropsItsRewards()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["WbChallenge"].DebugStart();
            run.Input("wait 400");
            var node = RunManager.Instance.GetCurrentMapNode();
            Assert.Equal(MapSideNodeType.WbChallenge, node.SideNodeType);
            Assert.Same(Start.Data.WbDaKuiHero, node.WbChallengeHero);
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            var wave = Enemies(EnemyManager.WhoCreateTypeEnum.WaveTribe);
            Assert.Equal(2, wave.Length);
            Game.Tests.Run.RunTests.StillEnemies();
            Assert.Empty(Enemies(EnemyManager.WhoCreateTypeEnum.WbTribe));

            // A third of two kills, rounded up: the first wave kill brings the challenger.
            Kill(run, wave[0]);
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(0, 2, 0);
            for (int i = 0; i < 10 && Enemies(EnemyManager.WhoCreateTypeEnum.WbTribe).Length == 0; i++)
            {
                run.Input("wait 30");
            }
            var dakui = Assert.Single(Enemies(EnemyManager.WhoCreateTypeEnum.WbTribe));
            Assert.Same(Start.Prefabs.WbDaKui, dakui.EnemyData);

            // Born (3 s), its helper presses the throw button: the axe flies at the hero, then is recalled.
            run.Input("wait 290");
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
            var fsm = dakui.GetComponentInChildren<PlayMakerFSM>();
            Assert.Equal("Hold", fsm.ActiveStateName);
            Assert.Single(Object.FindObjectsOfType<WbDaiKuiAxe>());
            Assert.Contains(run.Log, l => l.Contains("PostEvent 1533880333"));
            var states = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 300; i++)
            {
                run.Input("wait 1");
                if (states.LastOrDefault() != fsm.ActiveStateName) states.Add(fsm.ActiveStateName);
            }
            // The axe hurt the hero; recalled, it was caught (Wait, then back to Idle) and thrown again.
            var heroHp = BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHp>();
            Assert.True(heroHp.CurrentHp < heroHp.MaxHp);
            Assert.Equal(new[] { "Hold", "Wait", "Throw", "Hold" }, states.Take(4));

            // An axe that is gone by the recall counts as caught: no recall of it, and the next throw.
            AlraroPool.Despawn(Object.FindObjectsOfType<WbDaiKuiAxe>().Single().gameObject);
            states.Clear();
            for (int i = 0; i < 300; i++)
            {
                run.Input("wait 1");
                if (states.LastOrDefault() != fsm.ActiveStateName) states.Add(fsm.ActiveStateName);
            }
            Assert.Equal(new[] { "Hold", "Throw", "Hold" }, states.Take(3));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));

            Kill(run, dakui);
            run.Input("wait 30");
            // Its hero's pick and the token dropped at its death.
            var picks = Object.FindObjectsOfType<PickItem>(true).Where(p => p.Pick).Select(p => p.Pick.PickKey).ToArray();
            Assert.Contains("ElementDk", picks);
            Assert.Contains("Token", picks);
            // And the container of DaKui's tavern perk.
            Assert.Contains("Perk", picks);
            // It scores the progress panel's hero rule, not the enemy rule.
            Assert.Equal(1, ProgressSystem.Instance.Counters().Single(c => c.TextKey == "progress_rule_hero").Count);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }

        /// <summary>
        /// Only wave kills count toward the challenger: a grunt made otherwise (by a create logic)
        /// dies without bringing it; the next wave kill does.
        /// </summary>
        [Fact]
        public void OnlyWaveKillsBringTheChallenger()
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["WbChallenge"].DebugStart();
            run.Input("wait 400");
            var other = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.CreateLogic, Start.Prefabs.EnemyData, new Vector2(-6, 1.2f), Quaternion.identity, false);
            // The wave, tough enough to outlive the fight's chance hits until it is killed.
            foreach (var grunt in Enemies(EnemyManager.WhoCreateTypeEnum.WaveTribe))
            {
                grunt.GetComponent<ActorComponentHp>().ManuallySetCurrentHp(5000);
            }
            run.Input("wait 200");
            Kill(run, other);
            BattleLogic.Instance.HuangLaoBing.transform.position = new Vector3(0, 2, 0);
            run.Input("wait 120");
            Assert.Equal(0, other.GetComponent<ActorComponentHp>().CurrentHp);
            Assert.Empty(Enemies(EnemyManager.WhoCreateTypeEnum.WbTribe));

            Kill(run, Enemies(EnemyManager.WhoCreateTypeEnum.WaveTribe)[0]);
            run.Input("wait 120");
            Assert.Single(Enemies(EnemyManager.WhoCreateTypeEnum.WbTribe));
        }

        /// <summary>
        /// StepGenerator offers the Wb challenge side node from the third step (index 2) on, and only
        /// while the run's shuffled challenger list has heroes left ("WbChallenge" is no progress
        /// reward here, so it is unlocked).
        /// </summary>
        [Theory]
        [InlineData(1, false, false)]
        [InlineData(2, false, true)]
        [InlineData(2, true, false)]
        public void StepGeneratorOffersTheChallengeFromTheThirdStep(int stepIndex, bool emptyList, bool offered)
        {
            using var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["WbChallenge"].DebugStart();
            run.Input("wait 60");
            if (emptyList)
            {
                RunManager.Instance.CurrentRun.WbChallengeShuffledList.Clear();
            }
            var seen = Enumerable.Range(0, 40).SelectMany(_ => StepGenerator.GenerateStepData(stepIndex, new System.Collections.Generic.List<RuntimeStep>(),
                new System.Collections.Generic.List<RuntimeMapNode>(), null, 9, false)).Select(n => n.Side).ToList();
            Assert.Equal(offered, seen.Contains(MapSideNodeType.WbChallenge));
        }

        /// <summary>
        /// A person's runs by the start's commands, each on its own draws (seeds known to offer it,
        /// with the waves kept to the grunt): the first level has a third step before its boss, which
        /// offers a challenge node. Taken, its challenger (from the run's shuffled heroes, one other
        /// than DaKui) joins the fight and falls to the spear.
        /// </summary>
        [Fact]
        public void APersonsRunMeetsAChallengerAtTheThirdStep()
        {
            // Seed 1 meets a challenger other than DaKui (the draws shift as the vendors' decks grow).
            foreach (int seed in new[] { 1 })
            {
                using var run = new GameRun().Holding("Qiang").ToLobby().GruntWaves();
                run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120");
                Random.InitState(seed);
                var fallen = new System.Collections.Generic.List<StaticDataEnemy>();
                EventChannelBus.Lib.OnEnemyDied.AddListener(c =>
                {
                    var enemy = c.GetFirstParaValue<ActorComponentEnemy>();
                    if (enemy.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WbTribe) fallen.Add(enemy.EnemyData);
                });
                RuntimeMapNode node = null;
                for (int step = 0; step < 3; step++)
                {
                    var nodes = Object.FindObjectsOfType<_VeldaRia.Scripts.MapNodeController>().ToList();
                    int pick = nodes.FindIndex(n => n.MapNode.StepIndex == step && n.MapNode.SideNodeType == MapSideNodeType.WbChallenge);
                    run.Input(pick < 0 ? "click MapNode" : "click MapNode " + pick, "wait 400");
                    node = RunManager.Instance.GetCurrentMapNode();
                    Game.Tests.Run.PersonRunTests.Fight(run);
                    run.Input("wait 300");
                    if (step < 2)
                    {
                        Game.Tests.Run.PersonRunTests.WalkTo(run, FriendManager.Instance.GetFriend(FriendType.MapMan).FriendPawn.transform.position.x);
                        run.Input("wait 60");
                    }
                }
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
                Assert.Equal(2, node.StepIndex);
                if (node.SideNodeType != MapSideNodeType.WbChallenge || node.WbChallengeHero == Start.Data.WbDaKuiHero)
                {
                    continue;
                }
                Assert.Equal(new[] { node.WbChallengeHero.Tribe.Enemy }, fallen);
                return;
            }
            Assert.Fail("no run met a challenger other than DaKui");
        }
    }
}
