using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        static StaticDataEnemy s_Bandit;

        /// <summary>
        /// A plain fighting enemy (registered as StaticDataEnemy "Bandit"): the scarecrow's actor parts,
        /// contact damage to the hero and a brain whose FSM acts (see AddBrain).
        /// </summary>
        public static StaticDataEnemy Bandit => s_Bandit && s_Bandit.Prefab ? s_Bandit : s_Bandit = BuildBandit();

        static StaticDataEnemy BuildBandit()
        {
            var enemy = EnemyActor("Bandit");
            var go = enemy.gameObject;
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            go.AddComponent<ActorComponentDamageHlb>();
            AddBrain(go);

            var data = Data.Asset<StaticDataEnemy>("StaticDataEnemy", "Bandit");
            data.EnemyKey = "Bandit";
            data.TitleKey = "enemy_Bandit";
            data.Prefab = enemy;
            return data;
        }

        /// <summary>
        /// An enemy's brain: a child with ActorComponentBrain and a PlayMaker FSM built from the game's
        /// actions — wait, find a tactical position past the hero, move there, dash at the hero, and
        /// wait again. Touching the hero on the way hurts it (ActorComponentDamageHlb).
        /// </summary>
        public static void AddBrain(GameObject enemy)
        {
            var fsm = NewBrain(enemy);
            var target = new FsmVector2("Target");
            var dir = new FsmVector2("Dir");
            var done = FsmEvent.Finished;
            fsm.AddState("Wait", FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = done; }));
            fsm.AddState("Find",
                FsmStateAction.Create<ActionFindTacticalPositionToHlb>(a => { a.DistanceToHlb = 2f; a.StorePosition = target; }),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 0.05f; a.FinishEvent = done; }));
            fsm.AddState("Move",
                // The tactical point lies on the line through the hero: head at the hero.
                HeroDirection(dir, false),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = 4f; a.Acc = 40f; }),
                FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
                {
                    a.TargetPoint = target;
                    a.Extents = new Vector2(0.5f, 1f);
                    a.MinDistanceToHlb = 0f;
                    a.MinTime = 0f;
                    a.MaxTime = 3f;
                    a.FinishEvent = done;
                }));
            fsm.AddState("Attack",
                HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = 8f; a.Acc = 80f; }),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 0.6f; a.FinishEvent = done; }));
            fsm.AddState("Rest",
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = new Vector2(0, 0); a.TargetSpeed = 0f; a.Acc = 80f; }),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = done; }));
            fsm.AddTransition("Wait", "FINISHED", "Find");
            fsm.AddTransition("Find", "FINISHED", "Move");
            fsm.AddTransition("Move", "FINISHED", "Attack");
            fsm.AddTransition("Attack", "FINISHED", "Rest");
            fsm.AddTransition("Rest", "FINISHED", "Find");
        }

        /// <summary>An enemy's brain child (ActorComponentBrain, which its actor's FSMs start after its birth) with an empty FSM "Brain".</summary>
        static PlayMakerFSM NewBrain(GameObject enemy)
        {
            var brain = Build.Go("Brain", enemy.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            return fsm;
        }

        static FsmStateAction HeroDirection(FsmVector2 dir, bool everyFrame) =>
            FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionGetHlbDirection>(a =>
            {
                a.StoreDir = dir;
                a.StoreDirX = new FsmFloat { UseVariable = true };
                a.StoreDirY = new FsmFloat { UseVariable = true };
                a.EveryFrame = everyFrame;
            });
    }
}
