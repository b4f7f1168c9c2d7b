using _VeldaRia.Scripts.Alraro;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The families of the sea (starfish, stars, urchins, the sea chestnut, crab and conch), the
    /// radishes, the chestnut, the mask and ZhenMou, built as the other family kinds are
    /// (FamilyKind, PrefabsEnemyFamilies).
    /// </summary>
    public static partial class Prefabs
    {
        static StaticDataEnemy BuildSeaKind(string key) => key switch
        {
            "HaiXingS" => BuildStarfish(),
            "XingXingS" => BuildStar(),
            "LanHaiXing" => BuildBlueStarfish(),
            "LanHaiXing_Child" => BuildBlueStarfishChild(),
            "UrchinSea" => BuildUrchin(key, StaticDataPkEnemy.UrchinSea),
            "UrchinMountain" => BuildUrchin(key, StaticDataPkEnemy.UrchinMountain),
            "Maolizi" => BuildChestnut(key, StaticDataPkEnemy.Maolizi, 30),
            "Hailizi" => BuildChestnut(key, StaticDataPkEnemy.Hailizi, 10, BuildHlzShell()),
            "HaiKuiS" => BuildCrab(),
            "HaiLuo" => BuildConch(),
            "ShanLuoBo" => BuildHillRadish(),
            "ShuiLuoBo" => BuildWaterRadish(),
            "BaiLuoBo_Child" => BuildRadishChild(),
            "Mask" => BuildMask(),
            "ZhenMou" => BuildZhenMou(),
            _ => throw new System.ArgumentException("no family kind " + key),
        };

        /// <summary>A vector variable that ActionMathVec2Multiply scales without a clamp.</summary>
        static FsmStateAction ScaleVec(FsmVector2 vec, float scale, FsmVector2 store) =>
            FsmStateAction.Create<ActionMathVec2Multiply>(a =>
            {
                a.Vec = vec;
                a.Value = 1f;
                a.Scale = scale;
                a.MaxValue = new FsmFloat { UseVariable = true };
                a.StoreVector = store;
            });

        /// <summary>After the given state, a hop of this speed, and back to that state on landing.</summary>
        static void Hop(PlayMakerFSM fsm, string from, float speed)
        {
            fsm.AddState("Hop", FsmStateAction.Create<ActionSetVelocity>(a => a.Y = speed));
            fsm.AddState("Air", Pause(2f));
            fsm.AddTransition("Air", "GotGround", from);
            Cycle(fsm, from, "Hop", "Air");
        }

        /// <summary>
        /// A push box, so that kinds of a crowd part (ActorComponentPush); push boxes are on a layer of
        /// their own that meets only itself.
        /// </summary>
        static void AddPush(GameObject go)
        {
            int layer = LayerMask.NameToLayer("PushBox");
            for (int i = 0; i < 32; i++)
            {
                Physics2D.IgnoreLayerCollision(layer, i, i != layer);
            }
            var box = Build.Child<BoxCollider2D>("PushBox", go.transform);
            box.gameObject.layer = layer;
            box.isTrigger = true;
            box.offset = new Vector2(0, 0.5f);
            box.gameObject.AddComponent<PushBox>().PushBoxType = PushBox.PushBoxTypeEnum.Enemy;
            go.AddComponent<ActorComponentPush>();
        }

        /// <summary>The starfish: spins and flings itself at the hero, then glides to a stop in the water (ActorComponentDrag, ActionTickMoveDrag).</summary>
        static StaticDataEnemy BuildStarfish()
        {
            var (data, go, fsm) = FamilyKind("HaiXingS", StaticDataPkEnemy.HaiXingS, 200, 0);
            var drag = go.AddComponent<ActorComponentDrag>();
            drag.DragScaleX = drag.DragScaleY = 0.05f;
            var dir = new FsmVector2("Dir");
            var vel = new FsmVector2("Vel");
            fsm.AddState("Fling", HeroDirection(dir, false), ScaleVec(dir, 7f, vel),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = vel),
                FsmStateAction.Create<ActionSetAngularVelocity>(a => a.AngularVelocity = 720f));
            // Its spin slows with its speed.
            var spin = new FsmFloat("Spin");
            fsm.AddState("Glide", FsmStateAction.Create<ActionTickMoveDrag>(a => a.DragScale = 1.5f),
                FsmStateAction.Create<ActionGetVelocity>(a => { a.StoreSpeedMagnitude = spin; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = spin; a.Scale = 60f; a.StoreFloat = spin; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = spin), Pause(2f));
            Cycle(fsm, "Fling", "Glide");
            return data;
        }

        /// <summary>The little star: drifts toward the hero's side at a swelling and ebbing speed (ActionGetRandomCos), bobbing in the water and turning, and rests.</summary>
        static StaticDataEnemy BuildStar()
        {
            var (data, _, fsm) = FamilyKind("XingXingS", StaticDataPkEnemy.XingXingS, 150, 0);
            var speed = new FsmFloat("Speed");
            fsm.AddState("Drift", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 3f),
                FsmStateAction.Create<ActionGetRandomCos>(a => { a.StoreValue = speed; a.Min = 1f; a.Max = 3f; a.Freq = 1.5f; }),
                FsmStateAction.Create<ActionTickMoveByGamepadStick>(a => { a.EnableY = false; a.TargetSpeed = speed; a.SpeedUpAcc = 30f; }),
                FsmStateAction.Create<ActionTickCycleVerticalForce>(a =>
                {
                    a.Amplify = 3f;
                    a.PeriodY = 2f;
                    a.PullBackForce = 1f;
                    a.PullBackWidth = 2f;
                    a.Height = 3f;
                }),
                FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = 180f));
            fsm.AddState("Rest", FsmStateAction.Create<ActionTickSlowDown>(a => { a.VelocityAcc = 4f; a.AngularVelocityAcc = 0f; }), Pause(1f));
            Cycle(fsm, "Drift", "Rest");
            return data;
        }

        /// <summary>The blue starfish: hangs in the water and sends out its young (LanHaiXing_Child) every few seconds.</summary>
        static StaticDataEnemy BuildBlueStarfish()
        {
            var (data, go, fsm) = FamilyKind("LanHaiXing", StaticDataPkEnemy.LanHaiXing, 300, 0);
            var create = go.GetComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Young", CreateLogic = EnemyCreateLogic("LanHaiXingYoung", Kind("LanHaiXing_Child")), Socket = go.transform.Find("SpellSocket") },
            };
            create.AllCreateLogicWrappers[0].CreateLogic.CreateList[0].MinSpeed = create.AllCreateLogicWrappers[0].CreateLogic.CreateList[0].MaxSpeed = 2;
            fsm.AddState("Hang", FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = 60f), Pause(4f));
            fsm.AddState("Spawn", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Young"));
            Cycle(fsm, "Hang", "Spawn");
            return data;
        }

        /// <summary>The blue starfish's young: its body turns toward the hero and it swims the way it faces.</summary>
        static StaticDataEnemy BuildBlueStarfishChild()
        {
            var (data, go, fsm) = FamilyKind("LanHaiXing_Child", StaticDataPkEnemy.LanHaiXing_Child, 100, 0);
            var dir = new FsmVector2("Dir");
            var heading = new FsmVector2("Heading");
            var model = go.transform.Find("Model").gameObject;
            // It knows its mother (ActionGetCreateOwner), who made it.
            fsm.AddState("Born", FsmStateAction.Create<ActionGetCreateOwner>(a => a.StoreOwner = new FsmGameObject("Mother")));
            fsm.AddState("Swim", HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickRotateToPos2DOnGameObject>(a => { a.TargetGo = model; a.Dir = dir; a.RotateSpeed = 90f; }),
                FsmStateAction.Create<ActionDoGetTransformRight>(a => { a.TargetGo = model; a.StoreRightDirection = heading; a.EveryFrame = true; }),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = heading; a.TargetSpeed = 2.5f; a.Acc = 10f; }));
            fsm.AddTransition("Born", "FINISHED", "Swim");
            return data;
        }

        /// <summary>
        /// The urchin: grows a spike each second (ActorComponentCounter on its brain) and every few
        /// seconds sheds them all around (ActionGetCount, ActionDoCostCounter).
        /// </summary>
        static StaticDataEnemy BuildUrchin(string key, int id)
        {
            var (data, _, fsm) = FamilyKind(key, id, 250, 30, ("Spikes", FamilyShot(key + "Spike", 100, 0)));
            fsm.gameObject.AddComponent<ActorComponentCounter>();
            var spikes = data.Prefab.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0].CreateLogic.CreateList[0];
            spikes.MinItemCount = spikes.MaxItemCount = spikes.MaxItemCountPerShot = 8;
            spikes.ScatterAngleIs360 = true;
            spikes.ScatterAngle = 360;
            var count = new FsmInt("Count");
            fsm.AddState("Grow", FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = 30f), Pause(4f));
            fsm.AddState("Shed", FsmStateAction.Create<ActionGetCount>(a => a.StoreCount = count),
                FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Spikes"),
                FsmStateAction.Create<ActionDoCostCounter>(a => a.CostNum = count));
            Cycle(fsm, "Grow", "Shed");
            return data;
        }

        /// <summary>
        /// A chestnut (Maolizi; Hailizi in the water, lighter): rolls toward the hero's side (its sign,
        /// ActionGetSign, scaled to a speed, ActionFloatScale), turning, then hops; a crowd of them parts.
        /// One with a shell first puts out its shells, which circle it till it dies.
        /// </summary>
        static StaticDataEnemy BuildChestnut(string key, int id, float gravity, GameObject shell = null)
        {
            var (data, go, fsm) = shell ? FamilyKind(key, id, 200, gravity, ("Shell", shell)) : FamilyKind(key, id, 200, gravity);
            AddPush(go);
            if (shell)
            {
                var ring = go.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0].CreateLogic.CreateList[0];
                ring.MinItemCount = ring.MaxItemCount = ring.MaxItemCountPerShot = 3;
                (ring.ScatterAngle, ring.Offset) = (240, 1.5f);
                fsm.AddState("Shell", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Shell"), Pause(0.5f));
                fsm.AddTransition("Shell", "FINISHED", "Roll");
            }
            fsm.AddState("Roll",
                FsmStateAction.Create<ActionGetHlbDirection>(a =>
                {
                    a.StoreDir = new FsmVector2 { UseVariable = true };
                    a.StoreDirX = new FsmFloat("DirX");
                    a.StoreDirY = new FsmFloat { UseVariable = true };
                }),
                FsmStateAction.Create<ActionGetSign>(a => { a.Val = new FsmFloat("DirX"); a.StoreSign = new FsmFloat("Side"); a.IsPositive = new FsmBool { UseVariable = true }; }),
                FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = new FsmFloat("Side"); a.Scale = 4f; a.StoreFloat = new FsmFloat("SpeedX"); }),
                FsmStateAction.Create<ActionSetVelocity>(a => { a.X = new FsmFloat("SpeedX"); a.EveryFrame = true; }),
                FsmStateAction.Create<ActionTickRotateModel>(a => a.RotateSpeed = 540f), Pause(1.5f));
            Hop(fsm, "Roll", 8f);
            return data;
        }

        /// <summary>The sea chestnut's three shells (BulletHlzShell), circling it in a swinging ring; they go with it.</summary>
        static GameObject BuildHlzShell()
        {
            var shell = WbBullet("BulletHlzShell", 100);
            var bullet = shell.GetComponent<Bullet>();
            (bullet.BreakOnHit, bullet.BreakOnHurt, bullet.DefaultMaxLifeTime, bullet.DespawnOnOutOfBound) = (false, false, 9999f, false);
            bullet.MinHitIntervalForEachActor = 1f;
            var ring = shell.AddComponent<BulletHlzShell>();
            (ring.MinRadius, ring.MaxRadius) = (1.5f, 3f);
            return shell;
        }

        /// <summary>The crab: walks toward the hero and pinches (a short field) when he is near.</summary>
        static StaticDataEnemy BuildCrab()
        {
            var (data, go, fsm) = FamilyKind("HaiKuiS", StaticDataPkEnemy.HaiKuiS, 250, 30, ("Pinch", WbField("HaiKuiPinch", new Vector2(2, 1), 100, 0.3f, 0.2f)));
            AddPush(go);
            fsm.AddState("Walk", Stick(ActionTickSetGamepadLeftStick.SetTypeEnum.ToHlbOnlyX, 3f), StickMove(2.5f),
                FsmStateAction.Create<ActionCheckHlbNearby>(a =>
                {
                    a.CheckBoxOffset = new Vector2(0, 0.5f);
                    a.CheckBoxWidth = 3f;
                    a.CheckBoxHeight = 2f;
                    a.TrueEvent = Ev("NEAR");
                }));
            fsm.AddState("Pinch", FsmStateAction.Create<ActionSetVelocity>(a => a.X = 0f), FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Pinch"), Pause(1f));
            fsm.AddTransition("Walk", "NEAR", "Pinch");
            Cycle(fsm, "Walk", "Pinch");
            return data;
        }

        /// <summary>The conch: blows a bubble at the hero that slows in the water (ActorComponentDrag), is pushed back by it and settles (ActionTickSlowDown).</summary>
        static StaticDataEnemy BuildConch()
        {
            var bubble = FamilyShot("HaiLuoBubble", 100, 0);
            var drag = bubble.AddComponent<ActorComponentDrag>();
            drag.DragScaleX = drag.DragScaleY = 0.02f;
            var (data, _, fsm) = FamilyKind("HaiLuo", StaticDataPkEnemy.HaiLuo, 250, 30, ("Bubble", bubble));
            var dir = new FsmVector2("Dir");
            var recoil = new FsmVector2("Recoil");
            // Blown 10 degrees off the line to the hero.
            fsm.AddState("Blow", HeroDirection(dir, false), FsmStateAction.Create<ActionVector2Rotate>(a => { a.VectorVariable = dir; a.RotateValue = 10f; }),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Bubble"; a.VelocityDirection = dir; }),
                ScaleVec(dir, -3f, recoil), FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = recoil));
            fsm.AddState("Settle", FsmStateAction.Create<ActionTickSlowDown>(a => { a.VelocityAcc = 6f; a.AngularVelocityAcc = 0f; }), Pause(2f));
            Cycle(fsm, "Blow", "Settle");
            return data;
        }

        /// <summary>
        /// The hill radish: hides in the ground (its boxes off), comes up on the ground below a random
        /// point near the hero (ActionDoFindGround through its brain's ActorComponentFindGround) and
        /// stands there a while, its leaves showing.
        /// </summary>
        static StaticDataEnemy BuildHillRadish()
        {
            var (data, go, fsm) = FamilyKind("ShanLuoBo", StaticDataPkEnemy.ShanLuoBo, 200, 0);
            var finder = fsm.gameObject.AddComponent<ActorComponentFindGround>();
            finder.LayerMask = HyLayer.LayerMask_OnlyNormalPlatform | HyLayer.LayerMask_OnlyOneWayPlatform;
            finder.Distance = 20;
            var leaves = Build.Go("Leaves", go.transform, false);
            var above = new FsmVector2("Above");
            var ground = new FsmVector2("Ground");
            fsm.AddState("Hide", FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = false), Pause(1.5f));
            fsm.AddState("Seek",
                NearHero(new Vector2(8, 0), new Vector2(0, 4), above),
                FsmStateAction.Create<ActionDoFindGround>(a => { a.SetOrigin = above; a.StoreGroundPos = ground; }),
                FsmStateAction.Create<ActionSetPosition>(a => a.Position = ground));
            fsm.AddState("Stand", FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = true),
                FsmStateAction.Create<ActionDoToggleGameObject>(a => a.GameObject = new FsmGameObject[] { leaves }), Pause(3f));
            Cycle(fsm, "Hide", "Seek", "Stand");
            return data;
        }

        /// <summary>The water radish: paces its platform, turning where the ground ends ahead of it (ActionTickRaycastGround).</summary>
        static StaticDataEnemy BuildWaterRadish()
        {
            var (data, _, fsm) = FamilyKind("ShuiLuoBo", StaticDataPkEnemy.ShuiLuoBo, 200, 30);
            foreach (var (state, side) in new[] { ("Right", 1f), ("Left", -1f) })
            {
                fsm.AddState(state,
                    FsmStateAction.Create<ActionTickRaycastGround>(a => { a.OffsetX = side; a.RaycastLength = 2f; a.FalseEvent = Ev("EDGE"); }),
                    FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = new Vector2(side, 0); a.TargetSpeed = 2.5f; a.Acc = 20f; }),
                    Pause(4f));
            }
            fsm.AddTransition("Right", "EDGE", "Left");
            fsm.AddTransition("Left", "EDGE", "Right");
            Cycle(fsm, "Right", "Left");
            return data;
        }

        /// <summary>The white radish's child: runs at the hero and hops; a crowd of them parts.</summary>
        static StaticDataEnemy BuildRadishChild()
        {
            var (data, go, fsm) = FamilyKind("BaiLuoBo_Child", StaticDataPkEnemy.BaiLuoBo_Child, 100, 30);
            AddPush(go);
            var dir = new FsmVector2("Dir");
            fsm.AddState("Run", HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = 3.5f; a.Acc = 30f; }), Pause(2f));
            Hop(fsm, "Run", 7f);
            return data;
        }

        /// <summary>
        /// The mask: fades out (its boxes off, its trades with the hero unprotected), reappears at a
        /// random point above the hero and, when in the screen, turns to him and shoots along its facing.
        /// </summary>
        static StaticDataEnemy BuildMask()
        {
            var (data, go, fsm) = FamilyKind("Mask", StaticDataPkEnemy.Mask, 200, 0, ("Shot", FamilyShot("MaskShot", 100, 0)));
            var model = go.transform.Find("Model").gameObject;
            var look = model.AddComponent<AlraroRenderDataSetter>();
            look.ColorProperties = new System.Collections.Generic.List<AlraroRenderDataSetter.ColorProperty> { new AlraroRenderDataSetter.ColorProperty { PropertyName = "_TintColor", Value = Color.white } };
            var spot = new FsmVector2("Spot");
            var facing = new FsmVector2("Facing");
            fsm.AddState("Vanish", FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = false),
                FsmStateAction.Create<ActionSetTradeProtect>(a => a.Enable = false),
                FsmStateAction.Create<ActionTickFadeRendererSetter>(a => { a.GameObject = model; a.FromColor = Color.white; a.ToColor = Color.clear; a.Duration = 0.4f; }));
            fsm.AddState("Move",
                NearHero(new Vector2(8, 2), new Vector2(0, 3), spot),
                FsmStateAction.Create<ActionSetPosition>(a => a.Position = spot));
            fsm.AddState("Appear", FsmStateAction.Create<ActionTickFadeRendererSetter>(a => { a.GameObject = model; a.FromColor = Color.clear; a.ToColor = Color.white; a.Duration = 0.4f; }),
                FsmStateAction.Create<ActionDoEnableHitHurtBox>(a => a.Enable = true),
                FsmStateAction.Create<ActionSetTradeProtect>(a => a.Enable = true));
            fsm.AddState("Look", FsmStateAction.Create<ActionIsInScreen>(a => { a.IsTrue = Ev("SEEN"); a.IsFalse = Ev("UNSEEN"); }));
            fsm.AddState("Shoot", FsmStateAction.Create<ActionSetRotationAimHlb>(),
                FsmStateAction.Create<ActionDoGetTransformRight>(a => { a.TargetGo = go; a.StoreRightDirection = facing; }),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Shot"; a.VelocityDirection = facing; }), Pause(1.5f));
            Cycle(fsm, "Vanish", "Move", "Appear", "Look");
            fsm.AddTransition("Look", "SEEN", "Shoot");
            fsm.AddTransition("Look", "UNSEEN", "Vanish");
            fsm.AddTransition("Shoot", "FINISHED", "Vanish");
            return data;
        }

        /// <summary>ZhenMou, the needle eye: its pupil turns toward the hero and it shoots a needle the way the pupil looks.</summary>
        static StaticDataEnemy BuildZhenMou()
        {
            var (data, go, fsm) = FamilyKind("ZhenMou", StaticDataPkEnemy.ZhenMou, 300, 0, ("Needle", FamilyShot("ZhenMouNeedle", 100, 0)));
            var pupil = Build.Go("Pupil", go.transform);
            pupil.transform.localPosition = new Vector3(0, 0.5f, 0);
            var dir = new FsmVector2("Dir");
            var look = new FsmVector2("Look");
            fsm.AddState("Stare", HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickRotateToPos2DOnGameObject>(a => { a.TargetGo = pupil; a.Dir = dir; a.RotateSpeed = 90f; }), Pause(2f));
            fsm.AddState("Shoot", FsmStateAction.Create<ActionDoGetTransformRight>(a => { a.TargetGo = pupil; a.StoreRightDirection = look; }),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Needle"; a.VelocityDirection = look; }));
            Cycle(fsm, "Stare", "Shoot");
            return data;
        }
    }
}
