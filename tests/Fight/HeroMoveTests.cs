using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The hero in the lobby: walks on the Move axis, jumps and air-jumps with Space, drops through a
    /// one-way platform with S, and is put back at y = 10 after falling below y = 0.
    /// </summary>
    public class HeroMoveTests
    {
        [Fact]
        public void HeroWalksJumpsAndLandsOnTheLobbyFloor()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            Assert.Equal(0.5f, hero.position.y, 2);

            run.Input("hold D 30");
            Assert.True(hero.position.x > 2, "walked to " + hero.position);
            float x = hero.position.x;
            run.Input("hold A 30");
            Assert.True(hero.position.x < x - 2, "walked back to " + hero.position);

            // A tap is a short hop (the rise is halved on release); held, the jump rises about
            // JumpHeight1st (3); a second press in the air adds the air jump.
            run.Input("Space", "wait 15");
            float hop = hero.position.y;
            run.Input("wait 60");
            run.Input("hold Space 25");
            float single = hero.position.y;
            Assert.True(single > 3 && hop < single - 1, "hop " + hop + ", jump " + single);
            run.Input("wait 60");
            Assert.Equal(0.5f, hero.position.y, 2);
            run.Input("hold Space 15", "wait 1", "hold Space 25");
            Assert.True(hero.position.y > single + 1, "air jump reached " + hero.position.y);
            run.Input("wait 90");
            Assert.Equal(0.5f, hero.position.y, 2);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
        }

        [Fact]
        public void HeroDropsThroughAOneWayPlatformAndFallsBackAboveTheStage()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            var ledge = new GameObject("Ledge").AddComponent<BoxCollider2D>();
            ledge.gameObject.layer = HyLayer.Layer_OneWayPlatform;
            ledge.size = new Vector2(6, 0.5f);
            ledge.transform.position = new Vector3(0, 1.75f, 0);

            // From below it is passed through; from above it is stood on.
            run.Input("hold Space 15");
            Assert.True(hero.position.y > 2.6f, "went through from below: " + hero.position.y);
            run.Input("wait 60");
            Assert.Equal(2.5f, hero.position.y, 2);
            run.Input("hold S 5", "wait 60");
            Assert.Equal(0.5f, hero.position.y, 2);

            // Below the floor: put back at y = 10, then lands again.
            hero.position = new Vector3(20, -2, 0);
            run.Input("wait 2");
            Assert.True(hero.position.y > 8, "not put back: " + hero.position.y);
            run.Input("wait 120");
            Assert.Equal(0.5f, hero.position.y, 2);
        }
    }
}
