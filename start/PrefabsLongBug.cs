using System;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// PlayMaker's Call Method on a component of the FSM's actor (the LongBug's designers call its
    /// helper by name): once on entering, or every frame. A returned event name is sent to the FSM;
    /// a single call that returns none finishes.
    /// </summary>
    public class FsmCall<T> : FsmStateAction where T : Component
    {
        public Func<T, FsmVariables, string> Run;
        public bool EveryFrame;
        T _target;

        public override void OnEnter()
        {
            _target = Owner.GetComponentInParent<T>();
            Call();
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                Call();
            }
        }

        void Call()
        {
            var fsmEvent = Run(_target, Fsm.Variables);
            if (fsmEvent != null)
            {
                Fsm.Event(fsmEvent);
            }
            else if (!EveryFrame)
            {
                Finish();
            }
        }
    }

    /// <summary>
    /// The Cave's boss, LongBug (StaticDataEnemy "LongBugBoss", a boss): a flying segmented body.
    /// The root moves along its right axis (LongBugHelper); a waving child (WaveMotion) leaves a trail
    /// (StepRecorder) that the body slots follow (LongBugSlotControl2); the head and tail ride the first
    /// and last slots, and a bomber sits on each slot between them (LongBugIncubator). Its brain greets,
    /// wanders across the stage side to side, dashes at the hero once hurt enough, and bids farewell.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The LongBug boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe LongBugTribe => TribeOf(BuildLongBug());

        /// <summary>The bomber that rides a body slot: an enemy with its Spine skeleton (blank).</summary>
        static StaticDataEnemy BuildBomberLongBug()
        {
            var data = BuildEnemy("BomberLongBug", StaticDataPkEnemy.BomberLongBug, 30, brain: BomberBrain);
            var go = data.Prefab.gameObject;
            Build.Child<Spine.Unity.SkeletonAnimation>("Spine", go.transform).gameObject.AddComponent<MeshRenderer>();
            var movement = go.GetComponent<ActorComponentMovement>();
            movement.TeleportWhenUnder0 = false;
            movement.Bounded = false;
            movement.CheckNormalPlatform = false;
            return data;
        }

        static StaticDataEnemy BuildLongBug()
        {
            var data = BossEnemy("LongBugBoss", StaticDataPkEnemy.LongBugBoss, 600);
            var go = data.Prefab.gameObject;
            var movement = go.GetComponent<ActorComponentMovement>();
            movement.RotationUpdateType = ActorComponentMovement.RotationUpdateTypeEnum.Manual;
            movement.TeleportWhenUnder0 = false;
            movement.Bounded = false;
            movement.CheckNormalPlatform = false;

            // The head takes the hits and hurts by touch; the tail trails.
            var head = Build.Go("Head", go.transform).transform;
            go.transform.Find("HurtBox").SetParent(head, false);
            go.transform.Find("HitBox").SetParent(head, false);
            var tail = Build.Go("Tail", go.transform).transform;

            var wave = Build.Go("Wave", go.transform);
            var recorder = wave.AddComponent<StepRecorder>();
            recorder.MaxPointCount = 12;
            var slots = go.AddComponent<LongBugSlotControl2>();
            slots.Recorder = recorder;

            var bombers = ScriptableObject.CreateInstance<CreateLogic>();
            bombers.name = "CreateLogic_BomberLongBug";
            bombers.CreateList[0].EnemyData = BuildBomberLongBug();
            bombers.CreateList[0].IsEnemyMustKill = false;
            var incubator = go.AddComponent<LongBugIncubator>();
            incubator.HeadTransform = head;
            incubator.TailTransform = tail;
            incubator.SpawnTime = 5f;
            incubator.BomberCreateLogic = bombers;

            var profile = ScriptableObject.CreateInstance<LongBugProfile>();
            var helper = go.AddComponent<LongBugHelper>();
            helper.Profile = profile;
            helper.Wave = wave.AddComponent<WaveMotion>();
            helper.Recorder = recorder;
            helper.SlotControl = slots;
            helper.Incubator = incubator;
            helper.Movement = movement;
            helper.Hp = go.GetComponent<ActorComponentHp>();
            helper.MinWanderingHeight = 3f;
            helper.MaxWanderingHeight = 7f;
            helper.WanderingWidth = 24f;
            helper.DashHp = 150f;
            helper.DashingDistance = 12f;

            var dash = ScriptableObject.CreateInstance<LongBugProfile>();
            dash.Speed = 16f;
            dash.VerticalAmplitude = 0.5f;
            // The body keeps up with the faster head.
            dash.SeekSpeed = 25f;
            dash.SeekRatio = 4f;
            dash.MaxSteeringForce = 400f;
            AddLongBugBrain(go, profile, dash);
            return data;
        }

        /// <summary>
        /// The brain: hello (the body gathers and its bombers grow) → wander: pick the enter point on its
        /// own side, turn toward it, then cross the stage along its wandering heading until outside →
        /// dash when hurt enough (turn toward the point at the hero's height, aim at the hero, rush
        /// across at the dash profile's speed) else wander again; its death → bye.
        /// </summary>
        static void AddLongBugBrain(GameObject go, LongBugProfile wander, LongBugProfile dash)
        {
            var brain = Build.Go("Brain", go.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            FsmStateAction Call(Func<LongBugHelper, FsmVariables, string> run, bool everyFrame = false) =>
                FsmStateAction.Create<FsmCall<LongBugHelper>>(a => { a.Run = run; a.EveryFrame = everyFrame; });
            FsmStateAction Turn() => Call((h, v) => { h.RotateToPoint(v.GetFsmVector2("Point").Value); return null; }, true);
            FsmStateAction Arrive() => FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
            {
                a.Origin = new FsmOwnerDefault();
                a.TargetPoint = new FsmVector2("Point");
                a.Extents = new Vector2(1f, 1f);
                a.MinDistanceToHlb = 0f;
                a.MinTime = 0f;
                a.MaxTime = 4f;
                a.FinishEvent = FsmEvent.Finished;
            });
            FsmStateAction[] Cross() => new FsmStateAction[]
            {
                FsmStateAction.Create<ActionSetRotation>(a => a.Rotation = new FsmFloat("Angle")),
                FsmStateAction.Create<ActionGetPosition>(a => { a.Pos = new FsmVector2("Pos"); a.EveryFrame = true; }),
                FsmStateAction.Create<ActionGetRight>(a => { a.StoreRightDirection = new FsmVector2("Right"); a.EveryFrame = true; }),
                FsmStateAction.Create<ActionIsOutside>(a =>
                {
                    a.Direction = new FsmVector2("Right");
                    a.Position = new FsmVector2("Pos");
                    a.CheckHorizontal = true;
                    a.BoundaryLeft = -13f;
                    a.BoundaryRight = 13f;
                    a.OnOutside = FsmEvent.GetFsmEvent("OUTSIDE");
                }),
            };

            fsm.AddState("Hello",
                Call((h, v) => { h.Init(); return null; }),
                FsmStateAction.Create<ActionDoTriggerEventBossHello>(a => a.ShowSekiro = true));
            fsm.AddState("WanderPoint", Call((h, v) =>
            {
                v.GetFsmVector2("Point").Value = h.GetWanderingEnterPoint();
                v.GetFsmFloat("Angle").Value = h.GetWanderingRotation();
                return null;
            }));
            fsm.AddState("WanderTurn", Turn(), Arrive());
            fsm.AddState("Wander", Cross());
            fsm.AddState("Choose", Call((h, v) => h.ShouldIDash() ? "DASH" : null));
            fsm.AddState("DashPoint", Call((h, v) =>
            {
                v.GetFsmVector2("Point").Value = h.GetDashingEnterPoint();
                return null;
            }));
            fsm.AddState("DashTurn", Turn(), Arrive());
            fsm.AddState("DashAim", Call((h, v) =>
            {
                v.GetFsmFloat("Angle").Value = h.GetDashingRotation();
                h.ApplyProfile(dash);
                h.ResetLostHp();
                return null;
            }));
            fsm.AddState("Dash", Cross());
            fsm.AddState("DashEnd", Call((h, v) => { h.ApplyProfile(wander); return null; }));
            fsm.AddState("Bye", FsmStateAction.Create<ActionDoTriggerEventBossBye>(a => a.ShowSekiro = true));
            fsm.AddState("Dead");
            fsm.AddTransition("Hello", "FINISHED", "WanderPoint");
            fsm.AddTransition("WanderPoint", "FINISHED", "WanderTurn");
            fsm.AddTransition("WanderTurn", "FINISHED", "Wander");
            fsm.AddTransition("Wander", "OUTSIDE", "Choose");
            fsm.AddTransition("Choose", "FINISHED", "WanderPoint");
            fsm.AddTransition("Choose", "DASH", "DashPoint");
            fsm.AddTransition("DashPoint", "FINISHED", "DashTurn");
            fsm.AddTransition("DashTurn", "FINISHED", "DashAim");
            fsm.AddTransition("DashAim", "FINISHED", "Dash");
            fsm.AddTransition("Dash", "OUTSIDE", "DashEnd");
            fsm.AddTransition("DashEnd", "FINISHED", "WanderPoint");
            fsm.AddGlobalTransition("Die", "Bye");
            fsm.AddTransition("Bye", "FINISHED", "Dead");
        }
    }
}
