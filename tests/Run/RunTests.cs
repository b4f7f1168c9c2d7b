using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
    public class RunTests
    {
        /// <summary>
        /// Stomps each live enemy as the code offers it: the hero drops onto it from just above,
        /// again while it lives (the grunts move about and fight back).
        /// </summary>
        internal static void StompAll(GameRun run)
        {
            // Again while the waves bring more.
            for (int wave = 0; wave < 10 && Object.FindObjectsOfType<ActorComponentEnemy>().Length > 0; wave++)
            {
                foreach (var enemy in Object.FindObjectsOfType<ActorComponentEnemy>())
                {
                    for (int i = 0; i < 80 && enemy && enemy.GetComponent<ActorComponentHp>().CurrentHp > 0; i++)
                    {
                        BattleLogic.Instance.HuangLaoBing.transform.position = enemy.transform.position + Vector3.up * 1.6f;
                        run.Input("wait 15");
                    }
                }
                run.Input("wait 60");
            }
        }

        /// <summary>
        /// Stops the live enemies' brains (ActorComponentPlayMaker.StopFsm) and their moves, for a
        /// check of another job in a fight: they stand still.
        /// </summary>
        internal static void StillEnemies()
        {
            foreach (var enemy in Object.FindObjectsOfType<ActorComponentPlayMaker>())
            {
                enemy.StopFsm();
                enemy.GetComponent<ActorComponentMovement>().SetVelocity(Vector2.zero);
            }
        }

        /// <summary>
        /// From the lobby: walk to the gate, pick the first run (the door opens, the map shows the
        /// first step), pick a node (the stage is laid out with its platforms, the wave spawns and
        /// the save is written), stomp the enemies: the stage clears, the next step is generated,
        /// the save is written again and the map friend stands ready.
        /// </summary>
        [Fact]
        public void GateToAClearedFirstNode()
        {
            using var run = new GameRun().ToLobby();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120");
            var current = RunManager.Instance.CurrentRun;
            Assert.Same(Start.Data.FirstRun, current.RunSO);
            Assert.Equal(2, current.AllLevel.Count);
            Assert.Contains(run.Log, l => l.Contains("PostEvent 2083656143 on LobbyGate"));
            Assert.Equal(2, Object.FindObjectsOfType<_VeldaRia.Scripts.MapNodeController>().Length);

            int saves = run.Log.Count(l => l.Contains("写入存档结束"));
            run.Input("click MapNode", "wait 400");
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            Assert.Equal(2, Object.FindObjectsOfType<Platform>().Length);
            Assert.Equal(2, EnemyManager.Instance.GetCurrentCount(EnemyManager.WhoCreateTypeEnum.WaveTribe));
            Assert.Equal(saves + 1, run.Log.Count(l => l.Contains("写入存档结束")));

            StompAll(run);
            run.Input("wait 600");
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.Equal(2, current.GetCurrentLevel().AllStep.Count);
            Assert.Equal(MapNodeState.DisabledPassed, current.GetCurrentLevel().PassedNodes.Single().State);
            Assert.Equal(saves + 2, run.Log.Count(l => l.Contains("写入存档结束")));
            Assert.True(FriendManager.Instance.GetFriend(FriendType.MapMan).FriendPawn.gameObject.activeInHierarchy);
            Assert.False(FriendManager.Instance.GetFriend(FriendType.Portal).FriendPawn.gameObject.activeInHierarchy);

            // The map friend at the stage's middle: its route map travels on to the next node.
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            run.Input(hero.position.x > 0 ? "hold A " + (int)(hero.position.x * 12) : "hold D " + (int)(-hero.position.x * 12), "wait 60", "click MapNode", "wait 400");
            Assert.DoesNotContain(run.Log, l => l.StartsWith("[input]"));
            Assert.Equal(1, current.GetCurrentLevel().CurrentStepIndex);
            Assert.True(BattleLogic.Instance.IsCombatStateFighting(), string.Join("\n", run.Errors.Take(3)));
            // The second step's fight: its grunts (a wave of three, or a strange adventure's) are out.
            Assert.False(EnemyManager.Instance.AllDone());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// The debug start enters a boss node of the first run's last level: the boss greets (the boss
        /// panel's hello), walks at its controller's stick and hurts by touch; stomped to death it
        /// bids farewell (the bye) and the stage clears.
        /// </summary>
        [Fact]
        public void DebugStartIntoTheBossNode()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug Boss");
            run.Input("wait 400");
            var current = RunManager.Instance.CurrentRun;
            Assert.True(current.IsInLastLevel());
            Assert.Equal(MapMainNodeType.Boss, RunManager.Instance.GetCurrentMapNode().MainNodeType);
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            var boss = Object.FindObjectsOfType<ActorComponentEnemy>().Single(e => e.EnemyData.IsBoss);
            Assert.Equal(1, EnemyManager.Instance.GetCurrentCount(EnemyManager.WhoCreateTypeEnum.BossAdventureTribe));
            Assert.Contains("[screen] BossEnterText1: enemy_DongYuBoss", run.Log);
            Assert.Equal("Fight", boss.GetComponentInChildren<PlayMakerFSM>().ActiveStateName);
            Assert.NotEqual(Vector2.zero, boss.GetComponent<ActorComponentGamepad>().LeftStick);

            StompAll(run);
            run.Input("wait 600");
            Assert.Contains(run.Log, l => l.Contains("OnBossBye"));
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// StepGenerator's main node types by step: two nodes of item, tavern and gold at the first
        /// step, drug joining from the second and gold leaving from the third; the level's last step
        /// is one boss node.
        /// </summary>
        [Theory]
        [InlineData(0, false, new[] { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Gold })]
        [InlineData(1, false, new[] { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Gold, MapMainNodeType.Drug })]
        [InlineData(2, false, new[] { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Drug })]
        [InlineData(2, true, new[] { MapMainNodeType.Boss })]
        public void StepGeneratorNodeTypesByStep(int stepIndex, bool isBoss, MapMainNodeType[] allowed)
        {
            using var run = new GameRun().ToLobby();
            RunManager.Instance.InitRun(Start.Data.FirstRun);
            var seen = new System.Collections.Generic.HashSet<MapMainNodeType>();
            for (int i = 0; i < 40; i++)
            {
                var nodes = StepGenerator.GenerateStepData(stepIndex, new System.Collections.Generic.List<RuntimeStep>(),
                    new System.Collections.Generic.List<RuntimeMapNode>(), null, 1, isBoss);
                Assert.Equal(isBoss ? 1 : 2, nodes.Count);
                if (!isBoss)
                {
                    Assert.NotEqual(nodes[0].Main, nodes[1].Main);
                }
                seen.UnionWith(nodes.Select(n => n.Main));
            }
            Assert.Equal(allowed.OrderBy(t => t), seen.OrderBy(t => t));
        }

        /// <summary>
        /// Come to a drug node from an item node, the tavern stands twice among the options, yet the two
        /// nodes offered never share a main type.
        /// </summary>
        [Fact]
        public void StepGeneratorNeverOffersTwoTaverns()
        {
            using var run = new GameRun().ToLobby();
            RunManager.Instance.InitRun(Start.Data.FirstRun);
            var history = new System.Collections.Generic.List<RuntimeMapNode> { new RuntimeMapNode { MainNodeType = MapMainNodeType.Item } };
            var stay = new RuntimeMapNode { MainNodeType = MapMainNodeType.Drug };
            for (int i = 0; i < 60; i++)
            {
                var nodes = StepGenerator.GenerateStepData(2, new System.Collections.Generic.List<RuntimeStep>(), history, stay, 1, false);
                Assert.NotEqual(nodes[0].Main, nodes[1].Main);
            }
        }

        /// <summary>
        /// The first run fights the Forest theme at both levels: each level's strange nodes still find an
        /// adventure the run has not met, with its stage.
        /// </summary>
        [Fact]
        public void StrangeNodesOfBothForestLevelsFindAnAdventureNotMetYet()
        {
            using var run = new GameRun().ToLobby();
            RunManager.Instance.InitRun(Start.Data.FirstRun);
            var current = RunManager.Instance.CurrentRun;
            for (int level = 0; level < 2; level++)
            {
                if (level > 0)
                {
                    current.GenerateNewLevel();
                }
                for (int i = 0; i < 3; i++)
                {
                    var node = new RuntimeMapNode { MainNodeType = MapMainNodeType.Item, SideNodeType = MapSideNodeType.StrangeAdventure };
                    new MapNodeFiller(current.GetCurrentLevel()).Fill(node);
                    Assert.NotNull(node.StagePrefab);
                }
            }
            Assert.Equal(6, current.GetStrangeAdventureHistory().Distinct().Count());
        }

        /// <summary>
        /// Started from the lobby, a run's first step offers two nodes of the first step's main types
        /// with no side vendor; the second run path is locked.
        /// </summary>
        [Fact]
        public void FirstStepFromTheLobbyAndLockedPath()
        {
            using var run = new GameRun().ToLobby();
            RunManager.Instance.InitRun(Start.Data.FirstRun);
            var step = RunManager.Instance.CurrentRun.GetCurrentLevel().AllStep.Single();
            Assert.Equal(2, step.AllNode.Count);
            Assert.All(step.AllNode, n => Assert.Contains(n.MainNodeType, new[] { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Gold }));
            Assert.All(step.AllNode, n => Assert.Equal(MapSideNodeType.Null, n.SideNodeType));

            var locked = RunManager.Instance.AllRunPath[1].AllRun[0];
            Assert.True(LockSystem.Instance.IsEntityLocked(locked));
            Assert.False(LockSystem.Instance.IsEntityLocked(Start.Data.FirstRun));
            Assert.Empty(run.Errors);

            // At the gate the locked path's node shows its lock and takes no click.
            RunManager.Instance.DestroyRun();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 1", "wait 120");
            Assert.Equal(_VeldaRia.Scripts.DirectoryNodeController.StateEnum.Lock,
                Object.FindObjectsOfType<_VeldaRia.Scripts.DirectoryNodeController>().Where(n => n.name.EndsWith("(Clone)")).ElementAt(1).State);
            Assert.Null(RunManager.Instance.CurrentRun);
        }
    }
}
