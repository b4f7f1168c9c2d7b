using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The second mountain run's boss, DaLeiHou again (StaticDataEnemy "DaLeiHouBoss2", a boss): it
    /// stands guard, its hammer shown on its rotation controller (EnableGameObject, put away for the
    /// leap); once its guard time is over and the hero has come within its reach
    /// (DaLeiHouBoss2Waiter), it leaps where the hero is heading (ActionCalcJumpVelocityLeiHouerBoss,
    /// the hero's motion from its VelocityTracker) and, landed, calls down a volley of meteors
    /// (MeteorLauncher, the bow's arrows) on the spot; a hero who keeps away gets the volley and a mountain (BulletMtTai) on
    /// himself once the guard is long, and it watches it fall. Its death is the bye.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The DaLeiHou2 boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe DaLeiHou2Tribe => TribeOf(BuildDaLeiHou2());

        static StaticDataEnemy BuildDaLeiHou2()
        {
            var data = BossEnemy("DaLeiHouBoss2", StaticDataPkEnemy.DaLeiHouBoss2, 500);
            var go = data.Prefab.gameObject;
            const float gravity = 20;
            go.GetComponent<ActorComponentMovement>().Gravity = gravity;
            go.AddComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Meteor", CreateLogic = SpellLogic("DaLeiHouMeteor", BuildMeteorLauncher(), 0), Socket = go.transform },
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Tai", CreateLogic = SpellLogic("BulletMtTai", BuildMtTai(gravity), 0), Socket = go.transform },
            };

            var fsm = BossBrain(go, "Guard");
            var tracker = fsm.gameObject.AddComponent<VelocityTracker>();
            tracker.RecordFrames = 10;
            // Its reach: a trigger about its body, counting from each guard's start.
            var waiter = Build.Child<BoxCollider2D>("Waiter", go.transform);
            waiter.isTrigger = true;
            waiter.size = new Vector2(6, 4);
            waiter.offset = new Vector2(0, 1);
            var wait = waiter.gameObject.AddComponent<DaLeiHouBoss2Waiter>();
            wait.enabled = false;
            wait.BossByeByeTime = 2;
            wait.EventToBeSend = "LEAP";
            wait.Fsm = fsm;
            wait.InnerTransform = Build.Go("Inner", go.transform).transform;
            wait.RotationController = Build.Go("Hammer", wait.InnerTransform).transform;
            wait.RotationController.localPosition = new Vector3(0, 2.3f, 0);

            var jump = new FsmVector2("Jump");
            var hero = new FsmVector2("Hero");
            // Its hammer shows while it guards and is put away for the leap.
            FsmStateAction Hammer(bool show) => FsmStateAction.Create<_VeldaRia.Scripts.EnableGameObject>(a =>
            {
                a.GameObject = new[] { new FsmGameObject { Value = wait.RotationController.gameObject } };
                a.Enable = new FsmBool { Value = show };
            });
            fsm.AddState("Guard", Hammer(true), Do(o =>
                {
                    o.GetComponent<VelocityTracker>().Target = BattleLogic.Instance.HuangLaoBing.transform;
                    o.transform.parent.GetComponentInChildren<DaLeiHouBoss2Waiter>().StartTimer();
                }),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 6f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Leap", Hammer(false), FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionCalcJumpVelocityLeiHouerBoss>(a =>
                {
                    a.VelocityTracker = tracker;
                    a.JumpHeight = 6;
                    a.GravityUp = a.GravityDown = gravity;
                    a.MaxVelocityX = 8;
                    a.StoreVelocity = jump;
                }),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = jump),
                Wait(0.2f));
            fsm.AddState("Fall", Grounded());
            fsm.AddState("Land", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero),
                FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Meteor"), Wait(1f));
            fsm.AddState("Volley", FsmStateAction.Create<ActionGetHlbPos>(a => a.Pos = hero),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Meteor"; a.Position = hero; }),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Tai"; a.Position = hero; }), Wait(2.5f));
            fsm.AddTransition("Guard", "LEAP", "Leap");
            fsm.AddTransition("Guard", "FINISHED", "Volley");
            fsm.AddTransition("Leap", "FINISHED", "Fall");
            fsm.AddTransition("Fall", "LAND", "Land");
            fsm.AddTransition("Land", "FINISHED", "Guard");
            fsm.AddTransition("Volley", "FINISHED", "Guard");
            return data;
        }

        /// <summary>A mountain (BulletMtTai) that grows where it is made, falls, lands and sinks away.</summary>
        static GameObject BuildMtTai(float gravity)
        {
            var go = WbBullet("BulletMtTai", 400);
            var bullet = go.GetComponent<Bullet>();
            (bullet.BreakOnHit, bullet.BreakOnHurt, bullet.DefaultMaxLifeTime) = (false, false, 10f);
            var movement = go.GetComponent<ActorComponentMovement>();
            (movement.Gravity, movement.CheckNormalPlatform, movement.CheckOneWayPlatform) = (gravity, true, true);
            var tai = go.AddComponent<BulletMtTai>();
            tai.ScaleTransform = go.transform.Find("Model");
            tai.Sprite = Build.Child<SpriteRenderer>("Sprite", tai.ScaleTransform);
            tai.EffectController = Build.Child<EffectController>("EffectLand", go.transform);
            tai.EffectController.FadeParticleSystem = new ParticleSystemRenderer[0];
            return go;
        }

        /// <summary>
        /// A volley of five meteors, the bow's arrows, lobbed from one side high over the spot where it
        /// is made and falling on it.
        /// </summary>
        static GameObject BuildMeteorLauncher()
        {
            var go = BlankSpell("DaLeiHouMeteor");
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.EnemySpell;
            var launcher = go.AddComponent<MeteorLauncher>();
            launcher.Offset = new Vector2(8, 6);
            launcher.Width = 2;
            launcher.InstanceSpeed = 14;
            launcher.BowData = new BowDataStruct { MinChargeSpeed = 5, MaxChargeSpeed = 20 };
            launcher.SpawnPrefab = BuildArrow();
            // The arrows fall as the launcher reckons (the arrow's gravity).
            launcher.SpawnPrefab.GetComponent<ActorComponentMovement>().Gravity = -Arrow.Gravity;
            launcher.SpawnCount = 5;
            launcher.SpawnRate = 5;
            launcher.SpawnSpread = 10;
            launcher.SpawnSfx = new AK.Wwise.Event();
            return go;
        }
    }
}
