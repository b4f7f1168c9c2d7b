using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The hero in the lobby: walks on the Move axis, jumps and air-jumps with Space (a press just before
    /// landing is buffered, one just after leaving a ledge is a coyote jump), drops through a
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

        [Fact]
        public void BufferedJumpOnLandingAndCoyoteJumpOffALedge()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;

            // Space pressed a few frames before landing is kept and jumps on touching the floor.
            run.Input("hold Space 25", "wait 30");
            while (hero.transform.position.y > 0.9f)
            {
                run.Input("wait 1");
            }
            run.Input("Space", "wait 6");
            Assert.True(hero.transform.position.y > 1, "the buffered jump was lost: " + hero.transform.position.y);
            run.Input("wait 90");

            // Just after walking off a ledge the first press is still a ground jump (coyote time), so the
            // air jump is left for a second press.
            var ledge = new GameObject("Ledge").AddComponent<BoxCollider2D>();
            ledge.gameObject.layer = HyLayer.Layer_NormalPlatform;
            ledge.size = new Vector2(4, 0.5f);
            ledge.transform.position = new Vector3(-10, 4.75f, 0);
            hero.transform.position = new Vector3(-9, 5.6f, 0);
            run.Input("wait 20");
            Assert.True(hero.Controller.IsGrounded());
            while (hero.Controller.IsGrounded())
            {
                run.Input("hold D 1");
            }
            float edge = hero.transform.position.y;
            run.Input("Space", "wait 10");
            Assert.True(hero.transform.position.y > edge + 0.5f, "no coyote jump");
            run.Input("wait 25");
            float top = hero.transform.position.y;
            run.Input("Space", "wait 10");
            Assert.True(hero.transform.position.y > top, "no air jump left after the coyote jump");
            // With the air jump spent, a third press does nothing.
            run.Input("wait 25");
            top = hero.transform.position.y;
            run.Input("Space", "wait 10");
            Assert.True(hero.transform.position.y < top, "a third jump");
        }
    }
}
