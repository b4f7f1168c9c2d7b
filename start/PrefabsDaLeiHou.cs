using _VeldaRia.Scripts;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The Mountain theme's boss, DaLeiHou (StaticDataEnemy "DaLeiHouBoss", a boss): the boss actor
    /// hovering over the stage, its brain's DaLeiHouHelper picking each next move among those whose
    /// cooldown is over (a rest, a hammer swung on its chain about its body, a slam down and back up
    /// by the helper's own tweens). Its brain greets, rises, picks and moves, and bids farewell on
    /// its death.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The DaLeiHou boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe DaLeiHouTribe => TribeOf(BuildDaLeiHou());

        static StaticDataEnemy BuildDaLeiHou()
        {
            var data = BossEnemy("DaLeiHouBoss", StaticDataPkEnemy.DaLeiHouBoss, 400);
            var go = data.Prefab.gameObject;
            // It moves only by its helper's tweens.
            go.GetComponent<ActorComponentMovement>().IsManuallyUpdatePosition = true;
            var socket = Build.Go("SpellSocket", go.transform).transform;
            socket.localPosition = new Vector3(0, 0.5f, 0);
            go.AddComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Hammer", CreateLogic = SpellLogic("DaLeiHouHammer", BuildDaLeiHouHammer(), 5), Socket = socket },
            };

            var fsm = BossBrain(go, "Rise");
            var helper = fsm.gameObject.AddComponent<DaLeiHouHelper>();
            helper.SocketForLaser = Build.Go("SocketForLaser", fsm.transform).transform;
            helper.BianActions = new BehaviorAction[0];
            // A rest is always ready; the hammer and the slam wait out their cooldowns.
            helper.NoBianActions = new[]
            {
                new BehaviorAction { EventName = "IDLE", CooldownTime = 0 },
                new BehaviorAction { EventName = "HAMMER", CooldownTime = 6 },
                new BehaviorAction { EventName = "SLAM", CooldownTime = 3 },
            };
            FsmStateAction Tween(string method) => FsmStateAction.Create<StartCoroutineAndWait2>(a =>
            {
                a.GameObject = new FsmOwnerDefault();
                a.Behaviour = typeof(DaLeiHouHelper).FullName;
                a.FunctionCall = new FunctionCall { FunctionName = method };
            });
            fsm.AddState("Rise", Tween(nameof(DaLeiHouHelper.GoOut)));
            fsm.AddState("Think", FsmStateAction.Create<FsmCall<DaLeiHouHelper>>(a => a.Run = (h, v) => h.TriggerAction()));
            fsm.AddState("Rest", FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Hammer", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Hammer"),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Slam", Tween(nameof(DaLeiHouHelper.PushDown)));
            fsm.AddTransition("Rise", "FINISHED", "Think");
            fsm.AddTransition("Think", "IDLE", "Rest");
            fsm.AddTransition("Think", "HAMMER", "Hammer");
            fsm.AddTransition("Think", "SLAM", "Slam");
            fsm.AddTransition("Rest", "FINISHED", "Think");
            fsm.AddTransition("Hammer", "FINISHED", "Think");
            fsm.AddTransition("Slam", "FINISHED", "Rise");
            FitDaLeiHouPoop(go, fsm, helper);
            return data;
        }

        /// <summary>
        /// The hammer: an enemy bullet that swings below its owner's effect socket (BulletHammer)
        /// for six seconds, hurting the hero once a second, its chain's links spread from the socket
        /// to the head (HammerChain).
        /// </summary>
        static GameObject BuildDaLeiHouHammer()
        {
            var go = WbBullet("DaLeiHouHammer", 150);
            var bullet = go.GetComponent<Bullet>();
            bullet.BreakOnHit = false;
            bullet.MinHitIntervalForEachActor = 1f;
            bullet.DefaultMaxLifeTime = 6f;
            bullet.DespawnOnOutOfBound = false;
            var hammer = go.AddComponent<BulletHammer>();
            hammer.Root = Build.Go("Root", go.transform).transform;
            var chain = go.AddComponent<HammerChain>();
            chain.Origin = hammer.Root;
            chain.Target = Build.Go("Head", go.transform).transform;
            var links = new Transform[4];
            for (int i = 0; i < links.Length; i++)
            {
                links[i] = Build.Go("Link" + i, hammer.Root).transform;
            }
            // The editor's serialized link list.
            typeof(HammerChain).GetField("ChainNodes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(chain, links);
            return go;
        }
    }
}
