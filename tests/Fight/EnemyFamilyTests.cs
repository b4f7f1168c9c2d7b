using System.Collections.Generic;
using System.Linq;
using _VeldaRia.Scripts.Alraro;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Fight
{
    /// <summary>
    /// The enemy families of the runs' waves, each met through its debug start ("debug KEY": a node of
    /// the first run whose wave is that kind) while the hero stands still: their FSMs of the game's
    /// actions aim, shoot, grab, push, count and find the ground as their kinds imply.
    /// </summary>
    public class EnemyFamilyTests
    {
        static HuangLaoBing Hero => BattleLogic.Instance.HuangLaoBing;

        /// <summary>Enters the kind's debug fight and waits for its wave.</summary>
        static ActorComponentEnemy[] Meet(GameRun run, string key)
        {
            run.Input("debug " + key, "wait 300");
            return Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e.name == "Enemy_" + key + "(Clone)").ToArray();
        }

        static PlayMakerFSM Brain(ActorComponentEnemy enemy) => enemy.GetComponentInChildren<ActorComponentBrain>(true).GetComponent<PlayMakerFSM>();

        /// <summary>Lets frames pass until the condition holds (at most the given frames); whether it held.</summary>
        static bool Until(GameRun run, System.Func<bool> condition, int frames)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                run.Input("wait 1");
            }
            return condition();
        }

        static void Hurt(ActorComponentEnemy enemy, int damage) =>
            enemy.GetComponent<ActorComponentHurt>().ManuallyGetHurt(HitHurtEventData.Create().SetDamage(damage).SetContact(enemy.transform.position, Vector2.up));

        [Fact]
        public void ThePotTurnsItsSpoutTowardTheHeroAtItsTurnSpeedAndLobsShotsOntoHim()
        {
            using var run = new GameRun().ToLobby();
            var pot = Meet(run, "PotChaV1")[0];
            var spout = pot.transform.Find("ShootCenter/ShootSocket");
            // Turned to the hero on its left, it aims again after a shot.
            Assert.True(Until(run, () => Brain(pot).ActiveStateName == "Shoot", 120));
            Assert.True(Until(run, () => Brain(pot).ActiveStateName == "Aim", 60));
            float left = Vector2.Angle(Vector2.right, spout.localPosition);
            Assert.True(left > 170f, "not turned to the hero: " + left);
            // The hero goes round to its right: it turns at most 120 degrees a second toward him, its spout 0.6 out.
            Hero.transform.position = pot.transform.position + new Vector3(6, 0.5f, 0);
            run.Input("wait 10");
            Assert.InRange(Vector2.Angle(Vector2.right, spout.localPosition), left - 21f, left - 15f);
            Assert.Equal(0.6f, spout.localPosition.magnitude, 3);
            Assert.True(Until(run, () => Brain(pot).ActiveStateName == "Shoot", 120));
            Assert.True(Vector2.Angle(Vector2.right, spout.localPosition) < 30f);
            Assert.True(Until(run, () => Hero.AcHp.CurrentHp < Hero.AcHp.MaxHp, 240), "no shot reached the hero");
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ThePotV3sShotTurnsTowardTheHeroAndSpeedsUpOnceHeadedAtHim()
        {
            using var run = new GameRun().ToLobby();
            Meet(run, "PotChaV3");
            // The next shot it makes.
            var old = Object.FindObjectsOfType<Bullet>();
            Bullet shot = null;
            Assert.True(Until(run, () => shot = Object.FindObjectsOfType<Bullet>().FirstOrDefault(b => b.name.StartsWith("PotChaV3Shot") && !old.Contains(b)), 200));
            var fsm = shot.GetComponent<PlayMakerFSM>();
            var movement = shot.GetComponent<ActorComponentMovement>();
            Assert.True(fsm.ActiveStateName == "Seek", fsm.ActiveStateName + " " + movement.Velocity + " to " + (Hero.CenterPosition - movement.Position));
            Assert.True(movement.VelMag < 11f);
            Assert.True(Until(run, () => fsm.ActiveStateName == "Locked", 120));
            run.Input("wait 1");
            Assert.Equal(12f, movement.VelMag, 1);
            // Headed at the hero: within its tolerance of the line to him.
            Assert.True(Vector2.Angle(movement.Velocity, Hero.CenterPosition - movement.Position) < 15f);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheBomberCarriesItsBombOverTheHeroDropsItOnHimAndLetsGoWhenHurt()
        {
            using var run = new GameRun().ToLobby();
            var bomber = Meet(run, "Bomber")[0];
            var grab = bomber.GetComponent<ActorComponentGrabSubject>();
            Assert.True(Until(run, () => grab.GetGrabObject(), 60));
            var bomb = grab.GetGrabObject();
            // The carried bomb is held at the bomber's socket, under it.
            run.Input("wait 5");
            Assert.Equal((Vector2)bomber.transform.Find("GrabSocket").position, (Vector2)bomb.transform.position);
            Assert.True(Until(run, () => Brain(bomber).ActiveStateName == "Rest", 300));
            Assert.False(grab.GetGrabObject());
            Assert.True(Until(run, () => Hero.AcHp.CurrentHp < Hero.AcHp.MaxHp, 120), "the bomb did not fall on the hero");

            // With a new bomb taken, a hurt makes it let go: the bomb falls where it is.
            Assert.True(Until(run, () => grab.GetGrabObject(), 300));
            bomb = grab.GetGrabObject();
            Hurt(bomber, 10);
            float y = bomb.transform.position.y;
            run.Input("wait 20");
            Assert.False(grab.GetGrabObject());
            Assert.True(bomb.transform.position.y < y - 0.5f, "the dropped bomb did not fall");

            // A bomber put away while it carries a bomb lets go of it too, and the bomb falls.
            Assert.True(Until(run, () => grab.GetGrabObject(), 300));
            bomb = grab.GetGrabObject();
            bomber.gameObject.SetActive(false);
            y = bomb.transform.position.y;
            run.Input("wait 20");
            Assert.True(bomb.transform.position.y < y - 0.5f, "the bomb of a bomber put away did not fall");
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheBomberV2BlowsItselfUpOnlyOnceNearTheHero()
        {
            using var run = new GameRun().ToLobby();
            run.Input("debug BomberV2");
            // The draws from here on are the same, however many strange adventures the run's levels shuffled.
            UnityEngine.Random.InitState(1);
            ActorComponentEnemy bomber = null;
            Assert.True(Until(run, () => bomber = Object.FindObjectsOfType<ActorComponentEnemy>().FirstOrDefault(b => b.name == "Enemy_BomberV2(Clone)" && Brain(b).ActiveStateName == "Fly"), 400));
            Assert.True(Vector2.Distance(bomber.transform.position, Hero.CenterPosition) > 2f);
            Assert.True(Until(run, () => Brain(bomber).ActiveStateName != "Fly", 600));
            // The fuse is lit within its check box about it (2.5 wide and high).
            Assert.InRange(Mathf.Abs(bomber.transform.position.x - Hero.CenterPosition.x), 0f, 1.3f);
            Assert.True(Until(run, () => !bomber, 120), "it did not blow up");
            Assert.True(Hero.AcHp.CurrentHp < Hero.AcHp.MaxHp, "the blast missed the hero");
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ACrowdOfRadishChildrenPartsAsItRunsAtTheHero()
        {
            using var run = new GameRun().ToLobby();
            var kids = Meet(run, "BaiLuoBo_Child");
            // Put on one spot, they would run as one but for their push boxes.
            foreach (var kid in kids)
            {
                kid.GetComponent<ActorComponentMovement>().SetPosition(new Vector2(8, 1.5f));
            }
            run.Input("wait 60");
            Assert.True(Mathf.Abs(kids[0].transform.position.x - kids[1].transform.position.x) > 0.3f,
                kids[0].transform.position + " " + kids[1].transform.position);
            Assert.True(kids.All(k => k.transform.position.x < 8), "they did not run at the hero");
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheBlueStarfishsYoungKnowTheirMother()
        {
            using var run = new GameRun().ToLobby();
            var mother = Meet(run, "LanHaiXing")[0];
            ActorComponentEnemy young = null;
            Assert.True(Until(run, () => young = Object.FindObjectsOfType<ActorComponentEnemy>().FirstOrDefault(e => e.name == "Enemy_LanHaiXing_Child(Clone)"), 600));
            run.Input("wait 2");
            Assert.Same(mother.gameObject, Brain(young).FsmVariables.GetFsmGameObject("Mother").Value);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheUrchinShedsTheSpikesItGrewAndItsCountStartsAgain()
        {
            using var run = new GameRun().ToLobby();
            var urchins = Meet(run, "UrchinSea");
            var urchin = urchins[0];
            urchins[1].GetComponent<ActorComponentMovement>().SetPosition(new Vector2(4, 1.5f));
            var counter = urchin.GetComponentInChildren<ActorComponentCounter>();
            int Spikes() => Object.FindObjectsOfType<Bullet>().Count(b => b.name.StartsWith("UrchinSeaSpike"));
            int grown = 0;
            Assert.True(Until(run, () => { grown = Spikes() == 0 ? counter.GetCount() : grown; return Spikes() > 0; }, 300));
            // It grows one a second: a few before the shedding, none left after; they fly all round.
            Assert.InRange(grown, 3, 6);
            Assert.InRange(counter.GetCount(), 0, 1);
            Assert.Equal(8, Object.FindObjectsOfType<Bullet>().Count(b => b.name.StartsWith("UrchinSeaSpike") && Vector2.Distance(b.transform.position, urchin.transform.position) < 1.5f));
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void AChestSpillsCoinsForEachHundredDamageItTakes()
        {
            using var run = new GameRun().ToLobby();
            var chest = Meet(run, "Chest")[0];
            Assert.True(chest.DropCoin > 0);
            int Coins() => Object.FindObjectsOfType<HuangBiItem>().Length;
            Hurt(chest, 60);
            run.Input("wait 5");
            Assert.Equal(0, Coins());
            Hurt(chest, 60);
            run.Input("wait 5");
            int spilled = Coins();
            Assert.True(spilled > 0, "no coins at 120 damage");
            // 120 left 20 counted: 80 more is the next hundred.
            Hurt(chest, 70);
            run.Input("wait 5");
            Assert.Equal(spilled, Coins());
            Hurt(chest, 10);
            run.Input("wait 5");
            Assert.True(Coins() > spilled);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void TheHillRadishHidesAndComesUpOnTheGroundNearTheHero()
        {
            using var run = new GameRun().ToLobby();
            var radish = Meet(run, "ShanLuoBo")[0];
            var box = radish.GetComponentInChildren<HurtBox>();
            Assert.True(Until(run, () => Brain(radish).ActiveStateName == "Hide", 300));
            run.Input("wait 2");
            Assert.False(box.gameObject.activeSelf, "its hurt box is on while it hides");
            Assert.True(Until(run, () => Brain(radish).ActiveStateName == "Stand", 200));
            // Where it came up (its movement then holds it its ray length above the ground, as all who stand).
            var up = radish.transform.position;
            run.Input("wait 2");
            Assert.True(box.gameObject.activeSelf);
            Assert.True(radish.transform.Find("Leaves").gameObject.activeSelf);
            // Up to four either side of the hero, standing on the ground below that point.
            Assert.InRange(up.x - Hero.CenterPosition.x, -4.01f, 4.01f);
            var ground = Physics2D.Raycast(up + Vector3.up * 0.5f, Vector2.down, 3, HyLayer.LayerMask_Platform);
            Assert.True(ground && ground.distance < 0.6f, "not on the ground: " + up);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ARiderIsKeptOnTheStage()
        {
            using var run = new GameRun().ToLobby();
            var rider = Meet(run, "HorseRiderWeapon")[0];
            rider.GetComponent<ActorComponentMovement>().SetPosition(new Vector2(35, 3));
            run.Input("wait 2");
            Assert.Equal(BattleLogic.Instance.CurrentStageBound.size.x / 2, rider.transform.position.x, 2);
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// Every family kind of the themes' waves, put in one fight: each one's FSM goes through its
        /// states without an error.
        /// </summary>
        [Fact]
        public void EveryFamilyKindActs()
        {
            using var run = new GameRun().ToLobby();
            Meet(run, "Chest");
            var keys = new[] { "Forest", "Gobi", "Cave" }.SelectMany(Start.Prefabs.FamilyKeys).ToArray();
            var fsms = keys.Select((k, i) => Brain(EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, Start.Prefabs.Kind(k),
                new Vector2(-16 + i * 1.2f, 1.5f), Quaternion.identity, false))).ToArray();
            // Kept from harm (the idle hero's stomps and explosions would fell the weaker ones), but for the chests, which act when hurt.
            foreach (var fsm in fsms.Where(b => !b.transform.parent.name.StartsWith("Enemy_Chest")))
            {
                fsm.GetComponentInParent<ActorComponentHurt>().SetHurtIgnore(true);
            }
            var seen = fsms.Select(_ => new HashSet<string>()).ToArray();
            for (int f = 0; f < 900; f += 5)
            {
                run.Input("wait 5");
                if (f == 240)
                {
                    // The chests act when hurt.
                    foreach (var chest in fsms.Where(b => b && b.transform.parent.name.StartsWith("Enemy_Chest")))
                    {
                        Hurt(chest.GetComponentInParent<ActorComponentEnemy>(), 100);
                    }
                }
                for (int i = 0; i < fsms.Length; i++)
                {
                    // A state passed through within a frame shows by its finished actions.
                    if (fsms[i])
                    {
                        seen[i].UnionWith(fsms[i].Fsm.States.Where(s => s == fsms[i].Fsm.ActiveState || s.Actions.Any(a => a.Finished)).Select(s => s.Name));
                    }
                }
            }
            var idle = keys.Where((k, i) => seen[i].Count < 2).ToArray();
            Assert.True(idle.Length == 0, "stuck in one state: " + string.Join(", ", idle));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(3)));
        }
    }
}
