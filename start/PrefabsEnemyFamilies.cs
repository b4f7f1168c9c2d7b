using System.Collections.Generic;
using _VeldaRia.Scripts.Alraro;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The enemy families of the table that the run's waves draw by theme (FamilyTribes): each kind
    /// built under its table id as a challenge hero's enemy is (WbEnemy: gamepad, create logics,
    /// brain) with contact damage, its brain an FSM of the game's actions. Here the pots (PotCha), the
    /// HorseRider's minions and cacti, the chests and the bombers; the sea kinds, radishes, chestnuts,
    /// the mask and ZhenMou in PrefabsEnemySea.
    /// </summary>
    public static partial class Prefabs
    {
        static readonly Dictionary<string, StaticDataEnemy> s_Kinds = new Dictionary<string, StaticDataEnemy>();

        /// <summary>The families' wave tribes of this theme (none for a theme without families).</summary>
        public static CombatTribe[] FamilyTribes(string theme) => System.Array.ConvertAll(FamilyKeys(theme), k => FamilyTribe(Kind(k)));

        /// <summary>The kinds of each theme's waves: the forest's, the desert's (the HorseRider's folk) and the cave's (the sea's).</summary>
        public static string[] FamilyKeys(string theme) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(theme switch
        {
            "Forest" => new[] { "PotChaV1", "ShanLuoBo", "BaiLuoBo_Child", "Maolizi", "Mask", "Chest" },
            "Gobi" => new[] { "PotChaV2", "UrchinMountain", "HorseRiderWeapon", "HorseRiderJump", "HorseRiderFly", "HorseRiderCrazy", "HorseCactus", "HorseCactus3", "Bomber", "ChestBig", "KuiHouerQiYu_WeaponAim", "YueHouerFly_Melee" },
            "Cave" => new[] { "PotChaV3", "HaiXingS", "XingXingS", "LanHaiXing", "UrchinSea", "Hailizi", "HaiKuiS", "HaiLuo", "ShuiLuoBo", "ZhenMou", "ChestMonster", "BomberV2" },
            _ => new string[0],
        }, LeaderKeys(theme)));

        /// <summary>
        /// A debug start for each family kind ("debug KEY"): a node of the first run's first level whose
        /// waves are that kind's.
        /// </summary>
        internal static void FamilyDebugStarts()
        {
            foreach (var theme in new[] { "Forest", "Gobi", "Cave" })
            {
                foreach (var key in FamilyKeys(theme))
                {
                    var debug = ScriptableObject.CreateInstance<HyDebugCombatSO>();
                    debug.name = "HyDebugCombat_" + key;
                    debug.Override = HyDebugCombatSO.OverrideType.AsNormal;
                    debug.RunSO = Data.FirstRun;
                    debug.MapMainNodeType = MapMainNodeType.Item;
                    debug.WaveGroupPool = new[] { FamilyTribe(Kind(key)) };
                    debug.GuestTribePool = new CombatTribe[0];
                    debug.PickSpawnWrappers = new PickSpawnWrapper[0];
                    Data.DebugStarts[key] = debug;
                }
            }
        }

        /// <summary>The kind of this key, built once a systems build.</summary>
        public static StaticDataEnemy Kind(string key)
        {
            if (!s_Kinds.TryGetValue(key, out var data) || !data || !data.Prefab)
            {
                s_Kinds[key] = data = BuildKind(key);
            }
            return data;
        }

        static StaticDataEnemy BuildKind(string key) => key switch
        {
            "PotChaV1" => BuildPotCha(key, StaticDataPkEnemy.PotChaV1, 1, false),
            "PotChaV2" => BuildPotCha(key, StaticDataPkEnemy.PotChaV2, 3, false),
            "PotChaV3" => BuildPotCha(key, StaticDataPkEnemy.PotChaV3, 1, true),
            "HorseRiderWeapon" => BuildRider(key, StaticDataPkEnemy.HorseRiderWeapon),
            "HorseRiderJump" => BuildRider(key, StaticDataPkEnemy.HorseRiderJump),
            "HorseRiderFly" => BuildRiderFly(),
            "HorseRiderCrazy" => BuildRiderCrazy(),
            "HorseCactus" => BuildCactus(key, StaticDataPkEnemy.HorseCactus, 1),
            "HorseCactus3" => BuildCactus(key, StaticDataPkEnemy.HorseCactus3, 3),
            "Chest" => BuildChest(key, StaticDataPkEnemy.Chest, 300),
            "ChestBig" => BuildChest(key, StaticDataPkEnemy.ChestBig, 600),
            "ChestMonster" => BuildChestMonster(),
            "Bomber" => BuildBomber(),
            "BomberV2" => BuildBomberV2(),
            "KuiHouerQiYu_WeaponAim" => BuildShieldKuiHouer(),
            "YueHouerFly_Melee" => BuildDiver(),
            "NinjaWooGuy" => BuildWooGuy(),
            "NinjaWooGuy_Next" => BuildFollower(key, StaticDataPkEnemy.NinjaWooGuy_Next),
            "YueHouer" => BuildYueHouerMother(),
            "YueHouerKid" => BuildFollower(key, StaticDataPkEnemy.YueHouerKid),
            "XingXingL" => BuildBigStar(),
            _ => BuildSeaKind(key),
        };

        /// <summary>A wave tribe of this kind: two, then three of them about the enemy socket, as the grunt's.</summary>
        static CombatTribe FamilyTribe(StaticDataEnemy kind)
        {
            var tribe = ScriptableObject.CreateInstance<CombatTribe>();
            tribe.name = "CombatTribe_" + kind.EnemyKey;
            tribe.Enemy = kind;
            tribe.SocketAcquirement = new SocketAcquirement { SocketKey = "Enemy", Offset = Vector2.zero, Size = new Vector2(3, 0) };
            tribe.StepInfo = new List<CombatTribe.Step> { new CombatTribe.Step(2, 0), new CombatTribe.Step(3, 0) };
            return tribe;
        }

        /// <summary>
        /// A family kind: the challenge hero's enemy (WbEnemy) with this hp, gravity and spells, and
        /// contact damage to the hero.
        /// </summary>
        static (StaticDataEnemy data, GameObject go, PlayMakerFSM fsm) FamilyKind(string key, int id, int hp, float gravity, params (string, GameObject)[] spells)
        {
            var (data, _, fsm) = WbEnemy(key, id, spells);
            data.LevelHpArr = new List<int> { hp, hp * 2, hp * 3 };
            var go = data.Prefab.gameObject;
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            go.AddComponent<ActorComponentDamageHlb>();
            go.GetComponent<ActorComponentMovement>().Gravity = gravity;
            return (data, go, fsm);
        }

        static FsmEvent Ev(string name) => FsmEvent.GetFsmEvent(name);

        /// <summary>Ends its state after this time (FINISHED), whatever else ticks in it.</summary>
        static FsmStateAction Pause(float time) => FsmStateAction.Create<ActionWait>(a => { a.Time = time; a.FinishEvent = FsmEvent.Finished; });

        /// <summary>Each state goes on to the next when it finishes, the last back to the first.</summary>
        static void Cycle(PlayMakerFSM fsm, params string[] states)
        {
            for (int i = 0; i < states.Length; i++)
            {
                fsm.AddTransition(states[i], "FINISHED", states[(i + 1) % states.Length]);
            }
        }

        /// <summary>An enemy bullet of the create logic's spells; a lobbed one falls with gravity.</summary>
        static GameObject FamilyShot(string name, int damage, float gravity)
        {
            var shot = WbBullet(name, damage);
            shot.GetComponent<ActorComponentMovement>().Gravity = gravity;
            return shot;
        }

        /// <summary>A random point in a box of this size about the hero's centre moved by the offset (ActionGetRandomPosition).</summary>
        static FsmStateAction NearHero(Vector2 box, Vector2 offset, FsmVector2 store) =>
            FsmStateAction.Create<ActionGetRandomPosition>(a =>
            {
                a.SetType = ActionGetRandomPosition.SetTypeEnum.RelativeToHlb;
                a.BoxSize = box;
                a.Offset = offset;
                a.StoreResult = store;
            });

        /// <summary>A leap at the hero: the low jump that lands on him at about this speed (ActionGetJumpSpeedTryJumpToHlb).</summary>
        static FsmStateAction[] LeapAtHero(float speed)
        {
            var jump = new FsmVector2("Jump");
            return new FsmStateAction[]
            {
                FsmStateAction.Create<ActionGetJumpSpeedTryJumpToHlb>(a =>
                {
                    a.TryJumpSpeed = speed;
                    a.StoreVelocity = jump;
                    a.StoreSpeedX = new FsmFloat { UseVariable = true };
                    a.StoreSpeedY = new FsmFloat { UseVariable = true };
                    a.MaxJumpSpeed = new FsmFloat { UseVariable = true };
                    a.UseLowAngle = true;
                }),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = jump),
            };
        }

        /// <summary>Moves along the ground as the stick says (set by ActionTickSetGamepadLeftStick).</summary>
        static FsmStateAction StickMove(float speed, bool y = false) =>
            FsmStateAction.Create<ActionTickMoveByGamepadStick>(a =>
            {
                a.EnableY = y;
                a.TargetSpeed = speed;
                a.SpeedUpAcc = 30f;
            });

        static FsmStateAction Stick(ActionTickSetGamepadLeftStick.SetTypeEnum type, float time, System.Action<ActionTickSetGamepadLeftStick> more = null) =>
            FsmStateAction.Create<ActionTickSetGamepadLeftStick>(a =>
            {
                a.SetType = type;
                a.MinTime = a.MaxTime = time;
                a.FinishEvent = FsmEvent.Finished;
                more?.Invoke(a);
            });

        /// <summary>
        /// A pot (PotCha): its spout, a socket about its centre, turns toward the hero
        /// (ActionTickRotatePotChaShootDirection) and lobs shots at him from there (ActionTickTryShootHlb);
        /// V2 lobs three, V3 shoots high and its shot turns toward the hero (ActorComponentTryMoveRotateToHlb),
        /// speeding up once headed at him (its own FSM: ActionCheckTowardTarget, ActionDoClampVelocity).
        /// </summary>
        static StaticDataEnemy BuildPotCha(string key, int id, int shots, bool homing)
        {
            var shot = FamilyShot(key + "Shot", 100, homing ? 0 : 20);
            if (homing)
            {
                var turn = shot.AddComponent<ActorComponentTryMoveRotateToHlb>();
                turn.RotateSpeedBase = 90;
                turn.Duration = 2;
                // Its own FSM: it faces the way it flies, its model spinning, and, once headed at the hero, speeds up.
                var own = shot.AddComponent<PlayMakerFSM>();
                var hero = new FsmVector2("Hero");
                own.AddState("Launch", FsmStateAction.Create<ActionSetRotationUpdateType>(a => a.RotationUpdateType = ActorComponentMovement.RotationUpdateTypeEnum.AlongVelocity));
                own.AddState("Seek", FsmStateAction.Create<ActionGetHlbPos>(a => { a.Pos = hero; a.EveryFrame = true; }),
                    FsmStateAction.Create<ActionTickRotateGameObject>(a => { a.GameObject = shot.transform.Find("Model").gameObject; a.RotateSpeed = 720f; }),
                    FsmStateAction.Create<ActionCheckTowardTarget>(a => { a.TargetPos = hero; a.Tolerance = 10f; a.TrueEvent = Ev("LOCKED"); }));
                own.AddState("Locked", FsmStateAction.Create<ActionDoClampVelocity>(a => { a.MinSpeed = 12f; a.MaxSpeed = 12f; a.EveryFrame = true; }));
                own.AddTransition("Launch", "FINISHED", "Seek");
                own.AddTransition("Seek", "LOCKED", "Locked");
            }
            var (data, go, fsm) = FamilyKind(key, id, 200, 0, ("Shot", shot));
            var center = Build.Go("ShootCenter", go.transform);
            center.transform.localPosition = new Vector3(0, 0.5f, 0);
            var socket = Build.Go("ShootSocket", center.transform);
            var logic = go.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0];
            logic.Socket = socket.transform;
            logic.CreateLogic.CreateList[0].MinItemCount = logic.CreateLogic.CreateList[0].MaxItemCount = logic.CreateLogic.CreateList[0].MaxItemCountPerShot = shots;
            logic.CreateLogic.CreateList[0].ScatterAngle = shots > 1 ? 30 : 0;

            var dir = new FsmVector2("Dir");
            fsm.AddState("Enter", FsmStateAction.Create<ActionSetPotChaShootDirection>(a =>
            {
                a.Direction = Vector2.up;
                a.Length = 0.6f;
                a.ShootSocket = socket;
                a.ShootCenter = center;
            }));
            fsm.AddState("Aim", HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickRotatePotChaShootDirection>(a =>
                {
                    a.Direction = dir;
                    a.Length = 0.6f;
                    a.RotateSpeed = 120f;
                    a.ShootSocket = socket;
                    a.ShootCenter = center;
                }),
                Pause(1.5f));
            fsm.AddState("Shoot",
                FsmStateAction.Create<ActionGetPosition>(a => a.Pos = new FsmVector2("Spout")),
                FsmStateAction.Create<ActionTickTryShootHlb>(a =>
                {
                    a.CenterPosition = new FsmVector2("Spout");
                    a.Gravity = homing ? 0.1f : 20f;
                    a.TryShootSpeed = 9f;
                    // V3 shoots high and lets its shot turn down onto him.
                    a.UseLowAngle = !homing;
                    a.StoreShootDirection = new FsmVector2("ShotDir");
                    a.StoreShootSpeed = new FsmFloat("ShotSpeed");
                }),
                FsmStateAction.Create<ActionDoCreateLogic>(a =>
                {
                    a.CreateLogicName = "Shot";
                    a.VelocityDirection = new FsmVector2("ShotDir");
                    a.VelocityMagnitude = new FsmFloat("ShotSpeed");
                }),
                Pause(0.3f));
            fsm.AddTransition("Enter", "FINISHED", "Aim");
            Cycle(fsm, "Aim", "Shoot");
            return data;
        }

        /// <summary>
        /// A rider of the HorseRider's (Weapon, Jump): rides at the hero along the ground, leaning with
        /// its speed, kept on the stage (ActorComponentClampPosX), and now and then (ActionRandomEvent)
        /// the Weapon rider charges, the Jump rider leaps at him.
        /// </summary>
        static StaticDataEnemy BuildRider(string key, int id)
        {
            var (data, go, fsm) = FamilyKind(key, id, 300, 30);
            go.AddComponent<ActorComponentClampPosX>();
            fsm.AddState("Ride", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 2f), StickMove(4),
                FsmStateAction.Create<ActionTickSetModelAngleZBySpeed>(a => { a.SpeedR = 8f; a.AngleR = -15f; a.Clamp = true; }));
            if (id == StaticDataPkEnemy.HorseRiderJump)
            {
                fsm.AddState("Charge", LeapAtHero(10));
                fsm.AddState("Rest", Pause(2f));
                fsm.AddTransition("Rest", "GotGround", "Ride");
            }
            else
            {
                fsm.AddState("Charge", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 0.8f), StickMove(10));
                fsm.AddState("Rest", FsmStateAction.Create<ActionSetVelocity>(a => a.X = 0f), Pause(1f));
            }
            // After a ride, a charge or another ride, never three of one in a row.
            fsm.AddState("Choose", FsmStateAction.Create<ActionRandomEvent>(a => { a.Weights = new[] { 1f, 1f }; a.MaxStreak = 2; }));
            fsm.AddTransition("Choose", "CHARGE", "Charge");
            fsm.AddTransition("Choose", "RIDE", "Ride");
            fsm.AddTransition("Ride", "FINISHED", "Choose");
            Cycle(fsm, "Charge", "Rest", "Ride");
            return data;
        }

        /// <summary>
        /// The flying rider: bobs at a height (ActionTickCycleVerticalForce) over the hero, its spear
        /// swinging below it (ActionSimpleHarmonicMotion), and throws the spear the way it points.
        /// </summary>
        static StaticDataEnemy BuildRiderFly()
        {
            var (data, go, fsm) = FamilyKind("HorseRiderFly", StaticDataPkEnemy.HorseRiderFly, 300, 0, ("Spear", FamilyShot("HorseRiderSpear", 100, 0)));
            go.AddComponent<ActorComponentClampPosX>();
            var dir = new FsmVector2("Dir");
            fsm.AddState("Fly", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 2.5f), StickMove(3),
                FsmStateAction.Create<ActionTickCycleVerticalForce>(a =>
                {
                    a.Amplify = 4f;
                    a.PeriodY = 1.5f;
                    a.PullBackForce = 1f;
                    a.PullBackWidth = 2f;
                    a.Height = 5f;
                }),
                FsmStateAction.Create<ActionSimpleHarmonicMotion>(a =>
                {
                    a.StorePosition = dir;
                    a.Length = 1f;
                    a.Amplitude = 30f;
                    a.Frequency = 0.7f;
                }));
            fsm.AddState("Throw", FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Spear"; a.VelocityDirection = dir; }));
            Cycle(fsm, "Fly", "Throw");
            return data;
        }

        /// <summary>
        /// The crazed rider: drives round in circles like a car (ActionTickMoveByGamepadStickCar, the
        /// stick full throttle and turning), brakes, and dashes at the hero.
        /// </summary>
        static StaticDataEnemy BuildRiderCrazy()
        {
            var (data, go, fsm) = FamilyKind("HorseRiderCrazy", StaticDataPkEnemy.HorseRiderCrazy, 300, 0);
            go.AddComponent<ActorComponentClampPosX>();
            var dir = new FsmVector2("Dir");
            fsm.AddState("Drive",
                Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.DirectionXY, 3f, a => { a.DirX = 1f; a.DirY = 1f; }),
                FsmStateAction.Create<ActionTickMoveByGamepadStickCar>(a => { a.TargetSpeed = 6f; a.RotateSpeed = 120f; }),
                FsmStateAction.Create<ActionTickRotateAlongVelocity>(a => a.EveryFrame = true));
            fsm.AddState("Brake", FsmStateAction.Create<ActionTickSlowDown>(a => { a.VelocityAcc = 8f; a.AngularVelocityAcc = 0f; }), Pause(1f));
            fsm.AddState("Dash", HeroDirection(dir, false), FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = 8f; a.Acc = 40f; }), Pause(1f));
            Cycle(fsm, "Drive", "Brake", "Dash");
            return data;
        }

        /// <summary>
        /// A cactus: stands where it grew, not knocked back nor executed; the three-armed one shoots its
        /// needles up and about every few seconds.
        /// </summary>
        static StaticDataEnemy BuildCactus(string key, int id, int needles)
        {
            var needle = FamilyShot(key + "Needle", 100, 10);
            var (data, _, fsm) = FamilyKind(key, id, 200, 30, ("Needles", needle));
            var logic = data.Prefab.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0].CreateLogic.CreateList[0];
            logic.MinItemCount = logic.MaxItemCount = logic.MaxItemCountPerShot = needles;
            logic.ScatterAngle = 90;
            fsm.AddState("Root", FsmStateAction.Create<ActionSetKnockBackScale>(a => a.Scale = 0),
                FsmStateAction.Create<ActionSetCanBeExecuted>(a => a.Enable = false));
            fsm.AddState("Grow", FsmStateAction.Create<ActionWaitRandom>(a => { a.MinTime = 2f; a.MaxTime = 4f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Shoot",
                FsmStateAction.Create<ActionAngleToVector2>(a => { a.Angle = 90f; a.StoreVec = new FsmVector2("Up"); }),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Needles"; a.VelocityDirection = new FsmVector2("Up"); }));
            fsm.AddTransition("Root", "FINISHED", "Grow");
            Cycle(fsm, "Grow", "Shoot");
            return data;
        }

        /// <summary>
        /// A chest: sits still; each 100 damage it takes (ActionDamageCounter) spills coins
        /// (ActionDoDropHuangBi), and it spills its coins on its death; the big one leaves a bing flag too (ActionDoDropPick).
        /// </summary>
        static StaticDataEnemy BuildChest(string key, int id, int hp)
        {
            var (data, _, fsm) = FamilyKind(key, id, hp, 30);
            fsm.AddState("Shut", FsmStateAction.Create<ActionSetKnockBackScale>(a => a.Scale = 0),
                FsmStateAction.Create<ActionDamageCounter>(a =>
                {
                    a.AccumulatedAmount = new FsmInt("Damage");
                    a.TriggerAmount = 100;
                    a.OnFulfill = Ev("SPILL");
                }));
            fsm.AddState("Spill", FsmStateAction.Create<ActionDoDropHuangBi>(a => a.UseHbBig = false));
            var open = fsm.AddState("Open", FsmStateAction.Create<ActionDoDropHuangBi>(a => a.UseHbBig = true));
            if (id == StaticDataPkEnemy.ChestBig)
            {
                open.Actions = new[] { open.Actions[0], FsmStateAction.Create<ActionDoDropPick>(a => a.StaticDataPick = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_Bing")) };
            }
            fsm.AddTransition("Shut", "SPILL", "Spill");
            fsm.AddTransition("Spill", "FINISHED", "Shut");
            fsm.AddGlobalTransition("Die", "Open");
            return data;
        }

        /// <summary>
        /// The chest monster: a shut chest (its boxes off) until the hero comes near
        /// (ActionCheckHlbNearby), then it wakes and leaps at him, and shuts again when it lands.
        /// </summary>
        static StaticDataEnemy BuildChestMonster()
        {
            var (data, _, fsm) = FamilyKind("ChestMonster", StaticDataPkEnemy.ChestMonster, 400, 30);
            fsm.AddState("Shut", FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = false));
            fsm.AddState("Lurk", FsmStateAction.Create<ActionCheckHlbNearby>(a =>
            {
                a.CheckBoxOffset = Vector2.zero;
                a.CheckBoxWidth = 8f;
                a.CheckBoxHeight = 4f;
                a.TrueEvent = Ev("WAKE");
            }));
            fsm.AddState("Wake", FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = true), Pause(0.4f));
            fsm.AddState("Leap", LeapAtHero(9));
            fsm.AddState("Air", Pause(3f));
            fsm.AddState("Land", FsmStateAction.Create<ActionSetVelocity>(a => a.X = 0f), Pause(1.5f));
            fsm.AddTransition("Shut", "FINISHED", "Lurk");
            fsm.AddTransition("Lurk", "WAKE", "Wake");
            fsm.AddTransition("Wake", "FINISHED", "Leap");
            fsm.AddTransition("Leap", "FINISHED", "Air");
            fsm.AddTransition("Air", "GotGround", "Land");
            fsm.AddTransition("Air", "FINISHED", "Land");
            fsm.AddTransition("Land", "FINISHED", "Shut");
            return data;
        }

        /// <summary>
        /// The bomber: flies carrying a bomb (ActorComponentGrabSubject, its bomb an
        /// ActorComponentGrabObject) to a point over the hero and lets it fall on him; it takes a new
        /// bomb when it has none (ActionCheckGrab). A hurt makes it drop the bomb where it is.
        /// </summary>
        static StaticDataEnemy BuildBomber()
        {
            var bomb = FamilyShot("BomberBomb", 200, 20);
            bomb.GetComponent<Bullet>().DefaultMaxLifeTime = 6f;
            bomb.AddComponent<ActorComponentGrabObject>().GrabOffset = Vector2.zero;
            var (data, go, fsm) = FamilyKind("Bomber", StaticDataPkEnemy.Bomber, 200, 0, ("Bomb", bomb));
            // Made still at the socket, and falling straight when let go.
            var made = go.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0].CreateLogic.CreateList[0];
            made.MinSpeed = made.MaxSpeed = 0;
            var grab = Build.AddFilled<ActorComponentGrabSubject>(go);
            grab.CreateLogicName = "Bomb";
            go.transform.Find("GrabSocket").localPosition = new Vector3(0, -0.6f, 0);
            var target = new FsmVector2("Target");
            fsm.AddState("Check", FsmStateAction.Create<ActionCheckGrab>(a => { a.TrueEvent = Ev("HELD"); a.FalseEvent = Ev("EMPTY"); }));
            fsm.AddState("Take", FsmStateAction.Create<ActionDoSpawnGrabObject>());
            fsm.AddState("Fly",
                NearHero(new Vector2(1, 0.5f), new Vector2(0, 4), target),
                Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToTargetPos, 2.5f, a => a.TargetPos = target), StickMove(5, true));
            fsm.AddState("Drop", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero), FsmStateAction.Create<ActionDoDropGrabObject>());
            fsm.AddState("Rest", Pause(1.5f));
            fsm.AddTransition("Check", "HELD", "Fly");
            fsm.AddTransition("Check", "EMPTY", "Take");
            Cycle(fsm, "Take", "Fly", "Drop", "Rest", "Check");
            return data;
        }

        /// <summary>
        /// The bomber V2: flies at the hero and, once near him, drops and blows itself up: the blast (a short
        /// field) hurts him, the camera shakes and it dies (ActionDoRunDieLogic).
        /// </summary>
        static StaticDataEnemy BuildBomberV2()
        {
            var (data, _, fsm) = FamilyKind("BomberV2", StaticDataPkEnemy.BomberV2, 100, 0, ("Blast", WbField("BomberV2Blast", new Vector2(3, 3), 300, 0.3f, 0.2f)));
            var here = new FsmVector2("Here");
            var speed = new FsmFloat("Speed");
            // Fast from afar, slower as it closes in: its distance to the hero remapped to a speed.
            fsm.AddState("Fly", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlb, 99f),
                FsmStateAction.Create<ActionGetHlbDistance>(a => { a.StoreDistance = speed; a.StoreHorizontalDistance = new FsmFloat { UseVariable = true }; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionFloatRemap>(a => { a.Value = speed; a.From1 = 0f; a.To1 = 8f; a.From2 = 2f; a.To2 = 5f; a.Clamp = true; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionTickMoveByGamepadStick>(a => { a.TargetSpeed = speed; a.SpeedUpAcc = 30f; }),
                FsmStateAction.Create<ActionCheckHlbNearby>(a =>
                {
                    a.CheckBoxOffset = Vector2.zero;
                    a.CheckBoxWidth = 2.5f;
                    a.CheckBoxHeight = 2.5f;
                    a.TrueEvent = Ev("NEAR");
                }));
            fsm.AddState("Fuse", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero), FsmStateAction.Create<ActionSetGravity>(a => a.Gravity = 20f),
                FsmStateAction.Create<ActionDoCreateVfx>(a => a.Vfx = BlankVfx()), Pause(0.5f));
            fsm.AddState("Blow", FsmStateAction.Create<ActionGetPosition>(a => a.Pos = here),
                FsmStateAction.Create<ActionDoCameraShake>(a => a.ShakeOrigin = here),
                FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Blast"),
                FsmStateAction.Create<ActionDoRunDieLogic>());
            fsm.AddState("Gone");
            fsm.AddTransition("Fly", "NEAR", "Fuse");
            fsm.AddTransition("Fuse", "FINISHED", "Blow");
            fsm.AddTransition("Blow", "FINISHED", "Gone");
            return data;
        }
    }
}
