using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The family kinds with a body (an FSM on the actor's root beside its brain), met through their
    /// debug starts while the hero stands still: the shield KuiHouer guards when aimed at and strikes
    /// from a spot beside the hero; the diver flies to a point over him, held within its reach, and dives.
    /// </summary>
    public class EnemyActionTests
    {
        static HuangLaoBing Hero => BattleLogic.Instance.HuangLaoBing;

        static ActorComponentEnemy Meet(GameRun run, string key)
        {
            run.Input("debug " + key);
            // The draws from here on are the same, however many strange adventures the run's levels shuffled.
            UnityEngine.Random.InitState(1);
            run.Input("wait 300");
            return Object.FindObjectsOfType<ActorComponentEnemy>().First(e => e.name == "Enemy_" + key + "(Clone)");
        }

        static PlayMakerFSM Body(ActorComponentEnemy enemy) => enemy.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "Body");

        static PlayMakerFSM Brain(ActorComponentEnemy enemy) => enemy.transform.Find("Brain").GetComponent<PlayMakerFSM>();

        static bool Until(GameRun run, System.Func<bool> condition, int frames)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                run.Input("wait 1");
            }
            return condition();
        }

        [Fact]
        public void TheShieldKuiHouerGuardsWhileAimedAtAndStrikesTheHeroFromItsSpot()
        {
            using var run = new GameRun().ToLobby();
            // The mouse outlives a run (an earlier test may have left it on an enemy to the hero's right,
            // where this one comes from); at the screen's corner, as at a fresh start, the hero aims away
            // from it, so it walks up unguarded until it is aimed at below.
            InputFeed.MoveMouse(Vector2.zero);
            var kui = Meet(run, "KuiHouerQiYu_WeaponAim");
            var body = Body(kui);
            var hurtBox = kui.transform.Find("HurtBox").gameObject;
            var hitBox = kui.transform.Find("HitBox").gameObject;
            // Walking up, it cannot hurt by touch; at its spot beside the hero it strikes, its hit box on.
            Assert.False(hitBox.activeSelf);
            Assert.True(Until(run, () => body.ActiveStateName == "Strike", 300), body.ActiveStateName);
            Assert.True(hitBox.activeSelf);
            Assert.Equal("Strike", Brain(kui).ActiveStateName);
            Assert.True(Until(run, () => Hero.AcHp.CurrentHp < Hero.AcHp.MaxHp, 60), "the strike missed the hero " + Hero.CenterPosition + " " + kui.transform.position);
            Assert.True(Until(run, () => body.ActiveStateName == "Recover", 60));
            Assert.False(hitBox.activeSelf);

            // Aimed at, it guards: no hurt box, tilted, planted, its brain holding; then it opens again.
            run.Input("aim " + kui.name);
            Assert.True(Until(run, () => body.ActiveStateName == "Guard", 60), body.ActiveStateName);
            Assert.False(hurtBox.activeSelf);
            Assert.Equal(330f, kui.GetComponent<ActorComponentBase>().Model.localEulerAngles.z, 1);
            Assert.True(kui.GetComponent<ActorComponentMovement>().IsManuallyUpdatePosition);
            Assert.Equal("Guard", Brain(kui).ActiveStateName);
            Assert.True(Until(run, () => body.ActiveStateName == "Open", 70));
            Assert.True(hurtBox.activeSelf);
            Assert.False(kui.GetComponent<ActorComponentMovement>().IsManuallyUpdatePosition);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheShieldKuiHouersSpotIsOnItsOwnSideOfTheHeroUnlessThatSideIsAtAWall()
        {
            using var run = new GameRun().ToLobby();
            var kui = Meet(run, "KuiHouerQiYu_WeaponAim");
            var body = Body(kui);
            var movement = kui.GetComponent<ActorComponentMovement>();
            var bound = BattleLogic.Instance.CurrentStageBound;
            // Its spot as the body reckons it (each frame that it seeks) with the hero and itself at these x, less the hero's x.
            float SpotFrom(float heroX, float x)
            {
                Assert.True(Until(run, () => body.ActiveStateName == "Seek", 300));
                Hero.transform.position = new Vector3(heroX, Hero.transform.position.y, 0);
                movement.SetPosition(new Vector2(x, movement.Position.y));
                run.Input("wait 1");
                return body.FsmVariables.GetFsmVector2("Spot").Value.x - body.FsmVariables.GetFsmVector2("Hero").Value.x;
            }

            // Left of the hero in the middle: the spot is 1.5 left of him; right of him, 1.5 right.
            Assert.Equal(-1.5f, SpotFrom(bound.center.x, bound.center.x - 4), 2);
            Assert.Equal(1.5f, SpotFrom(bound.center.x, bound.center.x + 4), 2);
            // Right of him by the right wall, where it would stand within its width of the edge: his left.
            Assert.Equal(-1.5f, SpotFrom(bound.max.x - 2, bound.max.x - 0.5f), 2);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheDiverFliesToAPointOverTheHeroWithinItsReachAndDivesThroughHim()
        {
            using var run = new GameRun().ToLobby();
            var diver = Meet(run, "YueHouerFly_Melee");
            var body = Body(diver);
            var movement = diver.GetComponent<ActorComponentMovement>();
            Assert.True(Until(run, () => Brain(diver).ActiveStateName == "Dive", 400), Brain(diver).ActiveStateName);
            Assert.True(Until(run, () => Hero.AcHp.CurrentHp < Hero.AcHp.MaxHp, 400), "no dive reached the hero");

            // The hero far off to its side: the point over him is held 8 across and 4 up from where it aims.
            Assert.True(Until(run, () => body.ActiveStateName == "Dive", 300));
            Hero.transform.position = new Vector3(movement.Position.x + 12, Hero.transform.position.y, 0);
            Assert.True(Until(run, () => body.ActiveStateName == "Aim", 120));
            var from = movement.Position;
            var over = body.FsmVariables.GetFsmVector2("Over").Value;
            Assert.True(System.Math.Abs(from.x + 8 - over.x) < 0.1f, over + " from " + from + " hero " + Hero.CenterPosition);
            Assert.True(over.y <= from.y + 4.01f && over.y >= from.y - 4.01f, over + " from " + from);
            Assert.Empty(run.Errors);
        }
    }
}
