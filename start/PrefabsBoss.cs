using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The run's boss, DongYu (registered as StaticDataEnemy "DongYuBoss", a boss): the grunt's actor
    /// parts, contact damage, a virtual gamepad that DongYuBossController steers across the stage,
    /// and a brain that greets (boss hello), walks as the stick says and bids farewell on its death
    /// (boss bye). The boss panel shows the hello and bye moments.
    /// </summary>
    public static partial class Prefabs
    {
        static CombatTribe s_BossTribe;

        /// <summary>The boss adventure's tribe: the boss alone, at the enemy socket.</summary>
        public static CombatTribe BossTribe => s_BossTribe ? s_BossTribe : s_BossTribe = BuildBossTribe();

        static CombatTribe BuildBossTribe() => TribeOf(BuildBoss());

        /// <summary>A tribe of this enemy alone, at the enemy socket (a boss adventure's, a challenge hero's).</summary>
        internal static CombatTribe TribeOf(StaticDataEnemy boss)
        {
            var tribe = ScriptableObject.CreateInstance<CombatTribe>();
            tribe.name = "CombatTribe_" + boss.EnemyKey;
            tribe.Enemy = boss;
            tribe.SocketAcquirement = new SocketAcquirement { SocketKey = "Enemy", Offset = Vector2.zero, Size = Vector2.zero };
            tribe.StepInfo = new System.Collections.Generic.List<CombatTribe.Step> { new CombatTribe.Step(1, 0) };
            return tribe;
        }

        static StaticDataEnemy BuildBoss()
        {
            var data = BossEnemy("DongYuBoss", StaticDataPkEnemy.DongYuBoss, 300);
            var go = data.Prefab.gameObject;
            var pad = go.AddComponent<ActorComponentGamepad>();
            var controller = go.AddComponent<DongYuBossController>();
            controller.AcGamepad = pad;
            controller.AcMovement = go.GetComponent<ActorComponentMovement>();
            controller.BoundaryLeft = -8;
            controller.BoundaryRight = 8;
            controller.OutsideTime = 1;

            var fsm = BossBrain(go, "Fight");
            fsm.AddState("Fight", FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionTickMoveByGamepadStick>(a =>
            {
                a.EnableY = false;
                a.TargetSpeed = 4f;
                a.SpeedUpAcc = 20f;
            }));
            return data;
        }

        /// <summary>
        /// A boss: the grunt's actor parts (no FSM) and contact damage; registered as
        /// StaticDataEnemy, a boss.
        /// </summary>
        static StaticDataEnemy BossEnemy(string key, int id, int hp)
        {
            var data = BuildEnemy(key, id, hp);
            data.IsBoss = true;
            var go = data.Prefab.gameObject;
            Object.DestroyImmediate(go.GetComponent<PlayMakerFSM>());
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            go.AddComponent<ActorComponentDamageHlb>();
            return data;
        }

        /// <summary>
        /// A boss's brain (a child of the actor): greets (boss hello) and goes on to the fight's first
        /// state, which the caller adds; on its death bids farewell (boss bye).
        /// </summary>
        static PlayMakerFSM BossBrain(GameObject go, string fight)
        {
            var brain = Build.Go("Brain", go.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            fsm.AddState("Hello", FsmStateAction.Create<ActionDoTriggerEventBossHello>(a => a.ShowSekiro = true));
            fsm.AddState("Bye", FsmStateAction.Create<ActionDoTriggerEventBossBye>(a => a.ShowSekiro = true));
            fsm.AddState("Dead");
            fsm.AddTransition("Hello", "FINISHED", fight);
            fsm.AddGlobalTransition("Die", "Bye");
            fsm.AddTransition("Bye", "FINISHED", "Dead");
            return fsm;
        }

        /// <summary>The boss panel: the hello's three stamps and the bye's one, over a shared black.</summary>
        static void BuildBossPanel(Transform canvas)
        {
            var panel = Build.Child<BossPanel>("BossPanel", canvas);
            panel.BgGroup = Build.Group("Bg", panel.transform);
            panel.HelloRootGo = Build.Go("Hello", panel.transform);
            panel.ByeRootGo = Build.Go("Bye", panel.transform);
            panel.BossEnterGroup0 = Build.Group("Enter0", panel.HelloRootGo.transform);
            panel.BossEnterGroup1 = Build.Group("Enter1", panel.HelloRootGo.transform);
            panel.BossEnterGroup2 = Build.Group("Enter2", panel.HelloRootGo.transform);
            panel.BossEnterText0 = Build.Child<Text>("BossEnterText0", panel.BossEnterGroup0.transform);
            panel.BossEnterText1 = Build.Child<Text>("BossEnterText1", panel.BossEnterGroup1.transform);
            panel.BossEnterText2 = Build.Child<Text>("BossEnterText2", panel.BossEnterGroup2.transform);
            panel.BossDieGroup0 = Build.Group("Die0", panel.ByeRootGo.transform);
            panel.BossDieText0 = Build.Child<Text>("BossDieText0", panel.BossDieGroup0.transform);
        }
    }
}
