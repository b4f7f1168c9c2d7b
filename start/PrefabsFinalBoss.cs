using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The final boss in three phases (StaticDataEnemy FinalBoss1, FinalBoss2, FinalBoss3, each a
    /// boss): phase 1 greets, then flies (its stick toward the point) to its hou-tou point over the hero and slams down to the
    /// ground below it (FinalBossPhase1's navigation points); its death is a fake bye that creates
    /// phase 2 (a create logic run from its brain), harmless to touch for its first second. Phase 2
    /// opens the stage's house (FinalBossStage's gate) and spawns a grunt at the house point each
    /// time the last one died (FinalBossSpawner); its death creates phase 3, which spawns from its
    /// own house the same way and whose death is the real bye. The final stage: the combat stage with the tagged house and spawn point.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// The Final theme's boss adventure's tribe, phase 1 alone, built on each read (the run data
        /// reads it once a systems build).
        /// </summary>
        public static CombatTribe FinalBossTribe
        {
            get
            {
                // The final boss's last phase, whose first kill opens the directory's difficulty tab.
                var phase3 = FinalBossPhase(3, StaticDataPkEnemy.FinalBoss3, 600, null);
                var phase2 = FinalBossPhase(2, StaticDataPkEnemy.FinalBoss2, 300, phase3);
                return TribeOf(FinalBossPhase(1, StaticDataPkEnemy.FinalBoss1, 200, phase2));
            }
        }

        /// <summary>The Final theme's boss stage, built on each read.</summary>
        public static GameObject FinalBossStage => BuildFinalBossStage();

        /// <summary>
        /// A phase: the boss's actor with contact damage and its brain; a phase with a next one
        /// creates it on its death (after a fake bye), the last one bids the real bye.
        /// </summary>
        static StaticDataEnemy FinalBossPhase(int phase, int id, int hp, StaticDataEnemy next)
        {
            var data = BossEnemy("FinalBoss" + phase, id, hp);
            var go = data.Prefab.gameObject;
            if (next)
            {
                var createLogic = go.AddComponent<ActorComponentCreateLogic>();
                createLogic.AllCreateLogicWrappers = new[]
                {
                    new ActorComponentCreateLogic.CreateLogicWrapper { Name = "NextPhase", CreateLogic = EnemyCreateLogic("NextPhase" + phase, next), Socket = go.transform },
                };
                if (phase == 1)
                {
                    createLogic.AllCreateLogicWrappers = new[] { createLogic.AllCreateLogicWrappers[0], new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Ice", CreateLogic = FinalBossIceLogic(), Socket = go.transform },
                        new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Rasengan", CreateLogic = SpellLogic("BulletRasengan", BuildBulletRasengan(), 0), Socket = go.transform },
                        new ActorComponentCreateLogic.CreateLogicWrapper { Name = "IceSeeds", CreateLogic = FinalBossIceSeedLogic(), Socket = go.transform },
                        new ActorComponentCreateLogic.CreateLogicWrapper { Name = "RasenganV2", CreateLogic = FinalBossHeldRasengan(go), Socket = go.transform } };
                    go.AddComponent<SeedHelper>();
                }
            }

            var brain = Build.Go("Brain", go.transform);
            brain.AddComponent<ActorComponentBrain>();
            var fsm = brain.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Brain";
            // Only the first phase's greeting and the last one's bye stop the fight for the boss
            // panel; between the phases the fake bye and the next greeting only swap the boss bar.
            fsm.AddState("Hello", FsmStateAction.Create<ActionDoTriggerEventBossHello>(a => a.ShowSekiro = phase == 1));
            if (phase == 1)
            {
                var navigation = go.AddComponent<FinalBossPhase1>();
                navigation.HouTouOffset = new Vector2(0, 5);
                fsm.AddState("Aim", Do(b => Nav(b).Value = b.GetComponentInParent<FinalBossPhase1>().GetHouTouNavigationPoint()));
                go.AddComponent<ActorComponentGamepad>();
                FlyToNav(fsm, "Hop", 1f);
                fsm.AddState("Spark", Do(b => Nav(b).Value = b.GetComponentInParent<FinalBossPhase1>().GetHouTouSparkPoint()));
                // The slam: a fall down to the ground below until it arrives, then a rest.
                fsm.AddState("Slam",
                    FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = Vector2.down; a.TargetSpeed = 20f; a.Acc = 200f; }),
                    ArriveAt("Nav", new Vector2(0.5f, 0.3f)));
                fsm.AddState("Slammed", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero), FsmStateAction.Create<WbtWait>(a => a.Time = 2f));
                fsm.AddTransition("Hello", "FINISHED", "Aim");
                fsm.AddTransition("Aim", "FINISHED", "Hop");
                fsm.AddTransition("HopRest", "FINISHED", "Spark");
                fsm.AddTransition("Spark", "FINISHED", "Slam");
                FinalBossSkills(fsm);
                fsm.AddTransition("Slam", "FINISHED", "Slammed");
                fsm.AddTransition("Slammed", "FINISHED", "IceAim");
                fsm.AddTransition("RasenganStop", "FINISHED", "Aim");
            }
            else
            {
                if (phase == 2)
                {
                    go.AddComponent<FinalBossPhase2>();
                }
                else
                {
                    FinalBossOwnHouse(go);
                }
                var spawner = go.AddComponent<FinalBossSpawner>();
                spawner.Actor = go.GetComponent<ActorComponentBase>();
                spawner.SpawnEnemyCreateLogic = EnemyCreateLogic("FinalBossSpawn" + phase, EnemyData);
                spawner.SpawnBehaviour = fsm;
                spawner.SpawnPoolAlt = new[] { EnemyData, FighterData };
                // A later phase comes out where the last one fell, under the hero: it touches
                // harmlessly for a second. Phase 2 then opens the stage's house; then one add at a
                // time, the next when the last died.
                fsm.AddState("Rise", Do(b => b.GetComponentInParent<ActorComponentHit>().EnableHit = false), FsmStateAction.Create<WbtWait>(a => a.Time = 1f));
                fsm.AddState("Open", Do(b => b.GetComponentInParent<ActorComponentHit>().EnableHit = true), Do(b => { if (phase == 2) GameObject.FindWithTag("FinalBossStage").GetComponent<FinalBossStage>().ToPhase2(); }));
                fsm.AddState("Spawn", Do(b => b.GetComponentInParent<FinalBossSpawner>().SpawnEnemy()));
                fsm.AddState("Watch");
                fsm.AddTransition("Hello", "FINISHED", "Rise");
                fsm.AddTransition("Rise", "FINISHED", "Open");
                fsm.AddTransition("Open", "FINISHED", "Spawn");
                fsm.AddTransition("Spawn", "FINISHED", "Watch");
                fsm.AddTransition("Watch", "ENEMY DIED", "Spawn");
            }

            if (next)
            {
                fsm.AddState("Bye", FsmStateAction.Create<ActionDoTriggerEventBossBye>(a => { a.IsFake = true; a.ShowSekiro = false; }),
                    FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "NextPhase"));
            }
            else
            {
                fsm.AddState("Bye", FsmStateAction.Create<ActionDoTriggerEventBossBye>(a => a.ShowSekiro = true));
            }
            fsm.AddState("Dead");
            fsm.AddGlobalTransition("Die", "Bye");
            fsm.AddTransition("Bye", "FINISHED", "Dead");
            return data;
        }

        /// <summary>
        /// Phase 1's two other skills: the ice bullet (to its point above the hero, one bullet shot
        /// at him, then three ice seeds aimed at him) and the rasengan (to its point, holding one rasengan and dropping another, then RasengaMoveDistance toward the hero's side,
        /// hurting by touch, and letting the held one go), from "IceAim" to "RasenganStop".
        /// </summary>
        static void FinalBossSkills(PlayMakerFSM fsm)
        {
            fsm.AddState("IceAim", Do(b => Nav(b).Value = b.GetComponentInParent<FinalBossPhase1>().GetIceBulletNavigationPoint()));
            FlyToNav(fsm, "IceHop", 0.5f);
            fsm.AddState("Ice", HeroDirection(new FsmVector2("Dir"), false),
                FsmStateAction.Create<ActionDoCreateLogic>(a => { a.CreateLogicName = "Ice"; a.VelocityDirection = new FsmVector2("Dir"); }),
                FsmStateAction.Create<WbtWait>(a => a.Time = 1f));
            fsm.AddState("IceSeeds", FsmStateAction.Create<ActionDoCreateLogic>(a =>
            {
                a.CreateLogicName = "IceSeeds";
                a.WaitForCreation = true;
                a.StoreCreatedGameObjects = new FsmArray("Seeds") { ElementType = VariableType.GameObject };
            }));
            fsm.AddState("IceSeek", Do(b => b.GetComponentInParent<SeedHelper>().SeekHlb(System.Array.ConvertAll(b.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmArray("Seeds").Values, v => (GameObject)v))));
            fsm.AddState("RasenganAim", Do(b => Nav(b).Value = b.GetComponentInParent<FinalBossPhase1>().GetRasenganNavigationPoint()));
            FlyToNav(fsm, "RasenganHop", 0.5f, FsmStateAction.Create<_VeldaRia.Scripts.Alraro.ActionDoSpawnGrabObject>());
            // The move's end: RasengaMoveDistance from here toward the hero's side (his side's sign
            // scaled by the distance, both ways; the boss's x remapped from [−move, 0] onto [0, move]).
            var distance = fsm.transform.parent.GetComponent<FinalBossPhase1>().RasengaMoveDistance;
            var none = new FsmFloat { UseVariable = true };
            fsm.AddState("RasenganSide",
                FsmStateAction.Create<ActionGetHlbDirection>(a => { a.StoreDirX = new FsmFloat("Side"); a.AllowZero = false; }),
                FsmStateAction.Create<ActionMathVec2Multiply>(a => { a.Vec = Vector2.right; a.Value = new FsmFloat("Side"); a.StoreVector = new FsmVector2("Dir"); a.MaxValue = none; }),
                FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = new FsmFloat("Side"); a.Scale = distance; a.StoreFloat = new FsmFloat("Move"); }),
                FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = new FsmFloat("Side"); a.Scale = -distance; a.StoreFloat = new FsmFloat("Back"); }),
                FsmStateAction.Create<ActionGetPosition>(a => a.PosX = new FsmFloat("EndX")),
                FsmStateAction.Create<ActionFloatRemap>(a => { a.Value = new FsmFloat("EndX"); a.From1 = new FsmFloat("Back"); a.To1 = 0; a.From2 = 0; a.To2 = new FsmFloat("Move"); }),
                FsmStateAction.Create<ActionMathVec2Multiply>(a => { a.Vec = Vector2.right; a.Value = new FsmFloat("EndX"); a.StoreVector = new FsmVector2("Nav"); a.MaxValue = none; }));
            fsm.AddState("Rasengan", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Rasengan"),
                FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = new FsmVector2("Dir"); a.TargetSpeed = 10f; a.Acc = 100f; }),
                ArriveAt("Nav", new Vector2(0.2f, 100f)));
            fsm.AddState("RasenganStop", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero), FsmStateAction.Create<ActionDoDropGrabObject>(), FsmStateAction.Create<WbtWait>(a => a.Time = 0.5f));
            fsm.AddTransition("IceAim", "FINISHED", "IceHop");
            fsm.AddTransition("IceHopRest", "FINISHED", "Ice");
            fsm.AddTransition("Ice", "FINISHED", "IceSeeds");
            fsm.AddTransition("IceSeeds", "FINISHED", "IceSeek");
            fsm.AddTransition("IceSeek", "FINISHED", "RasenganAim");
            fsm.AddTransition("RasenganAim", "FINISHED", "RasenganHop");
            fsm.AddTransition("RasenganHopRest", "FINISHED", "RasenganSide");
            fsm.AddTransition("RasenganSide", "FINISHED", "Rasengan");
            fsm.AddTransition("Rasengan", "FINISHED", "RasenganStop");
        }

        /// <summary>
        /// A hop: the state flies to the point variable "Nav" (its stick held toward it, the game's
        /// stick movement) until it arrives, then "&lt;state&gt;Rest" stops there and waits; the rest
        /// goes on where the state's FINISHED did.
        /// </summary>
        static void FlyToNav(PlayMakerFSM fsm, string state, float rest, params FsmStateAction[] more)
        {
            fsm.AddState(state, With(more,
                Stick(_VeldaRia.Scripts.FsmAction.ActionTickSetGamepadLeftStick.SetTypeEnum.ToTargetPos, 0f, a => { a.Infinite = true; a.TargetPos = new FsmVector2("Nav"); }),
                FsmStateAction.Create<_VeldaRia.Scripts.FsmAction.ActionTickMoveByGamepadStick>(a => { a.TargetSpeed = 12f; a.SpeedUpAcc = 60f; }),
                ArriveAt("Nav", new Vector2(0.3f, 0.3f))));
            fsm.AddState(state + "Rest", FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = Vector2.zero), FsmStateAction.Create<WbtWait>(a => a.Time = rest));
            fsm.AddTransition(state, "FINISHED", state + "Rest");
        }

        /// <summary>Finishes once the actor is within these extents of the point variable, or after 3 seconds.</summary>
        static FsmStateAction ArriveAt(string point, Vector2 extents) =>
            FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
            {
                a.Origin = new FsmOwnerDefault();
                a.TargetPoint = new FsmVector2(point);
                a.Extents = extents;
                a.MinDistanceToHlb = 0f;
                a.MinTime = 0f;
                a.MaxTime = 3f;
                a.FinishEvent = FsmEvent.Finished;
            });

        /// <summary>The ice bullet's create logic: one enemy bullet at speed 10.</summary>
        static CreateLogic FinalBossIceLogic() => SpellLogic("FinalBossIce", WbBullet("FinalBossIce", 300), 10);

        /// <summary>A create logic that makes one of this spell at this speed.</summary>
        static CreateLogic SpellLogic(string name, GameObject spell, float speed)
        {
            var logic = ScriptableObject.CreateInstance<CreateLogic>();
            logic.name = "CreateLogic_" + name;
            logic.CreateList[0].SpellPrefab = spell;
            logic.CreateList[0].MinSpeed = logic.CreateList[0].MaxSpeed = speed;
            return logic;
        }

        /// <summary>Phase 3's own house: an animated model and the spawn point beside it.</summary>
        static FsmVector2 Nav(GameObject brain) => brain.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmVector2("Nav");

        static void FinalBossOwnHouse(GameObject go)
        {
            var house = go.AddComponent<FinalBossPhase3>();
            house.GateAnimator = Build.Child<Animator>("House", go.transform);
            house.SpawnTransform = Build.Go("SpawnPoint", go.transform).transform;
            house.SpawnTransform.localPosition = new Vector3(-2, 0, 0);
        }

        /// <summary>A create logic that makes one enemy of this data.</summary>
        static CreateLogic EnemyCreateLogic(string name, StaticDataEnemy enemy)
        {
            var logic = ScriptableObject.CreateInstance<CreateLogic>();
            logic.name = "CreateLogic_" + name;
            logic.CreateList[0].EnemyData = enemy;
            return logic;
        }

        /// <summary>
        /// The final stage: the combat stage with the boss's house (FinalBossStage, tagged, with its
        /// gate as a child) and the tagged point where the adds come out of it.
        /// </summary>
        static GameObject BuildFinalBossStage()
        {
            var go = BuildCombatStage();
            go.name = "FinalBossStage";
            var stage = Build.Child<FinalBossStage>("FinalBossHouse", go.transform);
            stage.gameObject.tag = "FinalBossStage";
            stage.transform.localPosition = new Vector3(8, 1.2f, 0);
            stage.LobbyGateController = BuildLobbyGate(stage.transform);
            var spawnPoint = Build.Go("FinalBossSpawnPoint", stage.transform);
            spawnPoint.tag = "FinalBossSpawnPoint";
            spawnPoint.transform.localPosition = new Vector3(-1.5f, 0, 0);
            return go;
        }
    }
}
