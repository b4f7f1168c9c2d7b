using _VeldaRia.Scripts.Alraro;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The family kinds that lead followers (ActorComponentFollowTarget) and the followers
    /// (ActorComponentFollower): NinjaWooGuy calls a line of NinjaWooGuy_Next, each following the
    /// one before it (ActionDoCreateFollowersQueue); the mother YueHouer calls her kids to her sides
    /// (ActionDoSpawnFollowers); the big star XingXingL sows its young on the platforms. The follow and
    /// platform parts sit on the actor itself (the followers are made of its whole prefab), so the
    /// actions that read them run in an FSM "Body" there; the brain moves as the body tells it.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>These kinds of each theme's waves.</summary>
        static string[] LeaderKeys(string theme) => theme switch
        {
            "Gobi" => new[] { "NinjaWooGuy", "YueHouer" },
            "Cave" => new[] { "XingXingL" },
            _ => new string[0],
        };

        /// <summary>The FSM on the actor itself, where the actions that read its follow parts run.</summary>
        static PlayMakerFSM Body(GameObject go)
        {
            var body = go.AddComponent<PlayMakerFSM>();
            body.FsmName = "Body";
            return body;
        }

        static FsmOwnerDefault Specify(GameObject go) =>
            new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } };

        /// <summary>A leader: its follow sockets at these places about it, its followers of this kind.</summary>
        static ActorComponentFollowTarget Leader(GameObject go, string follower, params Vector2[] sockets)
        {
            var lead = go.AddComponent<ActorComponentFollowTarget>();
            typeof(ActorComponentFollowTarget).GetField("FollowerGameObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(lead, Kind(follower).Prefab.GetComponent<ActorComponentFollower>());
            lead.FollowSockets = new Transform[sockets.Length];
            for (int i = 0; i < sockets.Length; i++)
            {
                lead.FollowSockets[i] = Build.Go("FollowSocket" + i, go.transform).transform;
                lead.FollowSockets[i].localPosition = sockets[i];
            }
            return lead;
        }

        /// <summary>
        /// A leader's body: on the event it calls its followers once and sets the flag (ActionGetSign
        /// of 1) that its brain waits for.
        /// </summary>
        static void LeaderBody(GameObject go, FsmStateAction call, string ev, string flag)
        {
            var body = Body(go);
            body.AddState("Idle");
            body.AddState("Call", call, FsmStateAction.Create<ActionGetSign>(a => { a.Val = 1f; a.IsPositive = new FsmBool(flag); }));
            body.AddState("Done");
            body.AddTransition("Idle", ev, "Call");
            body.AddTransition("Call", "FINISHED", "Done");
        }

        /// <summary>The brain sends its body the event until the body's flag is set (ActionSendEventAndWaitBool2).</summary>
        static FsmStateAction TellBody(GameObject go, string ev, string flag) =>
            FsmStateAction.Create<ActionSendEventAndWaitBool2>(a =>
            {
                a.SendTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = Specify(go) };
                a.SendEvent = Ev(ev);
                a.FsmObject = Specify(go);
                a.FsmName = "Body";
                a.VariableName = flag;
            });

        /// <summary>
        /// NinjaWooGuy: once born it has its body call its line (ActionSendEventAndWaitBool3 waits
        /// for the body's "Queued"), then runs at the hero's side and leaps at him.
        /// </summary>
        static StaticDataEnemy BuildWooGuy()
        {
            var (data, go, fsm) = FamilyKind("NinjaWooGuy", StaticDataPkEnemy.NinjaWooGuy, 200, 30);
            Leader(go, "NinjaWooGuy_Next", new Vector2(-0.9f, 0), new Vector2(-1.8f, 0), new Vector2(-2.7f, 0));
            LeaderBody(go, FsmStateAction.Create<ActionDoCreateFollowersQueue>(), "QUEUE", "Queued");

            fsm.AddState("Call", FsmStateAction.Create<ActionSendEventAndWaitBool3>(a =>
            {
                a.SendTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObjectFSM, gameObject = Specify(go), fsmName = "Body" };
                a.SendEvent = "QUEUE";
                a.FsmObject = Specify(go);
                a.FsmName = "Body";
                a.VariableName = "Queued";
            }));
            fsm.AddState("Run", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 2f), StickMove(3));
            fsm.AddState("Leap", LeapAtHero(9));
            fsm.AddState("Air", Pause(2f));
            fsm.AddTransition("Air", "GotGround", "Run");
            Cycle(fsm, "Run", "Leap", "Air");
            fsm.AddTransition("Call", "FINISHED", "Run");
            AddStun(fsm, "Run");
            return data;
        }

        /// <summary>
        /// The mother YueHouer: once born her body calls her kids to her sides (TellBody "Brooded"); she walks toward the hero's side the faster the more she is hurt.
        /// </summary>
        static StaticDataEnemy BuildYueHouerMother()
        {
            var (data, go, fsm) = FamilyKind("YueHouer", StaticDataPkEnemy.YueHouer, 300, 30);
            Leader(go, "YueHouerKid", new Vector2(-1.2f, 0), new Vector2(1.2f, 0));
            LeaderBody(go, FsmStateAction.Create<ActionDoSpawnFollowers>(), "BROOD", "Brooded");

            fsm.AddState("Call", TellBody(go, "BROOD", "Brooded"));
            // Her hp ratio, 1 to 0, remapped to a speed of 1.5 to 4, kept in that range.
            var speed = new FsmFloat("Speed");
            fsm.AddState("Walk", FsmStateAction.Create<ActionGetHp>(a => { a.StoreHpRatio = speed; a.StoreHp = new FsmInt { UseVariable = true }; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionFloatRemap>(a => { a.Value = speed; a.From1 = 1f; a.To1 = 0f; a.From2 = 1.5f; a.To2 = 4f; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionDoFloatClamp>(a => { a.SetFloat = speed; a.StoreFloat = speed; a.Min = 1.5f; a.Max = 4f; a.EveryFrame = true; }),
                Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 2.5f),
                FsmStateAction.Create<ActionTickMoveByGamepadStick>(a => { a.EnableY = false; a.TargetSpeed = speed; a.SpeedUpAcc = 20f; }));
            fsm.AddState("Rest", SlowDown(), Pause(1f));
            fsm.AddTransition("Call", "FINISHED", "Walk");
            Cycle(fsm, "Walk", "Rest");
            AddStun(fsm, "Rest");
            return data;
        }

        /// <summary>
        /// A follower (NinjaWooGuy_Next, YueHouerKid), made by its leader, not by the waves. Its body,
        /// once it is born (ActionTimer2), turns its heading toward the place it follows, ever
        /// tighter (ActionTickFloatMoveTowards), tells the brain to halt when it is there and to go on
        /// when that place is 1.5 away again (ActionSendEventAndWaitBool); the brain goes the way the
        /// heading points. When its leader is gone (ActionCheckFollowTargetAlive) the body tells the
        /// brain (ActionDoBroadcastEvent "FollowTargetDie", as a leader's death does): it leaps at the
        /// hero until its rage is spent (3 s in the air, ActionTimer2) and it hurts itself to death.
        /// When the fight is over it runs off its hp. A chain link's follower takes on what it
        /// followed when it dies (IsResetFollower).
        /// </summary>
        static StaticDataEnemy BuildFollower(string key, int id)
        {
            var (data, go, fsm) = FamilyKind(key, id, 100, 30);
            go.AddComponent<ActorComponentFollower>();
            go.AddComponent<ActorComponentFollowTarget>().IsResetFollower = true;
            go.GetComponent<ActorComponentFollowTarget>().FollowSockets = new Transform[0];
            var heading = Build.Go("Heading", go.transform);
            var brain = fsm.gameObject;

            var aim = new FsmVector2("Aim");
            var dir = new FsmVector2("Dir");
            var gap = new FsmFloat("Gap");
            var turn = new FsmFloat("Turn");
            FsmStateAction Alive() => FsmStateAction.Create<ActionCheckFollowTargetAlive>(a => { a.FalseEvent = Ev("LOST"); a.EveryFrame = true; });
            FsmStateAction Follow() => FsmStateAction.Create<ActionGetFollowTargetPosition>(a => { a.StorePosition = aim; a.EveryFrame = true; });
            FsmStateAction ToAim() => FsmStateAction.Create<ActionGetTargetDir>(a => { a.Target = aim; a.StoreDir = dir; a.StoreDistance = gap; a.EveryFrame = true; });
            var body = Body(go);
            body.AddState("Born", FsmStateAction.Create<ActionCheckSkipBorn>(), FsmStateAction.Create<ActionTimer2>(a =>
            {
                a.BrainObject = Specify(brain);
                a.ElapsedTime = new FsmFloat { UseVariable = true };
                a.FinishTime = ActorComponentEnemy.BornTime + 0.2f;
                a.FinishEvent = FsmEvent.Finished;
            }));
            body.AddState("Chase", Alive(),
                FsmStateAction.Create<ActionCheckBattleState>(a => { a.IsFalse = Ev("OVER"); a.EveryFrame = true; }),
                FsmStateAction.Create<ActionDoBroadcastEvent>(a => a.Event = "CHASE"),
                Follow(), ToAim(),
                FsmStateAction.Create<ActionTickFloatMoveTowards>(a => { a.Value = turn; a.Target = 720f; a.Delta = 1440f; }),
                FsmStateAction.Create<ActionTickRotateToPos2DOnGameObject>(a => { a.TargetGo = heading; a.Dir = dir; a.RotateSpeed = turn; }),
                FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
                {
                    a.TargetPoint = aim;
                    a.Extents = new Vector2(1f, 2f);
                    a.MinDistanceToHlb = 0f;
                    a.MinTime = 0f;
                    a.MaxTime = 99f;
                    a.FinishEvent = Ev("NEAR");
                }));
            // The gap to its place less 1.5: once positive, the place is far again.
            body.AddState("Halt", Alive(), Follow(), ToAim(),
                FsmStateAction.Create<ActionFloatRemap>(a => { a.Value = gap; a.From1 = 0f; a.To1 = 1f; a.From2 = -1.5f; a.To2 = -0.5f; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionGetSign>(a => { a.Val = gap; a.IsPositive = new FsmBool("Far"); a.EveryFrame = true; }),
                FsmStateAction.Create<ActionSendEventAndWaitBool>(a =>
                {
                    a.IsFinished = new FsmBool("Far");
                    a.SendTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = Specify(brain) };
                    a.SendEvent = Ev("HALT");
                    a.FinishEvent = Ev("FAR");
                }));
            body.AddState("Lost", FsmStateAction.Create<ActionDoBroadcastEvent>(a => a.Event = "FollowTargetDie"));
            body.AddState("Over", FsmStateAction.Create<ActionDoHpRunOff>(a => a.Hp = 10000));
            body.AddTransition("Born", "FINISHED", "Chase");
            body.AddTransition("Chase", "NEAR", "Halt");
            body.AddTransition("Halt", "FAR", "Chase");
            body.AddTransition("Chase", "LOST", "Lost");
            body.AddTransition("Halt", "LOST", "Lost");
            body.AddTransition("Chase", "OVER", "Over");

            var heads = new FsmVector2("Heading");
            fsm.AddState("Follow", FsmStateAction.Create<ActionDoGetTransformRight>(a => { a.TargetGo = heading; a.StoreRightDirection = heads; a.EveryFrame = true; }),
                Move(heads, 6f));
            fsm.AddState("Halt", SlowDown());
            fsm.AddState("Wild", LeapAtHero(9));
            fsm.AddState("Air", FsmStateAction.Create<ActionTimer2>(a =>
            {
                a.BrainObject = new FsmOwnerDefault();
                a.ElapsedTime = new FsmFloat("Rage");
                a.FinishTime = 3f;
                a.FinishEvent = Ev("SPENT");
            }));
            fsm.AddState("Land", SlowDown(), Pause(0.5f));
            fsm.AddState("Spent", FsmStateAction.Create<ActionDoManuallyHurtSelf>(a => a.Damage = 10000));
            fsm.AddTransition("Follow", "HALT", "Halt");
            fsm.AddTransition("Halt", "CHASE", "Follow");
            fsm.AddTransition("Follow", "FollowTargetDie", "Wild");
            fsm.AddTransition("Halt", "FollowTargetDie", "Wild");
            fsm.AddTransition("Wild", "FINISHED", "Air");
            fsm.AddTransition("Air", "GotGround", "Land");
            fsm.AddTransition("Air", "SPENT", "Spent");
            fsm.AddTransition("Land", "FINISHED", "Wild");
            return data;
        }

        /// <summary>
        /// The big star (XingXingL): drifts toward the hero's side, glows (ActionDoCreateVfxOnGameObject,
        /// put out by ActionDoStopVfx) and has its body shed: little stars (XingXingS) on some of the
        /// stage's platforms (ActionDoCreateOnRandomPlatforms, ActorComponentGetScenePlatforms) and sparks
        /// toward three points of the floor (ActionDoCreateToPositions), which go out when it dies
        /// (ActorComponentCreatableEvent).
        /// </summary>
        static StaticDataEnemy BuildBigStar()
        {
            var spark = FamilyShot("XingXingLSpark", 100, 0);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(spark.AddComponent<ActorComponentCreatableEvent>().OnOwnerDead = new UnityEngine.Events.UnityEvent(),
                spark.GetComponent<ALRARO.VeldaRia.Bullet>().ForceOver);
            var (data, go, fsm) = FamilyKind("XingXingL", StaticDataPkEnemy.XingXingL, 400, 0, ("Spark", spark));
            var create = go.GetComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers = new[]
            {
                create.AllCreateLogicWrappers[0],
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Young", CreateLogic = EnemyCreateLogic("XingXingLYoung", Kind("XingXingS")), Socket = create.AllCreateLogicWrappers[0].Socket },
            };
            go.AddComponent<ActorComponentGetScenePlatforms>();
            var floor = new FsmArray { ElementType = VariableType.Vector2, Values = new object[] { new Vector2(-8, 0), new Vector2(0, 0), new Vector2(8, 0) } };
            var body = Body(go);
            body.AddState("Idle");
            body.AddState("Shed", FsmStateAction.Create<ActionDoCreateOnRandomPlatforms>(a => { a.CreateLogicName = "Young"; a.Probility = 1f; a.Width = 8f; }),
                FsmStateAction.Create<ActionDoCreateToPositions>(a => { a.CreateLogicName = "Spark"; a.Num = 3; a.StorePositions = floor; }),
                FsmStateAction.Create<ActionGetSign>(a => { a.Val = 1f; a.IsPositive = new FsmBool("Shed"); }));
            body.AddTransition("Idle", "SHED", "Shed");
            body.AddTransition("Shed", "SHED", "Shed");

            var glow = new FsmObject { Name = "Glow", UseVariable = true };
            fsm.AddState("Drift", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 4f), StickMove(1.5f),
                FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = 60f));
            fsm.AddState("Glow", SlowDown(), FsmStateAction.Create<ActionDoCreateVfxOnGameObject>(a => { a.Target = go; a.Radius = 1f; a.Vfx = BlankVfx(); a.Follow = true; a.GetVfx = glow; }),
                Pause(1f));
            fsm.AddState("Shed", TellBody(go, "SHED", "Shed"));
            fsm.AddState("Dim", FsmStateAction.Create<ActionDoStopVfx>(a => { a.VfxObj = glow; a.Delay = 0.5f; }), Pause(4f));
            Cycle(fsm, "Drift", "Glow", "Shed", "Dim");
            AddStun(fsm, "Dim");
            return data;
        }
    }
}
