using System.Collections.Generic;
using _VeldaRia.Scripts.FsmAction;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The enemy families of the table (StaticDataPkEnemy): each kind is the grunt's actor (BuildEnemy)
    /// with contact damage and a brain composed of the game's FSM actions, as its family implies —
    /// walkers (DongYu, KuiHouer, YueHouer, LeiHouer) come in from their side toward the middle, find a
    /// place by the hero, go there and hit or shoot; eyes hover, aim and dash; Ninja and ShuiHouer jump
    /// at the hero; a DongYu child fights as the grunt does. Art blank.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The bullets' gravity, which the shooters' aim (ActionTickTryShootHlb) reckons with.</summary>
        const float BulletGravity = 10f;

        static readonly Dictionary<string, StaticDataEnemy> s_Families = new Dictionary<string, StaticDataEnemy>();

        /// <summary>
        /// The wave tribes of a theme besides the grunt's: its families' kinds, each as the grunt's
        /// tribe is spawned.
        /// </summary>
        public static CombatTribe[] FamilyTribes(string theme, CombatTribe grunt)
        {
            var kinds = theme switch
            {
                // The first run's forest keeps to the grunt.
                "Forest" => new StaticDataEnemy[0],
                "Gobi" => new[] { Family("YueHouer_Shoot"), Family("Ninja"), Family("KuiHouer"), Family("Eye_Dash"), Family("DongYu_Spear") },
                "Cave" => new[] { Family("LeiHouer_Shoot"), Family("ShuiHouerJump"), Family("DongYu_Hammer"), Family("DongYu_SpellBullet"), Family("DongYu_DoubleHead") },
                _ => new[] { Family("DongYu_Knifes"), Family("DongYu_Lightning"), Family("DongYu_Child") },
            };
            var tribes = new CombatTribe[kinds.Length];
            for (int i = 0; i < kinds.Length; i++)
            {
                tribes[i] = ScriptableObject.CreateInstance<CombatTribe>();
                tribes[i].name = "CombatTribe_" + kinds[i].EnemyKey;
                tribes[i].Enemy = kinds[i];
                tribes[i].SocketAcquirement = grunt.SocketAcquirement;
                tribes[i].StepInfo = grunt.StepInfo;
            }
            return tribes;
        }

        /// <summary>A family's kind by its table key, built once a systems build.</summary>
        public static StaticDataEnemy Family(string key)
        {
            if (s_Families.TryGetValue(key, out var data) && data)
            {
                return data;
            }
            return s_Families[key] = key switch
            {
                "DongYu_Spear" => BuildEnemy(key, StaticDataPkEnemy.DongYu_Spear, 100, brain: go => DongYuBrain(go, false)),
                "DongYu_Hammer" => BuildEnemy(key, StaticDataPkEnemy.DongYu_Hammer, 150, brain: go => DongYuBrain(go, false)),
                "DongYu_Knifes" => BuildEnemy(key, StaticDataPkEnemy.DongYu_Knifes, 100, brain: go => DongYuBrain(go, false)),
                "DongYu_Lightning" => BuildEnemy(key, StaticDataPkEnemy.DongYu_Lightning, 100, brain: go => DongYuBrain(go, true)),
                "DongYu_SpellBullet" => BuildEnemy(key, StaticDataPkEnemy.DongYu_SpellBullet, 100, brain: go => DongYuBrain(go, true)),
                "DongYu_Child" => BuildEnemy(key, StaticDataPkEnemy.DongYu_Child, 50, brain: go => DongYuBrain(go, false)),
                "DongYu_DoubleHead" => BuildEnemy(key, StaticDataPkEnemy.DongYu_DoubleHead, 150, brain: go => DongYuBrain(go, false)),
                "Eye_Dash" => BuildEnemy(key, StaticDataPkEnemy.Eye_Dash, 80, brain: EyeBrain),
                "YueHouer_Shoot" => BuildEnemy(key, StaticDataPkEnemy.YueHouer_Shoot, 120, brain: YueHouerBrain),
                "Ninja" => BuildEnemy(key, StaticDataPkEnemy.Ninja, 100, brain: JumperBrain),
                "ShuiHouerJump" => BuildEnemy(key, StaticDataPkEnemy.ShuiHouerJump, 120, brain: JumperBrain),
                "KuiHouer" => BuildEnemy(key, StaticDataPkEnemy.KuiHouer, 200, brain: KuiHouerBrain),
                "LeiHouer_Shoot" => BuildEnemy(key, StaticDataPkEnemy.LeiHouer_Shoot, 120, brain: LeiHouerBrain),
                _ => throw new KeyNotFoundException(key),
            };
        }

        static void ClearFamilies() => s_Families.Clear();

        static FsmStateAction Wait(float time) =>
            FsmStateAction.Create<ActionWait>(a => { a.Time = time; a.FinishEvent = FsmEvent.Finished; });

        static FsmStateAction Move(FsmVector2 dir, float speed) =>
            FsmStateAction.Create<ActionTickMoveTowardDir>(a => { a.Dir = dir; a.TargetSpeed = speed; a.Acc = speed * 10; });

        static FsmStateAction SlowDown() =>
            FsmStateAction.Create<ActionTickSlowDown>(a => { a.VelocityAcc = 20f; a.AngularVelocityAcc = 720f; });

        /// <summary>
        /// The hero's side along x, into dir: the hero's direction's x (ActionGetHlbDirection), scaled
        /// by scale (ActionFloatScale, -1 for away), its sign (ActionGetSign) times right (ActionMathVec2Multiply).
        /// </summary>
        static FsmStateAction[] HeroSide(FsmVector2 dir, float scale) => new FsmStateAction[]
        {
            FsmStateAction.Create<ActionGetHlbDirection>(a =>
            {
                a.StoreDir = new FsmVector2 { UseVariable = true };
                a.StoreDirX = new FsmFloat("HeroX");
                a.StoreDirY = new FsmFloat { UseVariable = true };
            }),
            FsmStateAction.Create<ActionFloatScale>(a => { a.SetFloat = new FsmFloat("HeroX"); a.Scale = scale; a.StoreFloat = new FsmFloat("SideX"); }),
            FsmStateAction.Create<ActionGetSign>(a => { a.Val = new FsmFloat("SideX"); a.StoreSign = new FsmFloat("Sign"); }),
            FsmStateAction.Create<ActionMathVec2Multiply>(a => { a.Vec = Vector2.right; a.Value = new FsmFloat("Sign"); a.StoreVector = dir; a.MaxValue = a.MinValue = new FsmFloat { UseVariable = true }; }),
        };

        /// <summary>
        /// The stun that a hit brings (the actor's "Stun" event): knocked back as the hit implies
        /// (ActionGetStunParameters), for the stun's time (ActionGetStunDuration), then on to the state
        /// next.
        /// </summary>
        static void AddStun(PlayMakerFSM fsm, string next)
        {
            fsm.AddState("Stun",
                FsmStateAction.Create<ActionGetStunParameters>(a => { a.StoreVelocity = new FsmVector2("Knock"); a.StoreAngularVelocity = new FsmFloat("Spin"); }),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = new FsmVector2("Knock")),
                FsmStateAction.Create<ActionGetStunDuration>(a => a.StoreStunDuration = new FsmFloat("StunTime")),
                FsmStateAction.Create<ActionWait>(a => { a.Time = new FsmFloat("StunTime"); a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddGlobalTransition("Stun", "Stun");
            fsm.AddTransition("Stun", "FINISHED", next);
        }

        /// <summary>Each state goes on to the next when it finishes.</summary>
        static void Chain(PlayMakerFSM fsm, params string[] states)
        {
            for (int i = 0; i + 1 < states.Length; i++)
            {
                fsm.AddTransition(states[i], "FINISHED", states[i + 1]);
            }
        }

        static FsmStateAction[] With(FsmStateAction[] first, params FsmStateAction[] rest)
        {
            var all = new FsmStateAction[first.Length + rest.Length];
            first.CopyTo(all, 0);
            rest.CopyTo(all, first.Length);
            return all;
        }

        /// <summary>
        /// A shooter's create logic "Shoot": an enemy bullet (hurting the hero alone, breaking on the
        /// hit) that falls under BulletGravity and, hurt, gives its caster nan-shou points (ActorComponentNpSpell).
        /// </summary>
        static void AddShot(GameObject go, string key)
        {
            var bullet = WbBullet("Bullet" + key, 100);
            bullet.GetComponent<ActorComponentMovement>().Gravity = BulletGravity;
            bullet.AddComponent<ActorComponentNpSpell>();
            var logic = ScriptableObject.CreateInstance<CreateLogic>();
            logic.name = "CreateLogic_" + key + "_Shoot";
            logic.CreateList[0].SpellPrefab = bullet;
            var create = go.AddComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers = new[] { new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Shoot", CreateLogic = logic, Socket = go.transform } };
        }

        /// <summary>
        /// A shot at the hero from where the shooter stands: the aim of ActionTickTryShootHlb for
        /// the bullet's gravity, the create logic "Shoot" run with its direction and speed.
        /// </summary>
        static FsmStateAction[] Shoot(bool lowAngle) => new FsmStateAction[]
        {
            FsmStateAction.Create<ActionGetPosition>(a => { a.Pos = new FsmVector2("Pos"); a.PosX = new FsmFloat { UseVariable = true }; a.PosY = new FsmFloat { UseVariable = true }; }),
            FsmStateAction.Create<ActionTickTryShootHlb>(a =>
            {
                a.StoreShootDirection = new FsmVector2("ShootDir");
                a.StoreShootSpeed = new FsmFloat("ShootSpeed");
                a.Gravity = BulletGravity;
                a.TryShootSpeed = 8f;
                a.CenterPosition = new FsmVector2("Pos");
                a.UseLowAngle = lowAngle;
            }),
            FsmStateAction.Create<ActionDoCreateLogic>(a =>
            {
                a.CreateLogicName = "Shoot";
                a.Position = new FsmVector2("Pos");
                a.VelocityDirection = new FsmVector2("ShootDir");
                a.VelocityMagnitude = new FsmFloat("ShootSpeed");
            }),
            Wait(0.5f),
        };

        /// <summary>
        /// DongYu's brain: on entering it walks slowly from its side toward the stage's middle
        /// (ActionCalcDongYuEnterSpawnDirection), then, over and over, finds a place by the hero
        /// (past him for a melee kind, short of him for a shooter), goes toward the hero's side, hits
        /// (a dash through him) or, in range, shoots (an arc at him), and rests.
        /// </summary>
        static void DongYuBrain(GameObject go, bool shoots, params FsmStateAction[] aim)
        {
            if (shoots)
            {
                AddShot(go, go.name.Substring("Enemy_".Length));
            }
            // A walker: it falls back to the ground after a knock.
            go.GetComponent<ActorComponentMovement>().Gravity = 30f;
            var fsm = NewBrain(go);
            var dir = new FsmVector2("Dir");
            fsm.AddState("Enter",
                FsmStateAction.Create<ActionCalcDongYuEnterSpawnDirection>(a => a.Direction = dir),
                Move(dir, 1.5f),
                Wait(3f));
            fsm.AddState("Find",
                FsmStateAction.Create<ActionFindTacticalPositionToHlb>(a => { a.DistanceToHlb = shoots ? -5f : 1.5f; a.StorePosition = new FsmVector2("Target"); }),
                Wait(0.05f));
            // A melee kind goes on until it stands by its place (or two seconds pass); a shooter
            // stops once the hero is within its range.
            fsm.AddState("Move", With(HeroSide(dir, 1f), Move(dir, 3f), shoots
                ? FsmStateAction.Create<ActionCheckHlbNearby>(a => { a.TrueEvent = FsmEvent.Finished; a.CheckBoxWidth = 12f; a.CheckBoxHeight = 6f; })
                : FsmStateAction.Create<ActionWaitDistanceWithin>(a =>
                {
                    a.TargetPoint = new FsmVector2("Target");
                    a.Extents = new Vector2(0.5f, 2f);
                    a.MaxTime = 2f;
                    a.FinishEvent = FsmEvent.Finished;
                }), Wait(2f)));
            if (shoots)
            {
                fsm.AddState("Attack", With(With(aim, SlowDown()), Shoot(true)));
            }
            else
            {
                fsm.AddState("Attack", With(HeroSide(dir, 1f), Move(dir, 7f), Wait(0.6f)));
            }
            fsm.AddState("Rest", SlowDown(), Wait(1f));
            Chain(fsm, "Enter", "Find", "Move", "Attack", "Rest", "Find");
            AddStun(fsm, "Rest");
        }

        /// <summary>
        /// An eye: it floats (no gravity), stares at the hero (EyeHeadPresentation), turns to him
        /// (ActionSetRotationAimHlb) and dashes along its facing (ActionTickMoveTowardRight), slowing
        /// down between dashes.
        /// </summary>
        static void EyeBrain(GameObject go)
        {
            var head = Build.Child<EyeHeadPresentation>("Head", go.transform);
            head.transform.localPosition = new Vector3(0, 0.5f, 0);
            head.PupilParent = head.transform;
            head.PupilBg = Build.Go("PupilBg", head.transform).transform;
            head.PupilCenter = Build.Go("PupilCenter", head.transform).transform;
            var fsm = NewBrain(go);
            fsm.AddState("Stare", SlowDown(), FsmStateAction.Create<ActionWaitRandom>(a => { a.MinTime = 1f; a.MaxTime = 1.6f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Dash",
                FsmStateAction.Create<ActionSetRotationAimHlb>(),
                FsmStateAction.Create<ActionTickMoveTowardRight>(a => { a.TargetSpeed = 9f; a.Acc = 60f; }),
                Wait(0.6f));
            Chain(fsm, "Stare", "Dash", "Stare");
            AddStun(fsm, "Stare");
        }

        /// <summary>
        /// YueHouer: DongYu's shooting brain with its hurt-box sets (ActorComponentYueHouer turns it
        /// skeletal when the mountain's lightning strikes).
        /// </summary>
        static void YueHouerBrain(GameObject go)
        {
            var yueHouer = go.AddComponent<ActorComponentYueHouer>();
            yueHouer.AllSetter = new AlraroRenderDataSetter[0];
            yueHouer.NonSkeletonHurtBoxParent = Build.Go("NonSkeleton", go.transform);
            yueHouer.SkeletonHurtBoxParent = Build.Go("Skeleton", go.transform);
            go.transform.Find("HurtBox").SetParent(yueHouer.NonSkeletonHurtBoxParent.transform, false);
            DongYuBrain(go, true);
        }

        /// <summary>
        /// A jumper (Ninja, ShuiHouer): with gravity, it waits on the ground, then leaps at the hero
        /// (ActionGetJumpSpeedTryJumpToHlb, ActionSetVelocity) and lands (ActionCheckIsGround).
        /// </summary>
        static void JumperBrain(GameObject go)
        {
            var movement = go.GetComponent<ActorComponentMovement>();
            movement.Gravity = 30f;
            var fsm = NewBrain(go);
            fsm.AddState("Idle", SlowDown(), FsmStateAction.Create<ActionWaitRandom>(a => { a.MinTime = 0.8f; a.MaxTime = 1.5f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddState("Jump",
                FsmStateAction.Create<ActionGetJumpSpeedTryJumpToHlb>(a => { a.StoreVelocity = new FsmVector2("Jump"); a.TryJumpSpeed = 8f; a.MaxJumpSpeed = 16f; a.UseLowAngle = true; }),
                FsmStateAction.Create<ActionSetVelocity>(a => a.Vector = new FsmVector2("Jump")),
                Wait(0.2f));
            fsm.AddState("Air",
                FsmStateAction.Create<ActionCheckIsGround>(a => { a.IsTrue = FsmEvent.Finished; a.EveryFrame = true; }),
                Wait(3f));
            Chain(fsm, "Idle", "Jump", "Air", "Idle");
            AddStun(fsm, "Air");
        }

        /// <summary>
        /// KuiHouer: it plods toward the hero's side until he is near (ActionCheckHlbNearby), then
        /// smashes forward with a camera shake and rests.
        /// </summary>
        static void KuiHouerBrain(GameObject go)
        {
            var fsm = NewBrain(go);
            var dir = new FsmVector2("Dir");
            fsm.AddState("Walk", With(HeroSide(dir, 1f), Move(dir, 2f),
                FsmStateAction.Create<ActionCheckHlbNearby>(a => { a.TrueEvent = FsmEvent.GetFsmEvent("Near"); a.CheckBoxOffset = new Vector2(0, 0.5f); a.CheckBoxWidth = 4f; a.CheckBoxHeight = 3f; }),
                Wait(1.5f)));
            fsm.AddState("Smash", With(HeroSide(dir, 1f),
                FsmStateAction.Create<ActionGetPosition>(a => { a.Pos = new FsmVector2("Pos"); a.PosX = new FsmFloat { UseVariable = true }; a.PosY = new FsmFloat { UseVariable = true }; }),
                FsmStateAction.Create<ActionDoCameraShake>(a => a.ShakeOrigin = new FsmVector2("Pos")),
                Move(dir, 10f), Wait(0.4f)));
            fsm.AddState("Rest", SlowDown(), Wait(1.2f));
            fsm.AddTransition("Walk", "Near", "Smash");
            Chain(fsm, "Walk", "Walk");
            Chain(fsm, "Smash", "Rest", "Walk");
            AddStun(fsm, "Rest");
        }

        /// <summary>
        /// LeiHouer: it holds its bang (WeaponLeiHouerBang), keeps its distance from the hero
        /// (DongYu's shooting brain) and aims the bang at him before each shot.
        /// </summary>
        static void LeiHouerBrain(GameObject go)
        {
            Build.AddFilled<WeaponLeiHouerBang>(Build.Go("Bang", go.transform));
            DongYuBrain(go, true,
                FsmStateAction.Create<ActionGetHlbDirection>(a => { a.StoreDir = new FsmVector2("Aim"); a.StoreDirX = new FsmFloat { UseVariable = true }; a.StoreDirY = new FsmFloat { UseVariable = true }; }),
                Do(o => o.transform.parent.GetComponentInChildren<WeaponLeiHouerBang>().AimAtDirection(o.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmVector2("Aim").Value)));
        }

        /// <summary>
        /// The vault king of a coins node: it carries its coins (DropCoin, dropped on its death) and
        /// runs from the hero (his side scaled by -1), resting between runs.
        /// </summary>
        static void VaultKingBrain(GameObject go)
        {
            go.GetComponent<ActorComponentEnemy>().DropCoin = 30;
            var fsm = NewBrain(go);
            var dir = new FsmVector2("Dir");
            fsm.AddState("Flee", With(HeroSide(dir, -1f), Move(dir, 3f), Wait(1.5f)));
            fsm.AddState("Rest", SlowDown(), Wait(0.8f));
            Chain(fsm, "Flee", "Rest", "Flee");
            AddStun(fsm, "Flee");
        }

        /// <summary>
        /// The LongBug's bomber: it rides its body slot (the incubator holds it there), its touch
        /// hurting the hero, and is not knocked off by hits (ActionSetKnockBackScale 0).
        /// </summary>
        static void BomberBrain(GameObject go)
        {
            var fsm = NewBrain(go);
            fsm.AddState("Ride", FsmStateAction.Create<ActionSetKnockBackScale>(a => a.Scale = 0f), SlowDown());
        }
    }
}
