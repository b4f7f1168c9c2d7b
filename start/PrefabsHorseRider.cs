using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using VeldaRia.AI.HorseRiderBoss;
using VeldaRia.AI.Spine;
using _VeldaRia.Scripts.FsmAction;

namespace Start
{
    /// <summary>
    /// The Gobi theme's boss, the HorseRider (registered as StaticDataEnemy "HorseRiderBoss", a boss):
    /// the boss actor with gravity and a Spine model (its Jump and Hurt animations), steered through
    /// its virtual gamepad by HorseRiderBossController: the stick at the hero, Button0 while it runs
    /// outward near a stage side, Button1 for a while after a hurt. Its brain greets, runs at the stick
    /// (turning its Spine facing to it), jumps back toward the middle on Button0, stops and reacts on
    /// Button1, and bids farewell on its death.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>The HorseRider boss adventure's tribe, built on each read (the run data reads it once a systems build).</summary>
        public static CombatTribe HorseRiderTribe => TribeOf(BuildHorseRider());

        static StaticDataEnemy BuildHorseRider()
        {
            var data = BossEnemy("HorseRiderBoss", StaticDataPkEnemy.HorseRiderBoss, 300);
            var go = data.Prefab.gameObject;
            go.GetComponent<ActorComponentMovement>().Gravity = 40;
            var skeleton = go.transform.Find("Model").gameObject.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            var animations = skeleton.skeletonDataAsset.GetSkeletonData(false).Animations;
            animations.Add(new Spine.Animation("Jump", 0.8f));
            animations.Add(new Spine.Animation("Hurt", 0.5f));
            var controller = go.AddComponent<HorseRiderBossController>();
            controller.Center = Build.Go("Center", go.transform).transform;
            controller.Center.localPosition = new Vector3(0, 0.5f, 0);
            controller.AcGamePad = go.AddComponent<ActorComponentGamepad>();
            controller.AcHurt = go.GetComponent<ActorComponentHurt>();
            controller.AcSpineAnimation = go.AddComponent<ActorComponentSpineAnimation>();
            controller.ReactionTime = 1;
            controller.JumpToCenterLeft = -14;
            controller.JumpToCenterRight = 14;

            var fsm = BossBrain(go, "Think");
            // Any button held: act on it; else run.
            fsm.AddState("Think", FsmStateAction.Create<ActionCheckAnyGamepadButton>(a =>
            {
                a.IsTrue = FsmEvent.GetFsmEvent("PRESSED");
                a.IsFalse = FsmEvent.GetFsmEvent("FREE");
            }));
            // Button1 is sent after Button0, so a hit reaction goes before a jump.
            fsm.AddState("Act", FsmStateAction.Create<ActionTickGamepadButtonToPlayMakerEvent>(a =>
            {
                a.Button0Stay = FsmEvent.GetFsmEvent("JUMP");
                a.Button1Stay = FsmEvent.GetFsmEvent("REACT");
                a.StoreButton = new FsmInt("Button");
            }));
            // Runs at the stick, turned to it; thinks again a few times a second (the stick may turn).
            fsm.AddState("Run",
                FsmStateAction.Create<ActionSpineShouldTurn>(a =>
                {
                    a.TurnType = ActionSpineShouldTurn.Type.AsGamepad;
                    a.StoreFacingDirection = new FsmFloat("Facing");
                    a.IsTrue = FsmEvent.GetFsmEvent("TURN");
                }),
                FsmStateAction.Create<ActionTickMoveByGamepadStick>(a =>
                {
                    a.EnableY = false;
                    a.TargetSpeed = 5f;
                    a.SpeedUpAcc = 20f;
                }),
                FsmStateAction.Create<ActionCheckAnyGamepadButton>(a =>
                {
                    a.EveryFrame = true;
                    a.IsTrue = FsmEvent.GetFsmEvent("PRESSED");
                }),
                FsmStateAction.Create<ActionWait>(a =>
                {
                    a.Time = 0.25f;
                    a.FinishEvent = FsmEvent.GetFsmEvent("THINK");
                }));
            fsm.AddState("Turn", FsmStateAction.Create<ActionSpineSetFacing>(a => a.FacingDirection = new FsmFloat("Facing")));
            // A jump toward the stage's middle, facing where it goes, for the length of the Jump animation.
            fsm.AddState("Jump",
                FsmStateAction.Create<ActionCalcJumpForceX>(a =>
                {
                    a.JumpSpeedY = 15f;
                    a.BoundaryLeft = -20f;
                    a.BoundaryRight = 20f;
                    a.JumpTarget = Vector2.zero;
                    a.StoreSpeedX = new FsmFloat("JumpX");
                }),
                FsmStateAction.Create<ActionSetVelocity>(a =>
                {
                    a.X = new FsmFloat("JumpX");
                    a.Y = 15f;
                }),
                FsmStateAction.Create<ActionSpineSetFacing>(a => a.FacingDirection = new FsmFloat("JumpX")),
                FsmStateAction.Create<ActionPlaySpineAnimation>(a =>
                {
                    a.AnimationName = "Jump";
                    a.FinishImmediately = false;
                }));
            // Stops and shows the hurt until the reaction window (Button1) ends.
            fsm.AddState("React",
                FsmStateAction.Create<ActionSetVelocity>(a => a.X = 0f),
                FsmStateAction.Create<ActionPlaySpineAnimation>(a =>
                {
                    a.AnimationName = "Hurt";
                    a.IsLoop = true;
                }),
                FsmStateAction.Create<ActionTickGamepadButtonToPlayMakerEvent>(a =>
                {
                    a.EveryFrame = true;
                    a.Button1Release = FsmEvent.GetFsmEvent("RECOVER");
                }));
            fsm.AddTransition("Think", "PRESSED", "Act");
            fsm.AddTransition("Think", "FREE", "Run");
            fsm.AddTransition("Act", "JUMP", "Jump");
            fsm.AddTransition("Act", "REACT", "React");
            fsm.AddTransition("Act", "FINISHED", "Think");
            fsm.AddTransition("Run", "TURN", "Turn");
            fsm.AddTransition("Run", "PRESSED", "Act");
            fsm.AddTransition("Run", "THINK", "Think");
            fsm.AddTransition("Turn", "FINISHED", "Run");
            fsm.AddTransition("Jump", "FINISHED", "Think");
            fsm.AddTransition("React", "RECOVER", "Think");
            return data;
        }
    }
}
