using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// HaiKui, the sea's boss (StaticDataEnemy "HaiKuiBoss", a boss), and its young: the boss drifts
    /// toward the hero and, every few seconds, sends out a HaiKuiM; a HaiKuiM fights as a grunt does
    /// and at its death splits into two HaiKuiS, which fight the same way. The boss's death is the bye.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The HaiKui boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe HaiKuiTribe => TribeOf(BuildHaiKui());

        static StaticDataEnemy BuildHaiKui()
        {
            var data = BossEnemy("HaiKuiBoss", StaticDataPkEnemy.HaiKuiBoss, 400);
            var go = data.Prefab.gameObject;
            var young = EnemyCreateLogic("HaiKuiM", BuildHaiKuiM());
            young.CreateList[0].IsEnemyMustKill = false;
            go.AddComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Young", CreateLogic = young, Socket = go.transform },
            };
            var fsm = BossBrain(go, "Drift");
            var dir = new FsmVector2("Dir");
            fsm.AddState("Drift", HeroDirection(dir, true),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = 1.5f; a.Acc = 10f; }),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 4f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Young", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Young"));
            fsm.AddTransition("Drift", "FINISHED", "Young");
            fsm.AddTransition("Young", "FINISHED", "Drift");
            return data;
        }

        /// <summary>HaiKuiM: a fighting grunt that, at its death, makes two HaiKuiS where it fell.</summary>
        static StaticDataEnemy BuildHaiKuiM()
        {
            var data = BuildEnemy("HaiKuiM", StaticDataPkEnemy.HaiKuiM, 60, true);
            var go = data.Prefab.gameObject;
            var split = EnemyCreateLogic("HaiKuiS", BuildEnemy("HaiKuiS", StaticDataPkEnemy.HaiKuiS, 30, true));
            split.CreateList[0].IsEnemyMustKill = false;
            go.AddComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers = new[]
            {
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Split", CreateLogic = split, Socket = go.transform },
            };
            var fsm = go.GetComponentInChildren<PlayMakerFSM>(true);
            fsm.AddState("Split", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Split"),
                FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Split"));
            fsm.AddGlobalTransition("Die", "Split");
            return data;
        }
    }
}
