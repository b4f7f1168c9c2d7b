using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;
using VeldaRia.AI.HorseRiderBoss;

namespace Start
{
    /// <summary>
    /// The Wb challenge heroes as enemies (registered as StaticDataEnemy "Wb_DaKui", "Wb_LuoBo"): the
    /// grunt's actor parts, a virtual gamepad and a brain (ActorComponentBrain) whose drivers press the
    /// gamepad (WbFollowHlb / WbWandering, and the hero's own helper), and an FSM that walks as the stick
    /// says and turns the buttons into attacks through the actor's create logic.
    /// </summary>
    public static partial class Prefabs
    {
        static StaticDataEnemy s_WbDaKui;

        static StaticDataEnemy s_WbLuoBo;

        /// <summary>DaKui: follows the hero, throws its axe at him (WbDaKuiHelper), recalls it and catches it.</summary>
        public static StaticDataEnemy WbDaKui => s_WbDaKui && s_WbDaKui.Prefab ? s_WbDaKui : s_WbDaKui = BuildWbDaKui();

        /// <summary>LuoBo: wanders the stage and shoots at the hero when he is near or its skill time is up.</summary>
        public static StaticDataEnemy WbLuoBo => s_WbLuoBo && s_WbLuoBo.Prefab ? s_WbLuoBo : s_WbLuoBo = BuildWbLuoBo();

        static StaticDataEnemy BuildWbDaKui()
        {
            var (data, brain, fsm) = WbEnemy("Wb_DaKui", StaticDataPkEnemy.Wb_DaKui, ("Axe", BuildWbDaiKuiAxe()));
            brain.AddComponent<WbFollowHlb>();
            var helper = brain.AddComponent<WbDaKuiHelper>();
            helper.ThrowTime = 1;
            helper.RecallTime = 3;
            helper.RecallTransform = data.Prefab.transform;

            var spells = new FsmArray("Spells") { ElementType = VariableType.GameObject };
            var done = FsmEvent.Finished;
            fsm.AddState("Idle", WbWalk(), WbFaceHero(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("THROW")));
            fsm.AddState("Throw", FsmStateAction.Create<ActionDoCreateLogic>(a =>
            {
                a.CreateLogicName = "Axe";
                a.WaitForCreation = true;
                a.StoreCreatedGameObjects = spells;
            }));
            // The created axe is read from this FSM's own "Spells" (each clone's FSM has its copy; the
            // builder's `spells` stays the prefab's, never filled).
            fsm.AddState("Thrown", Do(o => o.GetComponent<WbDaKuiHelper>().SetupAxe(System.Array.ConvertAll(o.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmArray("Spells").Values, v => (GameObject)v))), Do(o => o.GetComponent<WbDaKuiHelper>().AfterThrow()));
            fsm.AddState("Hold", WbWalk(), WbFaceHero(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("RECALL")));
            // The axe is recalled only while it is out (HasAxe); one that is gone counts as received.
            fsm.AddState("Recall", Do(o =>
            {
                var recaller = o.GetComponent<WbDaKuiHelper>();
                if (recaller.HasAxe()) recaller.Recall();
            }));
            fsm.AddState("Wait", WbWalk(), WbButtons(a => a.Button1Stay = FsmEvent.GetFsmEvent("RECEIVED")));
            fsm.AddState("Receive", Do(o => o.GetComponent<WbDaKuiHelper>().AfterReceive()));
            fsm.AddTransition("Idle", "THROW", "Throw");
            fsm.AddTransition("Throw", done.Name, "Thrown");
            fsm.AddTransition("Thrown", done.Name, "Hold");
            fsm.AddTransition("Hold", "RECALL", "Recall");
            fsm.AddTransition("Recall", done.Name, "Wait");
            fsm.AddTransition("Wait", "RECEIVED", "Receive");
            fsm.AddTransition("Receive", done.Name, "Idle");
            return data;
        }

        static StaticDataEnemy BuildWbLuoBo()
        {
            var (data, brain, fsm) = WbEnemy("Wb_LuoBo", StaticDataPkEnemy.Wb_LuoBo, ("Shot", WbBullet("WbLuoBoShot", 100)));
            brain.AddComponent<WbWandering>();
            var helper = brain.AddComponent<WbLuoBoHelper>();
            helper.Gamepad = data.Prefab.GetComponent<ActorComponentGamepad>();
            helper.Movement = data.Prefab.GetComponent<ActorComponentMovement>();
            helper.SkillTime = 2;

            var dir = new FsmVector2("Dir");
            fsm.AddState("Idle", WbWalk(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("SKILL")));
            fsm.AddState("Skill",
                HeroDirection(dir, false),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Shot"; a.VelocityDirection = dir; }),
                Do(o => o.GetComponent<WbLuoBoHelper>().ResetTimer()));
            fsm.AddState("Rest", FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddTransition("Idle", "SKILL", "Skill");
            fsm.AddTransition("Skill", "FINISHED", "Rest");
            fsm.AddTransition("Rest", "FINISHED", "Idle");
            return data;
        }

        /// <summary>
        /// A challenge hero's enemy: the grunt's actor (BuildEnemy, its waiting FSM taken off), a
        /// gamepad, the create logics that spawn its spells from a socket at its middle, and its brain.
        /// </summary>
        static (StaticDataEnemy, GameObject, PlayMakerFSM) WbEnemy(string key, int id, params (string name, GameObject spell)[] spells)
        {
            var data = BuildEnemy(key, id, 300);
            var go = data.Prefab.gameObject;
            Object.DestroyImmediate(go.GetComponent<PlayMakerFSM>());
            go.AddComponent<ActorComponentGamepad>();
            var socket = Build.Go("SpellSocket", go.transform).transform;
            socket.localPosition = new Vector3(0, 0.5f, 0);
            var create = go.AddComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers = new ActorComponentCreateLogic.CreateLogicWrapper[spells.Length];
            for (int i = 0; i < spells.Length; i++)
            {
                var logic = ScriptableObject.CreateInstance<CreateLogic>();
                logic.name = "CreateLogic_" + key + "_" + spells[i].name;
                logic.CreateList[0].SpellPrefab = spells[i].spell;
                logic.CreateList[0].MinSpeed = logic.CreateList[0].MaxSpeed = 8;
                create.AllCreateLogicWrappers[i] = new ActorComponentCreateLogic.CreateLogicWrapper { Name = spells[i].name, CreateLogic = logic, Socket = socket };
            }

            var brain = Build.Go("Brain", go.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            return (data, brain, fsm);
        }

        /// <summary>An enemy's bullet: it flies at the hero alone and breaks on the hit.</summary>
        static GameObject WbBullet(string name, int damage)
        {
            var bullet = BulletBase(name, new Vector2(0.5f, 0.5f), damage);
            bullet.GetComponent<ActorComponentBase>().ActorType = ActorType.EnemySpell;
            bullet.HitActorType = new[] { ActorType.Hlb };
            return bullet.gameObject;
        }

        /// <summary>DaKui's axe: a bullet that seeks the hero (WbDaiKuiAxe) until it is recalled, its chain a line.</summary>
        static GameObject BuildWbDaiKuiAxe()
        {
            var go = WbBullet("WbDaiKuiAxe", 100);
            var bullet = go.GetComponent<Bullet>();
            bullet.BreakOnHit = false;
            bullet.MinHitIntervalForEachActor = 1f;
            bullet.DefaultMaxLifeTime = 30f;
            // Thrown away from the hero, it steers back rather than leaving the stage.
            bullet.DespawnOnOutOfBound = false;
            var axe = go.AddComponent<WbDaiKuiAxe>();
            axe.Line = Build.Child<LineRenderer>("Line", go.transform);
            axe.Line.positionCount = 2;
            return go;
        }

        /// <summary>Walks along the ground as the gamepad's stick says.</summary>
        static FsmStateAction WbWalk() =>
            FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionTickMoveByGamepadStick>(a =>
            {
                a.EnableY = false;
                a.TargetSpeed = 2f;
                a.SpeedUpAcc = 20f;
            });

        /// <summary>Turns the model to face the hero (its throws leave that way).</summary>
        static FsmStateAction WbFaceHero() =>
            FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionTickFlip>(a =>
            {
                a.EnableY = true;
                a.FlipYTriggerType = _VeldaRia.Scripts.FsmAction.ActionTickFlip.FlipYTriggerTypeEnum.ToHlb;
                a.AnimatorTriggerName = new FsmString { UseVariable = true };
            });

        /// <summary>Sends the given button events every frame while the buttons are held.</summary>
        static FsmStateAction WbButtons(System.Action<ActionTickGamepadButtonToPlayMakerEvent> events) =>
            FsmStateAction.Create<ActionTickGamepadButtonToPlayMakerEvent>(a =>
            {
                a.EveryFrame = true;
                a.StoreButton = new FsmInt();
                events(a);
            });
    }
}
