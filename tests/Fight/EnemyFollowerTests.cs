using System.Linq;
using _VeldaRia.Scripts.Alraro;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The kinds that lead followers, met through their debug starts: NinjaWooGuy's line, each link
    /// following the one before it, and the mother YueHouer's kids at her sides; what a follower does
    /// when its leader dies, and how a line closes up when one of its links dies.
    /// </summary>
    public class EnemyFollowerTests
    {
        /// <summary>Enters the kind's debug fight and waits for the first of its wave to call its followers, kept from harm.</summary>
        static ActorComponentFollowTarget Meet(GameRun run, string key)
        {
            run.Input("debug " + key);
            ActorComponentFollowTarget leader = null;
            Assert.True(Until(run, () => leader = Object.FindObjectsOfType<ActorComponentFollowTarget>().FirstOrDefault(e => e.name == "Enemy_" + key + "(Clone)"), 400));
            Shield(leader);
            Assert.True(Until(run, () => Object.FindObjectsOfType<ActorComponentFollower>().Any(f => f.FollowTarget == leader), 400));
            return leader;
        }

        static string State(Component actor, string fsm) =>
            actor.GetComponentsInChildren<PlayMakerFSM>(true).First(f => f.FsmName == fsm).ActiveStateName;

        static bool Until(GameRun run, System.Func<bool> condition, int frames)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                run.Input("wait 1");
            }
            return condition();
        }

        /// <summary>Keeps them from harm (the idle hero's stomps would fell them).</summary>
        static void Shield(params Component[] actors)
        {
            foreach (var actor in actors)
            {
                actor.GetComponent<ActorComponentHurt>().SetHurtIgnore(true);
            }
        }

        static void Kill(Component actor)
        {
            actor.GetComponent<ActorComponentHurt>().SetHurtIgnore(false);
            actor.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(100000).SetContact(actor.transform.position, Vector2.up));
        }

        /// <summary>The line behind a leader: its first follower, then each link's own.</summary>
        static ActorComponentFollower[] Line(ActorComponentFollowTarget leader)
        {
            var line = new System.Collections.Generic.List<ActorComponentFollower>();
            for (var link = leader.Follower; link; link = link.GetComponent<ActorComponentFollowTarget>().Follower)
            {
                line.Add(link);
            }
            return line.ToArray();
        }

        [Fact]
        public void TheWooGuysLineFollowsHimLinkByLinkAndItsFirstLinkGoesWildWhenHeDies()
        {
            using var run = new GameRun().ToLobby();
            var guy = Meet(run, "NinjaWooGuy");
            var line = Line(guy);
            Shield(line);
            Assert.Equal(3, line.Length);
            Assert.Same(guy, line[0].FollowTarget);
            Assert.Same(guy.FollowSockets[0], line[0].AimTarget);
            Assert.Same(line[0].GetComponent<ActorComponentFollowTarget>(), line[1].FollowTarget);
            Assert.Same(line[1].transform, line[2].AimTarget);
            // Once born, the first link catches up with him: it halts within its reach of his socket.
            Assert.True(Until(run, () => State(line[0], "Body") == "Halt", 600), "the first link never reached him");
            Assert.True(Mathf.Abs(line[0].transform.position.x - guy.FollowSockets[0].position.x) < 1.5f);

            Kill(guy);
            Assert.True(Until(run, () => State(line[0], "Brain") == "Air", 60), "the first link did not leap: " + State(line[0], "Brain"));
            // The rest keep to it.
            Assert.Contains(State(line[1], "Brain"), new[] { "Follow", "Halt" });
            Assert.Same(line[0].GetComponent<ActorComponentFollowTarget>(), line[1].FollowTarget);
            // Its rage spent (3 s in the air), it hurts itself to death.
            line[0].GetComponent<ActorComponentHurt>().SetHurtIgnore(false);
            Assert.True(Until(run, () => !line[0], 900), "the wild link never died");
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ALinkThatDiesHandsItsFollowerOnToWhatItFollowed()
        {
            using var run = new GameRun().ToLobby();
            var guy = Meet(run, "NinjaWooGuy");
            var line = Line(guy);
            Shield(line);
            Kill(line[0]);
            run.Input("wait 30");
            Assert.False(line[0]);
            Assert.Same(guy, line[1].FollowTarget);
            Assert.Same(guy.FollowSockets[0], line[1].AimTarget);
            // It still follows: a target alive is no loss.
            Assert.Contains(State(line[1], "Body"), new[] { "Born", "Chase", "Halt" });
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheMothersKidsEachFollowASocketOfHersAndNoneFollowsAnother()
        {
            using var run = new GameRun().ToLobby();
            var mother = Meet(run, "YueHouer");
            var kids = Object.FindObjectsOfType<ActorComponentFollower>().Where(k => k.FollowTarget == mother).ToArray();
            Assert.Equal(2, kids.Length);
            Assert.Equal(mother.FollowSockets.ToHashSet(), kids.Select(k => k.AimTarget).ToHashSet());
            Assert.False(mother.Follower);
            Assert.All(kids, k => Assert.False(k.GetComponent<ActorComponentFollowTarget>().Follower));
            // Hurt, she walks faster: her speed remapped from her hp ratio, 1.5 whole to 4 at none.
            Shield(kids);
            var speed = mother.GetComponentInChildren<ActorComponentBrain>(true).GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat("Speed");
            Assert.True(Until(run, () => speed.Value > 0, 300));
            Assert.Equal(1.5f, speed.Value, 2);
            mother.GetComponent<ActorComponentHurt>().SetHurtIgnore(false);
            mother.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(mother.GetComponent<ActorComponentHp>().MaxHp / 2).SetContact(mother.transform.position, Vector2.up));
            Assert.True(Until(run, () => speed.Value > 2.5f, 120));
            Assert.Equal(2.75f, speed.Value, 1);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheBigStarSowsItsYoungOnPlatformsAndItsSparksGoOutWhenItDies()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug XingXingL");
            ActorComponentEnemy star = null;
            Assert.True(Until(run, () => star = Object.FindObjectsOfType<ActorComponentEnemy>().FirstOrDefault(e => e.name == "Enemy_XingXingL(Clone)"), 400));
            Shield(star);
            Assert.True(Until(run, () => State(star, "Body") == "Shed", 600));
            // Its young stand at the middles of the stage's platforms.
            var platforms = Object.FindObjectsOfType<_VeldaRia.Scripts.PlatformInfo>().Select(p => p.Position).ToArray();
            var young = Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e.name == "Enemy_XingXingS(Clone)").ToArray();
            Assert.NotEmpty(young);
            Assert.All(young, y => Assert.Contains(platforms, p => Vector2.Distance(p, y.transform.position) < 0.3f));
            // Its three sparks go out when it dies, the other star's fly on.
            Bullet[] Sparks(bool its) => Object.FindObjectsOfType<Bullet>().Where(b => b.name.StartsWith("XingXingLSpark") && b.gameObject.activeInHierarchy
                && (b.GetComponent<ActorComponentCreatable>().Owner == star.AcBase) == its).ToArray();
            var others = Sparks(false);
            Assert.Equal(3, Sparks(true).Length);
            Kill(star);
            run.Input("wait 2");
            Assert.Empty(Sparks(true));
            Assert.Equal(others.Length, others.Count(b => b.gameObject.activeInHierarchy));
            Assert.Empty(run.Errors);
        }
    }
}
