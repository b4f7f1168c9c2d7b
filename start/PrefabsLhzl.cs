using System.Linq;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Lhzl's boss (StaticDataEnemy "LhzlBoss", a boss): the boss actor standing at the stage's
    /// enemy socket, whose brain holds a cross of rays (RayController) and the laser helper
    /// (LhzlBossLaserHelper). Its brain greets, turns the cross so that one ray points at the hero,
    /// lays a laser field along each ray (warning first, then hurting), takes them away after a
    /// while, then turns again and casts a beam (Laser) from its head along the ray at the hero
    /// (ActionDoCreateLogicForLaser), and again; the cross sits at its head (LhzlBossHelper.FollowHead)
    /// whichever way it turned. Its death is the bye, its lasers and beam gone with it.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The Lhzl boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe LhzlTribe => TribeOf(BuildLhzl());

        static StaticDataEnemy BuildLhzl()
        {
            var data = BossEnemy("LhzlBoss", StaticDataPkEnemy.LhzlBoss, 400);
            var go = data.Prefab.gameObject;
            var fsm = BossBrain(go, "Aim");
            var head = Build.Go("Head", go.transform).transform;
            head.localPosition = new Vector3(0, 0.5f, 0);
            var helper = fsm.gameObject.AddComponent<LhzlBossHelper>();
            helper.HeadTransform = head;
            helper.OriginObject = go;
            go.AddComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Beam", CreateLogic = SpellLogic("LhzlBeam", BuildLhzlBeam(), 0), Socket = head },
            };
            var lasers = fsm.gameObject.AddComponent<LhzlBossLaserHelper>();
            lasers.Owner = go.GetComponent<ActorComponentBase>();
            // A laser: a long field from its ray's origin along the ray, turned and carried with it,
            // warning for a second, then hurting until it is taken away.
            var laser = WbField("LhzlLaser", new Vector2(16, 0.5f), 200, 1f, -1);
            laser.transform.Find("HitBox").localPosition = new Vector3(8, 0, 0);
            // Gone with its ray (the boss fallen).
            laser.GetComponent<Field>().KillSelfWhenFollowNull = true;
            lasers.CreateLogicForLaser = SpellLogic("LhzlLaser", laser, 0);
            var ends = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var ray = Build.Go("Ray" + i, fsm.transform);
                ray.AddComponent<RayController>();
                ray.transform.localRotation = Quaternion.Euler(0, 0, 90 * i);
                // The beam's far end along the ray.
                ends[i] = Build.Go("End", ray.transform);
                ends[i].transform.localPosition = new Vector3(30, 0, 0);
            }

            FsmStateAction Call(System.Action<LhzlBossLaserHelper> run) =>
                FsmStateAction.Create<FsmCall<LhzlBossLaserHelper>>(a => a.Run = (h, v) => { run(h); return null; });
            FsmStateAction Wait(float time) => FsmStateAction.Create<ActionWait>(a => { a.Time = time; a.FinishEvent = FsmEvent.Finished; });
            // The cross's right points away from the hero: its opposite ray points at him.
            FsmStateAction Turn() => FsmStateAction.Create<FsmCall<LhzlBossHelper>>(a => a.Run = (h, v) =>
            {
                h.GetComponent<LhzlBossLaserHelper>().SetRotationFleeHlb();
                h.FollowHead(h.GetComponentsInChildren<RayController>().Select(r => r.gameObject).ToArray());
                return null;
            });
            fsm.AddState("Aim", Turn());
            fsm.AddState("Fire", Call(h => h.Spawn(h.GetComponentsInChildren<RayController>().Select(r => r.transform).ToArray())), Wait(2.5f));
            fsm.AddState("Stop", Call(h => h.Despawn()), Wait(1.5f));
            fsm.AddTransition("Aim", "FINISHED", "Fire");
            fsm.AddTransition("Fire", "FINISHED", "Stop");
            fsm.AddState("Beam", Turn(), FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionDoCreateLogicForLaser>(a =>
            {
                a.CreateLogicName = "Beam";
                a.StartFollow = new FsmGameObject { Value = head.gameObject };
                a.EndFollow = new FsmGameObject { Value = ends[2] };
            }), Wait(3f));
            fsm.AddTransition("Stop", "FINISHED", "Beam");
            fsm.AddTransition("Beam", "FINISHED", "Aim");
            return data;
        }

        /// <summary>
        /// The beam: a laser stretched from its start to its end follow, warning for a second (its
        /// warning chain), then hurting the hero in its line every half second for a second and a half.
        /// </summary>
        static GameObject BuildLhzlBeam()
        {
            var go = BlankSpell("LhzlBeam");
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.EnemySpell;
            // A unit long along x from the start: the laser scales it to the beam's length.
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.offset = new Vector2(0.5f, 0);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            var laser = go.AddComponent<Laser>();
            laser.HitActorType = new[] { ActorType.Hlb };
            laser.HitInterval = 0.5f;
            laser.Width = 0.5f;
            laser.WarningTime = 1f;
            laser.ActiveTime = 1.5f;
            laser.RunOffDamage = 0;
            laser.HitDamage = 200;
            laser.Sfx = new AK.Wwise.Event();
            laser.WarningChainPrefab = BeamChain("LhzlBeamWarning");
            laser.ActiveChainPrefab = BeamChain("LhzlBeamActive");
            return go;
        }

        /// <summary>A chain effect drawn as one line between its two follows.</summary>
        static GameObject BeamChain(string name)
        {
            var go = Prefab(name);
            var line = Build.Child<LineRenderer>("Line", go.transform);
            line.positionCount = 2;
            go.AddComponent<ChainEffect>().Lines = new[] { line };
            return go;
        }
    }
}
