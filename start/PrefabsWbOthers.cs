using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;
using VeldaRia.AI.HorseRiderBoss;

namespace Start
{
    /// <summary>
    /// The challenge heroes LiLaoYi, ShuiMu and Duzi as enemies, built as DaKui's are (WbEnemy), each
    /// pressing its attack button every two seconds (WbAttackInterval): LiLaoYi follows the hero and
    /// sweeps a field ahead of it, ShuiMu wanders and shoots at him, Duzi follows him and bumps him
    /// with its belly (a field about its body).
    /// </summary>
    public static partial class Prefabs
    {
        static StaticDataEnemy s_WbLiLaoYi;

        static StaticDataEnemy s_WbShuiMu;

        static StaticDataEnemy s_WbDuzi;

        public static StaticDataEnemy WbLiLaoYi => s_WbLiLaoYi && s_WbLiLaoYi.Prefab ? s_WbLiLaoYi : s_WbLiLaoYi = WbAttacker("WB_LiLaoYi", StaticDataPkEnemy.WB_LiLaoYi, WbField("WbLiLaoYiSweep", new Vector2(2, 1), 100, 0.3f, 0.3f), 1, true);

        public static StaticDataEnemy WbShuiMu => s_WbShuiMu && s_WbShuiMu.Prefab ? s_WbShuiMu : s_WbShuiMu = WbAttacker("WB_ShuiMu", StaticDataPkEnemy.WB_ShuiMu, WbBullet("WbShuiMuShot", 100), 8, false);

        public static StaticDataEnemy WbDuzi => s_WbDuzi && s_WbDuzi.Prefab ? s_WbDuzi : s_WbDuzi = WbAttacker("Wb_Duzi", StaticDataPkEnemy.Wb_Duzi, WbField("WbDuziBump", new Vector2(1.5f, 1.5f), 100, 0.3f, 0.3f), 0, true);

        /// <summary>
        /// A challenge hero whose attack is one spell at the given speed toward the hero (a field
        /// stays where it is made, its socket reach ahead), made each time its interval presses the
        /// button; it follows the hero or wanders.
        /// </summary>
        static StaticDataEnemy WbAttacker(string key, int id, GameObject spell, float speed, bool follows)
        {
            var (data, brain, fsm) = WbEnemy(key, id, ("Attack", spell));
            var create = data.Prefab.GetComponent<ActorComponentCreateLogic>().AllCreateLogicWrappers[0];
            create.CreateLogic.CreateList[0].MinSpeed = create.CreateLogic.CreateList[0].MaxSpeed = speed;
            if (follows)
            {
                brain.AddComponent<WbFollowHlb>();
            }
            else
            {
                brain.AddComponent<WbWandering>();
            }
            brain.AddComponent<WbAttackInterval>().AttackTime = 2;

            var dir = new FsmVector2("Dir");
            fsm.AddState("Idle", WbWalk(), WbFaceHero(), WbButtons(a => a.Button0Stay = FsmEvent.GetFsmEvent("ATTACK")));
            fsm.AddState("Attack", HeroDirection(dir, false),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Attack"; a.VelocityDirection = dir; }));
            fsm.AddState("Rest", FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddTransition("Idle", "ATTACK", "Attack");
            fsm.AddTransition("Attack", "FINISHED", "Rest");
            fsm.AddTransition("Rest", "FINISHED", "Idle");
            return data;
        }
    }
}

namespace Start
{
    public static partial class Data
    {
        /// <summary>The challenge heroes LiLaoYi, ShuiMu and Duzi, registered with the others (RegisterWbChallenge).</summary>
        public static StaticDataHero WbLiLaoYiHero { get; private set; }

        public static StaticDataHero WbShuiMuHero { get; private set; }

        public static StaticDataHero WbDuziHero { get; private set; }
    }
}
