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
    /// while, rests, and again; its death is the bye, its lasers gone with their rays.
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
            var lasers = fsm.gameObject.AddComponent<LhzlBossLaserHelper>();
            lasers.Owner = go.GetComponent<ActorComponentBase>();
            // A laser: a long field from its ray's origin along the ray, turned and carried with it,
            // warning for a second, then hurting until it is taken away.
            var laser = WbField("LhzlLaser", new Vector2(16, 0.5f), 200, 1f, -1);
            laser.transform.Find("HitBox").localPosition = new Vector3(8, 0, 0);
            // Gone with its ray (the boss fallen).
            laser.GetComponent<Field>().KillSelfWhenFollowNull = true;
            lasers.CreateLogicForLaser = SpellLogic("LhzlLaser", laser, 0);
            for (int i = 0; i < 4; i++)
            {
                var ray = Build.Go("Ray" + i, fsm.transform);
                ray.AddComponent<RayController>();
                ray.transform.localPosition = new Vector3(0, 0.5f, 0);
                ray.transform.localRotation = Quaternion.Euler(0, 0, 90 * i);
            }

            FsmStateAction Call(System.Action<LhzlBossLaserHelper> run) =>
                FsmStateAction.Create<FsmCall<LhzlBossLaserHelper>>(a => a.Run = (h, v) => { run(h); return null; });
            FsmStateAction Wait(float time) => FsmStateAction.Create<ActionWait>(a => { a.Time = time; a.FinishEvent = FsmEvent.Finished; });
            // The cross's right points away from the hero: its opposite ray points at him.
            fsm.AddState("Aim", Call(h => h.SetRotationFleeHlb()));
            fsm.AddState("Fire", Call(h => h.Spawn(h.GetComponentsInChildren<RayController>().Select(r => r.transform).ToArray())), Wait(2.5f));
            fsm.AddState("Stop", Call(h => h.Despawn()), Wait(1.5f));
            fsm.AddTransition("Aim", "FINISHED", "Fire");
            fsm.AddTransition("Fire", "FINISHED", "Stop");
            fsm.AddTransition("Stop", "FINISHED", "Aim");
            return data;
        }
    }
}
