using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Bosses
{
    /// <summary>
    /// The final boss in the Final theme's boss node (the start's "debug FinalBoss"): three phases
    /// handed on by create logic at each fake bye, the stage's house opened at phase 2, the adds
    /// spawned and counted, the real bye at phase 3's death closing the house.
    /// </summary>
    public class FinalBossTests
    {
        static ActorComponentEnemy Boss(int phase) => Object.FindObjectsOfType<ActorComponentEnemy>()
            .SingleOrDefault(e => e.EnemyData && e.EnemyData.EnemyKey == "FinalBoss" + phase && e.GetComponent<ActorComponentHp>().CurrentHp > 0);

        static ActorComponentEnemy[] Adds() => Object.FindObjectsOfType<ActorComponentEnemy>()
            .Where(e => !e.EnemyData.IsBoss && e.GetComponent<ActorComponentHp>().CurrentHp > 0).ToArray();

        static string State(ActorComponentEnemy enemy) => enemy.GetComponentInChildren<PlayMakerFSM>().ActiveStateName;

        static int Count(GameRun run, string text) => run.Log.Count(l => l.Contains(text));

        static void Kill(GameRun run, ActorComponentEnemy enemy)
        {
            enemy.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(enemy.GetComponent<ActorComponentHp>().CurrentHp));
            run.Input("wait 600");
        }

        /// <summary>The debug start into the final boss's node, the hero kept from harm.</summary>
        static GameRun ToFinalBoss()
        {
            var run = new GameRun().ToLobby();
            Start.Data.DebugStarts["FinalBoss"].DebugStart();
            run.Input("wait 10");
            BattleLogic.Instance.HuangLaoBing.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            run.Input("wait 390");
            return run;
        }

        [Fact]
        public void DebugStartFightsTheThreePhasesToTheBye()
        {
            using var run = ToFinalBoss();
            Assert.NotNull(Object.FindObjectOfType<FinalBossStage>());
            Assert.Contains("[screen] BossEnterText1: enemy_FinalBoss1", run.Log);
            var boss1 = Boss(1);
            Assert.NotEqual("Hello", State(boss1));

            // Phase 1's death: a fake bye, phase 2 made where it stood, the stage's house opened and the first add out of it.
            var madeAt = new System.Collections.Generic.List<Vector2>();
            EventChannelBus.Lib.OnCreateLogicCreateEnemy.AddListener(c => madeAt.Add(c.GetFirstParaValue<ActorComponentEnemy>().transform.position));
            Kill(run, boss1);
            Assert.False(boss1);
            var boss2 = Boss(2);
            Assert.Equal("Watch", State(boss2));
            Assert.Equal(1, Count(run, "PostEvent 2083656143 on LobbyGate"));
            var spawner2 = boss2.GetComponent<FinalBossSpawner>();
            var add = Adds().Single();
            Assert.Equal(1, spawner2.GetEnemyCount());
            Assert.Equal((Vector2)GameObject.FindWithTag("FinalBossSpawnPoint").transform.position, madeAt.Last(), new Vector2Comparer());

            // The add's death brings the next one.
            Kill(run, add);
            Assert.Equal(1, spawner2.GetEnemyCount());
            Assert.NotSame(add, Adds().Single());

            // Phase 2's death makes phase 3, which spawns its own add from its own house.
            Kill(run, boss2);
            var boss3 = Boss(3);
            Assert.Equal("Watch", State(boss3));
            Assert.Equal(1, boss3.GetComponent<FinalBossSpawner>().GetEnemyCount());
            Assert.Equal(2, Adds().Length);
            Assert.Equal(0, Count(run, "PostEvent 3777224005 on LobbyGate"));

            // Phase 3's death is the real bye: the house closes and the stage clears.
            Kill(run, boss3);
            Assert.Equal(3, Count(run, "[log] OnBossBye"));
            Assert.Equal(1, Count(run, "PostEvent 3777224005 on LobbyGate"));
            // Only the real bye shows the panel: its stamp and the stamp's expanding copy.
            Assert.Equal(2, Count(run, "[screen] BossDieText0: Victory!"));
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// The spawner counts only the adds of its pool that it made: the boss's own create and
        /// death, an enemy outside the pool and a pool enemy made elsewhere pass it by.
        /// </summary>
        [Fact]
        public void SpawnerIgnoresItsOwnAndForeignEnemies()
        {
            using var run = ToFinalBoss();
            Kill(run, Boss(1));
            var boss2 = Boss(2);
            var spawner = boss2.GetComponent<FinalBossSpawner>();
            var add = Adds().Single();
            var lib = EventChannelBus.Lib;

            lib.OnCreateLogicCreateEnemy.Trigger(boss2);
            lib.OnEnemyDied.Trigger(boss2);
            var stranger = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, Start.Prefabs.EnemyData, new Vector2(-6, 1.2f), Quaternion.identity, false);
            var outsider = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, ALRARO.DataStoreEnemy.GetEnemy("VaultKing"), new Vector2(-8, 1.2f), Quaternion.identity, false);
            lib.OnCreateLogicCreateEnemy.Trigger(outsider);
            run.Input("wait 10");
            Assert.Equal(1, spawner.GetEnemyCount());

            // A pool enemy it did not make dies: no new add.
            Kill(run, stranger);
            Assert.Equal(1, spawner.GetEnemyCount());
            Assert.Same(add, Adds().Single(e => e != outsider));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        /// <summary>
        /// Phase 1's navigation points: the ice bullet's follows the hero with its height held in 4..10,
        /// the hou-tou's adds the offset before holding the height in 6..10, the rasengan's is fixed.
        /// </summary>
        [Fact]
        public void PhaseOneNavigationPointsAreClamped()
        {
            using var run = ToFinalBoss();
            var nav = Boss(1).GetComponent<FinalBossPhase1>();
            var hero = BattleLogic.Instance.HuangLaoBing;
            nav.HouTouOffset = new Vector2(2, 1);
            var center = hero.CenterPosition;
            Assert.Equal(new Vector2(center.x, 4), nav.GetIceBulletNavigationPoint());
            Assert.Equal(new Vector2(center.x + 2, 6), nav.GetHouTouNavigationPoint());
            Assert.Equal(new Vector2(0, 8), nav.GetRasenganNavigationPoint());

            hero.transform.position = new Vector3(3, 30, 0);
            center = hero.CenterPosition;
            Assert.Equal(new Vector2(center.x, 10), nav.GetIceBulletNavigationPoint());
            Assert.Equal(new Vector2(center.x + 2, 10), nav.GetHouTouNavigationPoint());
        }

        /// <summary>
        /// Phase 1 after its slam: it flies to the ice bullet's point above the hero and shoots a bullet
        /// that flies down at him and hurts him, then takes the rasengan's point and moves
        /// RasengaMoveDistance toward his side.
        /// </summary>
        [Fact]
        public void PhaseOneShootsIceAndMovesTheRasengan()
        {
            using var run = ToFinalBoss();
            var boss = Boss(1);
            var nav = boss.GetComponent<FinalBossPhase1>();
            var hero = BattleLogic.Instance.HuangLaoBing;
            // It flies there (no teleport): a few frames into the hop it is on its way.
            for (int i = 0; i < 600 && State(boss) != "IceHop"; i++) run.Input("wait 1");
            var start = (Vector2)boss.transform.position;
            run.Input("wait 5");
            var way = (nav.GetIceBulletNavigationPoint() - start).magnitude;
            Assert.InRange(((Vector2)boss.transform.position - start).magnitude, 0.05f, way - 0.3f);
            for (int i = 0; i < 600 && State(boss) != "Ice"; i++) run.Input("wait 1");
            Assert.InRange((nav.GetIceBulletNavigationPoint() - (Vector2)boss.transform.position).magnitude, 0f, 0.5f);

            var hp = hero.GetComponent<ActorComponentHp>();
            var before = hp.CurrentHp;
            hero.GetComponent<ActorComponentHurt>().EnableAllBoxes(true);
            var bullet = Object.FindObjectsOfType<Bullet>().Single(b => b.name.StartsWith("FinalBossIce"));
            Assert.True(bullet.GetComponent<ActorComponentMovement>().Velocity.y < 0);
            for (int i = 0; i < 60 && hp.CurrentHp == before; i++) run.Input("wait 1");
            hero.GetComponent<ActorComponentHurt>().EnableAllBoxes(false);
            Assert.InRange(hp.CurrentHp, 1, before - 1);

            for (int i = 0; i < 600 && State(boss) != "Rasengan"; i++) run.Input("wait 1");
            var from = (Vector2)boss.transform.position;
            Assert.InRange((nav.GetRasenganNavigationPoint() - from).magnitude, 0f, 0.5f);
            var side = Mathf.Sign(hero.CenterPosition.x - from.x);
            for (int i = 0; i < 600 && State(boss) == "Rasengan"; i++) run.Input("wait 1");
            Assert.Equal("RasenganStop", State(boss));
            Assert.Equal(side * nav.RasengaMoveDistance, boss.transform.position.x - from.x, 0.5f);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }

        class Vector2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
        {
            public bool Equals(Vector2 a, Vector2 b) => (a - b).magnitude < 0.01f;
            public int GetHashCode(Vector2 v) => 0;
        }
    }
}
