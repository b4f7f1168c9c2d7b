using System.Linq;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The Wb challenge heroes Jiao and LeiHouer as enemies ("Wb_Jiao", "Wb_LeiHouer"), built as
    /// DaKui's and LuoBo's are (WbEnemy): Jiao jump-attacks and kicks (WbJiaoHelper), LeiHouer lobs
    /// fields at the hero (WbLeiHouerHelper); their spells are Fields.
    /// </summary>
    public static partial class Prefabs
    {
        static StaticDataEnemy s_WbJiao;

        static StaticDataEnemy s_WbLeiHouer;

        /// <summary>Jiao: wanders the stage, jumps at him (a field about its body) and kicks in the air.</summary>
        public static StaticDataEnemy WbJiao => s_WbJiao && s_WbJiao.Prefab ? s_WbJiao : s_WbJiao = BuildWbJiao();

        /// <summary>LeiHouer: lobs a warning field at the hero that strikes where it lands.</summary>
        public static StaticDataEnemy WbLeiHouer => s_WbLeiHouer && s_WbLeiHouer.Prefab ? s_WbLeiHouer : s_WbLeiHouer = BuildWbLeiHouer();

        static StaticDataEnemy BuildWbJiao()
        {
            var (data, brain, fsm) = WbEnemy("Wb_Jiao", StaticDataPkEnemy.WB_Jiao,
                ("Slam", WbField("WbJiaoSlam", new Vector2(1.5f, 1.5f), 100, 0, -1)),
                ("Kick", WbField("WbJiaoKick", new Vector2(1.2f, 1f), 100, 0, 0.3f)));
            data.Prefab.GetComponent<ActorComponentMovement>().Gravity = 30;
            // Both fields follow their sockets: the slam the body, the kick a point ahead.
            var create = data.Prefab.GetComponent<ActorComponentCreateLogic>();
            var kickSocket = Build.Go("KickSocket", data.Prefab.transform).transform;
            kickSocket.localPosition = new Vector3(1, 0.5f, 0);
            create.AllCreateLogicWrappers[1].Socket = kickSocket;
            foreach (var wrapper in create.AllCreateLogicWrappers)
            {
                wrapper.IsFieldSetFollow = true;
                wrapper.CreateLogic.CreateList[0].MinSpeed = wrapper.CreateLogic.CreateList[0].MaxSpeed = 0;
            }
            brain.AddComponent<WbWandering>();
            var helper = brain.AddComponent<WbJiaoHelper>();
            helper.AntiAirDistanceX = 3;
            helper.AntiAirDistanceY = 1.5f;
            helper.MinJumpDistance = 1.5f;
            helper.JumpInterval = 2;
            helper.FuzzyTime = 1;
            helper.KickDistance = 1.2f;
            helper.KickOffset = new Vector2(1, 0.5f);

            var jump = new FsmVector2("Jump");
            // The slam, a field about the body, lasts the jump: it is over at the landing.
            var slam = new FsmArray("Slam") { ElementType = VariableType.GameObject };
            fsm.AddState("Idle", WbWalk(), WbFaceHero(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("JUMP")));
            fsm.AddState("Jump",
                FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionGetJumpSpeedTryJumpToHlb>(a =>
                {
                    a.TryJumpSpeed = 10;
                    a.StoreVelocity = jump;
                    a.StoreSpeedX = new FsmFloat { UseVariable = true };
                    a.StoreSpeedY = new FsmFloat { UseVariable = true };
                    a.MaxJumpSpeed = new FsmFloat { UseVariable = true };
                    a.UseLowAngle = true;
                }),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = jump),
                FsmStateAction.Create<ActionDoCreateLogic>(a =>
                {
                    a.CreateLogicName = "Slam";
                    a.WaitForCreation = true;
                    a.StoreCreatedGameObjects = slam;
                }),
                Do(o => o.GetComponent<WbJiaoHelper>().AllowKick = true));
            // Rising, then falling until the ground: the kick button kicks once a jump.
            fsm.AddState("Rise", WbButtons(a => a.Button1Stay = FsmEvent.GetFsmEvent("KICK")),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 0.3f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Fall", WbButtons(a => a.Button1Stay = FsmEvent.GetFsmEvent("KICK")), Grounded());
            fsm.AddState("Drop", Grounded());
            fsm.AddState("Kick", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Kick"),
                Do(o => o.GetComponent<WbJiaoHelper>().AllowKick = false));
            fsm.AddState("Land", Do(o =>
            {
                var h = o.GetComponent<WbJiaoHelper>();
                h.AllowKick = false;
                h.ResetElapsedTime();
                foreach (var v in Created(o, "Jump"))
                {
                    v.GetComponent<Field>().ForceOver();
                }
            }));
            fsm.AddTransition("Idle", "JUMP", "Jump");
            fsm.AddTransition("Jump", "FINISHED", "Rise");
            fsm.AddTransition("Rise", "KICK", "Kick");
            fsm.AddTransition("Rise", "FINISHED", "Fall");
            fsm.AddTransition("Fall", "KICK", "Kick");
            fsm.AddTransition("Fall", "LAND", "Land");
            fsm.AddTransition("Kick", "FINISHED", "Drop");
            fsm.AddTransition("Drop", "LAND", "Land");
            fsm.AddTransition("Land", "FINISHED", "Idle");
            return data;
        }

        static StaticDataEnemy BuildWbLeiHouer()
        {
            var field = WbField("WbLeiHouerSpell", new Vector2(2, 1), 100, 10, 1f, true);
            var movement = field.GetComponent<ActorComponentMovement>();
            movement.Gravity = 20;
            AddLandingBrain(field, 20, 15);
            var (data, brain, fsm) = WbEnemy("Wb_LeiHouer", StaticDataPkEnemy.WB_LeiHou, ("Spell", field));
            var create = data.Prefab.GetComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers[0].CreateLogic.CreateList[0].MinSpeed = create.AllCreateLogicWrappers[0].CreateLogic.CreateList[0].MaxSpeed = 15;
            brain.AddComponent<WbWandering>();
            var helper = brain.AddComponent<WbLeiHouerHelper>();
            helper.Gamepad = data.Prefab.GetComponent<ActorComponentGamepad>();
            helper.Movement = data.Prefab.GetComponent<ActorComponentMovement>();
            helper.SkillCooldownTime = 2;
            helper.FuzzyDistance = 0.5f;

            var spells = new FsmArray("Spells") { ElementType = VariableType.GameObject };
            fsm.AddState("Idle", WbWalk(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("SKILL")));
            fsm.AddState("Skill", FsmStateAction.Create<ActionDoCreateLogic>(a =>
            {
                a.CreateLogicName = "Spell";
                a.WaitForCreation = true;
                a.StoreCreatedGameObjects = spells;
            }));
            fsm.AddState("Aim", Do(o => o.GetComponent<WbLeiHouerHelper>().SetupSpell(Created(o, "Skill"))));
            // In flight (its arc at most 1.5 s), the field only warns; then all strike where they stopped.
            fsm.AddState("Fly", FsmStateAction.Create<ActionWait>(a => { a.Time = 1.5f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Strike", Do(o => o.GetComponent<WbLeiHouerHelper>().ForceEndWarningState(Created(o, "Skill"))));
            fsm.AddTransition("Idle", "SKILL", "Skill");
            fsm.AddTransition("Skill", "FINISHED", "Aim");
            fsm.AddTransition("Aim", "FINISHED", "Fly");
            fsm.AddTransition("Fly", "FINISHED", "Strike");
            fsm.AddTransition("Strike", "FINISHED", "Idle");
            return data;
        }

        /// <summary>
        /// What the given state's create-logic action made and stored (read from this clone's FSM: a
        /// closure over the builder's array would still see the prefab's).
        /// </summary>
        static GameObject[] Created(GameObject brain, string state) =>
            System.Array.ConvertAll(brain.GetComponent<PlayMakerFSM>().Fsm.GetState(state).Actions.OfType<ActionDoCreateLogic>().First().StoreCreatedGameObjects.Values, v => (GameObject)v);

        /// <summary>Sends LAND once the actor stands on the ground.</summary>
        static FsmStateAction Grounded() =>
            FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionCheckIsGround>(a =>
            {
                a.EveryFrame = true;
                a.IsTrue = FsmEvent.GetFsmEvent("LAND");
            });

        /// <summary>
        /// A lobbed spell's brain: rising for the longest rise its speed allows (its gravity back, a
        /// pooled one's was taken), then falling through the stage's platforms until the ground is just below; there it stops.
        /// </summary>
        static void AddLandingBrain(GameObject spell, float gravity, float speed)
        {
            var brain = Build.Go("Brain", spell.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            fsm.AddState("Rise", FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionSetGravity>(a => a.Gravity = gravity),
                FsmStateAction.Create<ActionWait>(a => { a.Time = speed / gravity; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Fall", FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionTickRaycastGround>(a =>
            {
                a.OffsetX = 0;
                a.RaycastLength = 0.5f;
                a.CheckOneWayPlatform = false;
                a.TrueEvent = FsmEvent.GetFsmEvent("LAND");
            }));
            fsm.AddState("Land", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero),
                FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionSetGravity>(a => a.Gravity = 0));
            fsm.AddTransition("Rise", "FINISHED", "Fall");
            fsm.AddTransition("Fall", "LAND", "Land");
        }

        /// <summary>
        /// An enemy's field: a pooled spell with a hit box of the given size that warns for
        /// warningTime seconds, then hurts the hero (once each second) for activeTime seconds (a
        /// negative time: until it is forced over).
        /// </summary>
        static GameObject WbField(string name, Vector2 size, int damage, float warningTime, float activeTime, bool flies = false)
        {
            var go = HeroSpell(name, flies);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.EnemySpell;
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = size;
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            if (flies)
            {
                Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            }
            Build.AddFilled<ActorComponentCreatable>(go).ChangeModelRotationByStartDir = false;
            var field = Build.AddFilled<Field>(go);
            field.HitActorType = new[] { ActorType.Hlb };
            field.RunOffDamage = 0;
            field.HitDamage = damage;
            field.MinHitIntervalForEachActor = 1;
            field.WarningTime = warningTime;
            field.ActiveTime = activeTime;
            field.OverTime = 0.1f;
            field.EffectWarningPulse = new EffectController[0];
            field.EffectActive = new EffectController[0];
            field.Sfx = new AK.Wwise.Event();
            field.OnFieldSpawn = new UnityEngine.Events.UnityEvent();
            field.OnHit = new UnityEngine.Events.UnityEvent();
            return go;
        }
    }
}

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The challenge heroes Jiao and LeiHouer, registered with DaKui and LuoBo (RegisterWbChallenge).
        /// </summary>
        public static StaticDataHero WbJiaoHero { get; private set; }

        public static StaticDataHero WbLeiHouerHero { get; private set; }
    }
}
