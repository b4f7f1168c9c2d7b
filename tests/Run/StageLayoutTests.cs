using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
    /// <summary>
    /// The themes' stage layouts: the mountain run's stage is laid out by the mountain placer, in rows
    /// pushed apart and cut under its height limit; at the fight's end its meltable platforms fade
    /// away while the footholds stay; the up-flow stage's updraft lifts the hero after its warning;
    /// the Gobi stage's background is set up for the node's step (step 0: bare).
    /// </summary>
    public class StageLayoutTests
    {
        /// <summary>The lobby with the locks open (the mountain run's Run_Mountain1 among them), as LockSystem's debug mode has them.</summary>
        static GameRun ToLobbyMountainOpen()
        {
            var run = new GameRun().Boot();
            LockSystem.Instance.DebugMode = true;
            run.Input("Space", "wait 300");
            Random.InitState(1);
            return run;
        }

        static Platform[] MountainRunFirstNode(GameRun run)
        {
            run.Input("hold D 150", "wait 60", "click DirectoryNode 2", "wait 120", "click MapNode", "wait 400");
            Assert.Equal("Mountain1", RunManager.Instance.CurrentRun.RunSO.Key);
            return Object.FindObjectsOfType<PlatformPlacerMountain>().Single().GetComponentsInChildren<Platform>();
        }

        [Fact]
        public void TheMountainPlacerLaysRowsOfPlatformsApartAndUnderItsLimit()
        {
            using var run = ToLobbyMountainOpen();
            var platforms = MountainRunFirstNode(run);
            Assert.Empty(Object.FindObjectsOfType<PlatformGroup>());
            // Four rows of 2, 3, 3 and 4 slots, the upper three trimmed at random; the lowest row stays whole.
            Assert.InRange(platforms.Length, 3, 12);
            Assert.True(platforms.Count(p => p.transform.position.y < 4.5f) >= 2);
            Assert.All(platforms, p => Assert.True(p.transform.position.y <= 17));
            foreach (var a in platforms)
            {
                foreach (var b in platforms.Where(b => b != a))
                {
                    var distance = Vector2.Distance(a.transform.position, b.transform.position);
                    Assert.True(distance >= (a.ReferenceWidth + b.ReferenceWidth) / 2 + 1 - 0.01f, a.name + " and " + b.name + " are " + distance + " apart");
                }
            }
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AtTheFightsEndTheMeltablePlatformsFadeAwayAndTheFootholdsStay()
        {
            using var run = ToLobbyMountainOpen();
            var platforms = MountainRunFirstNode(run);
            var meltable = platforms.Where(p => p.GetComponent<PlatformMeltable>()).ToArray();
            var footholds = platforms.Where(p => p.GetComponent<_VeldaRia.Scripts.FootHold>()).ToArray();
            Assert.NotEmpty(meltable);
            Assert.NotEmpty(footholds);
            Assert.All(platforms, p => Assert.True(p.GetComponent<Collider2D>().enabled));

            RunTests.StompAll(run);
            run.Input("wait 600");
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.All(meltable, p => Assert.False(p.gameObject.activeSelf));
            Assert.All(footholds, p => Assert.True(p.gameObject.activeSelf && p.GetComponent<Collider2D>().enabled));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheUpFlowStagesUpdraftWarnsThenLiftsTheHeroInIt()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug UpFlow");
            // Its grunts, stilled once their brains start, keep the fight on (walking in, they would be stomped out of it).
            for (int i = 0; i < 400 && !Object.FindObjectsOfType<ActorComponentEnemy>().Any(e => e.GetComponentInChildren<PlayMakerFSM>()); i++)
            {
                run.Input("wait 1");
            }
            RunTests.StillEnemies();
            var hero = BattleLogic.Instance.HuangLaoBing;
            UpFlow flow = null;
            for (int i = 0; i < 1800 && !flow; i++)
            {
                run.Input("wait 1");
                flow = Object.FindObjectsOfType<UpFlow>().FirstOrDefault();
            }
            Assert.NotNull(flow);
            hero.transform.position = flow.transform.position + Vector3.up;
            run.Input("wait 60");
            Assert.Equal(0, hero.LastGetUpFlowTime);
            run.Input("wait 90");
            Assert.True(hero.LastGetUpFlowTime > 0);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheGobiBossNodesBackgroundIsSetUpForItsStep()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug HorseRider", "wait 400");
            var bg = Object.FindObjectsOfType<StageBgGobi>().Single();
            // The debug start's node is its level's step 0: no rocks, the mountains still.
            Assert.All(bg.AllRock, r => Assert.False(r.gameObject.activeSelf));
            Assert.Equal(Vector3.one, bg.Mountain0.localScale);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
