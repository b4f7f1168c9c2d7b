using _VeldaRia.Scripts.Alraro;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Family kinds with a body: besides the brain, the actor's own FSM "Body" on its root, where the
    /// game's actions that read the actor's own components (its movement, hit and hurt boxes, its
    /// enemy part, its play maker) find them; the body tells the brain what to do through the
    /// actor's play maker (ActionDoBroadcastEvent). Built as the other family kinds are (FamilyKind).
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// The actor's root FSM beside its brain; it starts with its actor, so it first waits out the
        /// birth (ActorComponentEnemy.BornTime).
        /// </summary>
        static PlayMakerFSM Body(PlayMakerFSM brain, params FsmStateAction[] afterBirth)
        {
            var body = brain.transform.parent.gameObject.AddComponent<PlayMakerFSM>();
            body.FsmName = "Body";
            body.AddState("Born", With(afterBirth, BodyPause(brain, ActorComponentEnemy.BornTime)));
            return body;
        }

        /// <summary>A pause in the body, timed by its actor's time through the brain (ActionWait's BrainObject).</summary>
        static FsmStateAction BodyPause(PlayMakerFSM brain, float time) =>
            FsmStateAction.Create<ActionWait>(a =>
            {
                a.BrainObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject(brain.gameObject) };
                a.Time = time;
                a.FinishEvent = FsmEvent.Finished;
            });

        /// <summary>Four over the hero's centre.</summary>
        static FsmStateAction OverHero(FsmVector2 store) => NearHero(Vector2.zero, new Vector2(0, 4), store);

        /// <summary>Finishes once it stands within these half sizes of the point (after half a second), or in time (ActionWaitDistanceWithin).</summary>
        static FsmStateAction Reach(FsmVector2 point, Vector2 extents, float maxTime) =>
            FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
            {
                a.TargetPoint = point;
                a.Extents = extents;
                a.MinDistanceToHlb = 0f;
                a.MinTime = 0.5f;
                a.MaxTime = maxTime;
                a.FinishEvent = FsmEvent.Finished;
            });

        static FsmStateAction Tell(string ev) => FsmStateAction.Create<ActionDoBroadcastEvent>(a => a.Event = ev);

        /// <summary>
        /// The shielded KuiHouer: its body makes for a spot beside the hero on its own side, or his
        /// other side near a wall (ActionGetDestinationAccordingToTarget), and strikes once there, its
        /// hit boxes on only then (ActionDoEnableHitBox); aimed at by the hero's weapon
        /// (ActionCheckHlbWeaponAim) it guards a while: hurt boxes off, model tilted behind its shield,
        /// its animation slowed. The brain walks toward the hero's side, holds or charges as told.
        /// </summary>
        static StaticDataEnemy BuildShieldKuiHouer()
        {
            var (data, go, fsm) = FamilyKind("KuiHouerQiYu_WeaponAim", StaticDataPkEnemy.KuiHouerQiYu_WeaponAim, 300, 30);
            var skeleton = go.transform.Find("Model").gameObject.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            go.AddComponent<ActorComponentSpineAnimation>();

            var hero = new FsmVector2("Hero");
            var spot = new FsmVector2("Spot");
            var distance = new FsmFloat("Distance");
            var body = Body(fsm, FsmStateAction.Create<ActionDoEnableHitBox>(a => a.Enable = false));
            body.AddState("Seek",
                FsmStateAction.Create<ActionGetHlbPos>(a => { a.Pos = hero; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionGetDestinationAccordingToTarget>(a => { a.StoreDestination = spot; a.TargetPosition = hero; a.OffsetX = 1.5f; a.OffsetY = 0f; a.BodyWidth = 1f; }),
                FsmStateAction.Create<ActionCheckHlbWeaponAim>(a => { a.TrueEvent = "AIMED"; a.FalseEvent = ""; a.AimAngle = 20f; }),
                Reach(spot, new Vector2(0.6f, 2f), 4f));
            body.AddState("Guard",
                FsmStateAction.Create<ActionDoEnableHurtBox>(a => a.Enable = false),
                FsmStateAction.Create<ActionSetModelRotation>(a => a.Rotation = -30f),
                // Planted: no knock moves it.
                FsmStateAction.Create<ActionSetMovementType>(a => a.IsManuallyUpdatePosition = true),
                Tell("Guard"), BodyPause(fsm, 1f));
            body.AddState("Open",
                FsmStateAction.Create<ActionDoEnableHurtBox>(a => a.Enable = true),
                FsmStateAction.Create<ActionSetModelRotation>(a => a.Rotation = 0f),
                FsmStateAction.Create<ActionSetPositionUpdateType>(a => a.IsManuallyUpdatePosition = false),
                Tell("Walk"), BodyPause(fsm, 1.5f));
            body.AddState("Strike", FsmStateAction.Create<ActionDoEnableHitBox>(a => a.Enable = true), Tell("Strike"), FsmStateAction.Create<ActionDoHitHlb>(), BodyPause(fsm, 0.6f));
            // After the strike: how near the hero it ended, for the sound (the game's RTPC ToHlbDistance).
            body.AddState("Recover",
                FsmStateAction.Create<ActionDoEnableHitBox>(a => a.Enable = false),
                FsmStateAction.Create<ActionGetHlbDistanceUseBox>(a => a.GetDistance = distance),
                FsmStateAction.Create<ActionSetRtpc>(a => { a.SfxName = "ToHlbDistance"; a.Value = distance; }),
                Tell("Walk"), BodyPause(fsm, 1f));
            body.AddTransition("Born", "FINISHED", "Seek");
            body.AddTransition("Seek", "AIMED", "Guard");
            Cycle(body, "Guard", "Open", "Seek", "Strike", "Recover");
            body.AddTransition("Recover", "FINISHED", "Seek");

            var dir = new FsmVector2("Dir");
            fsm.AddState("Walk", With(HeroSide(dir, 1f), Move(dir, 2f), Pause(0.5f)));
            fsm.AddState("Guard", SlowDown(), FsmStateAction.Create<ActionSetSpineAnimationTimeScale>(a => { a.TimeScale = 0.3f; a.EveryFrame = true; }));
            fsm.AddState("Strike", With(HeroSide(dir, 1f), Move(dir, 9f), Pause(0.6f)));
            Cycle(fsm, "Walk");
            fsm.AddTransition("Strike", "FINISHED", "Walk");
            foreach (var ev in new[] { "Walk", "Guard", "Strike" })
            {
                fsm.AddGlobalTransition(ev, ev);
            }
            AddStun(fsm, "Walk");
            return data;
        }

        /// <summary>
        /// The flying YueHouer that dives: it flies through platforms (ActionSetMovementCheckPlatform),
        /// its stick toward a point over the hero held inside a box about itself (ActionDoActiveBound,
        /// ActionDoBoundVector2 in its body), turning (ActionTickRotateByGamepadStick) and moving as the
        /// stick says at its own pace (ActionTickMoveByGamepadStickManuallyUpdate), its wings beating
        /// (ActorComponentClassicAnimation's animator); over the stage's upper part (ActionGetBound,
        /// ActionCheckPosition) or in time, it dives past the hero, a little ahead of him
        /// (ActionDirectionManipulate).
        /// </summary>
        static StaticDataEnemy BuildDiver()
        {
            var (data, go, fsm) = FamilyKind("YueHouerFly_Melee", StaticDataPkEnemy.YueHouerFly_Melee, 150, 0);
            var model = go.transform.Find("Model");
            var animation = go.AddComponent<ActorComponentClassicAnimation>();
            animation.Animator = model.gameObject.AddComponent<Animator>();
            animation.UpdateVerticalScaleBySpeedTrans = model;

            // The body: the point over the hero (held within reach, a box about itself); there, or in
            // time, it tells the brain to dive.
            var over = new FsmVector2("Over");
            var body = Body(fsm);
            body.AddState("Aim",
                OverHero(over),
                FsmStateAction.Create<ActionDoActiveBound>(a => { a.Width = 16f; a.Height = 8f; a.GetMin = new FsmVector2("Min"); a.GetMax = new FsmVector2("Max"); }),
                FsmStateAction.Create<ActionDoBoundVector2>(a => { a.StoreVector2 = over; a.BoundMin = new FsmVector2("Min"); a.BoundMax = new FsmVector2("Max"); }),
                FsmStateAction.Create<ActionGetTargetDir>(a => { a.StoreDir = new FsmVector2("ToOver"); a.StoreDistance = new FsmFloat { UseVariable = true }; a.Target = over; a.EveryFrame = true; }),
                Reach(over, new Vector2(1f, 1f), 3f));
            body.AddState("Dive", Tell("Dive"), BodyPause(fsm, 1.5f));
            body.AddTransition("Born", "FINISHED", "Aim");
            Cycle(body, "Aim", "Dive");

            var top = new FsmFloat("Top");
            var dir = new FsmVector2("Dir");
            fsm.AddState("Rise",
                FsmStateAction.Create<ActionSetMovementCheckPlatform>(a => { a.CheckNormalPlatform = false; a.CheckOneWayPlatform = false; }),
                FsmStateAction.Create<ActionDoAnimatorSetBool>(a => { a.Name = "Attack"; a.Value = false; }),
                FsmStateAction.Create<ActionDoAnimatorSetFloat>(a => { a.Name = "WingsSpeed"; a.SetVal = 1f; }),
                FsmStateAction.Create<ActionGetHlbTransform>(a => a.StoreTransform = new FsmObject("HeroTransform")),
                FsmStateAction.Create<ActionGetBound>(a => a.StoreBoundMaxY = top),
                FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = top; a.Scale = 0.7f; a.StoreFloat = top; }),
                OverHero(new FsmVector2("Over")),
                Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToTargetPos, 4f, a => a.TargetPos = new FsmVector2("Over")),
                FsmStateAction.Create<ActionTickRotateByGamepadStick>(a => a.RotateSpeed = 360f),
                FsmStateAction.Create<ActionTickMoveByGamepadStickManuallyUpdate>(a => a.Speed = 4f),
                FsmStateAction.Create<ActionCheckPosition>(a => { a.Type = ActionCheckPosition.CheckTypeEnum.YGreaterThan; a.Y = top; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Dive",
                HeroDirection(dir, false),
                FsmStateAction.Create<ActionDirectionManipulate>(a => { a.Dir = dir; a.DeltaAngle = -10f; a.StoreDir = dir; }),
                FsmStateAction.Create<ActionDoAnimatorSetTrigger>(a => a.Name = "Jump"),
                FsmStateAction.Create<ActionDoAnimatorSetBool>(a => { a.Name = "Attack"; a.Value = true; }),
                FsmStateAction.Create<ActionDoAnimatorSetFloat>(a => { a.Name = "WingsSpeed"; a.SetVal = 3f; a.EveryFrame = true; }),
                Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.Direction, 0.9f, a => a.Dir = dir),
                FsmStateAction.Create<ActionTickRotateByGamepadStick>(a => a.RotateSpeed = 720f),
                FsmStateAction.Create<ActionTickMoveByGamepadStickManuallyUpdate>(a => a.Speed = 9f));
            Cycle(fsm, "Rise", "Dive");
            fsm.AddGlobalTransition("Dive", "Dive");
            AddStun(fsm, "Rise");
            return data;
        }
    }
}
