/*
 * Casts the ultimate. Activate puts the character into a frozen, crouched wind-up with a charging
 * effect and enters State_MomentTime, which hands control to MomentController with a callback.
 * When that callback fires, Over launches the character upward, applies the buff and spell, swaps
 * the charging effect for the active one, unfreezes the character and records the finish time.
 * Hurt is ignored for the whole cast and for InvincibleTimeAfterUlt seconds after Over. OnAcquire
 * subscribes the crouch sound handler and OnWashOff removes it, so the two must stay paired.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;
using ALRAROTools.Runtime;

namespace ALRARO.VeldaRia
{
    public class RlSkill_Ult : RuntimeLogicSkill
    {
        public CreateLogic SpellCreateLogicOnStart;
        [FormerlySerializedAs("SpellCreateLogic")]
        public CreateLogic SpellCreateLogicOnActive;
        public float JumpSpeedOnActive = 6f;
        public StaticDataBuff BuffOnActive;
        private const float InvincibleTimeAfterUlt = 0.5f;
        private VfxObject _ultChargingVfx;
        private StateMachine<RlSkill_Ult> _stateMachine;
        
        /// <summary>
        /// Time of the last Over call, on WbtTree.GeneralTimeSinceLoad's clock. It starts at zero.
        /// </summary>
        private float _overTime;


        protected override void OnAcquire()
        {
            _stateMachine = new StateMachine<RlSkill_Ult>(this);
            _stateMachine.AddState<State_Empty>();
            _stateMachine.AddState<State_MomentTime>();
            _stateMachine.ChangeState<State_Empty>();
            Hlb.HlbPresentation.HlbAnimationEvent.OnCrouch += OnHlbCrouch;
        }

        private void OnHlbCrouch()
        {
            HyAudio.PostEvent(AK.EVENTS.PLAY_ULT_SQUAT, Hlb.gameObject);
        }

        protected override void OnWashOff()
        {
            Hlb.HlbPresentation.HlbAnimationEvent.OnCrouch -= OnHlbCrouch;
        }

        public override bool OnConditionCheck() => true;

        public override void Activate()
        {
            // A downed or stunned character is first returned to the fine state. Gameplay state is
            // then cleared, movement frozen and stomping disabled until Over reverses them.
            if (Hlb.IsInDownState() || Hlb.IsInStunState())
            {
                Hlb.ChangeStateToFine();
            }

            Hlb.ClearGp();
            Hlb.Controller.SetFrozen(true);
            Hlb.SetEnableStomp(false);
            Hlb.Controller.InstantlyChangeVelocity(Vector2.zero);
            Hlb.HlbPresentation.SetCrouching(true);

            if (SpellCreateLogicOnStart)
            {
                Vector2 position = Hlb.CenterPosition;
                SpellCreateLogicOnStart.Run(Hlb.AcBase, position, Hlb.HandleWeapon.CurrentAimDir, null, null);
            }

            // Kept so Over can stop it. Over relies on Activate having set it.
            _ultChargingVfx = VfxManager.SpawnEffect(VfxManager.PtrLib.UltCharging, Hlb.CenterPosition, Quaternion.identity);
            _stateMachine.ChangeState<State_MomentTime>();
        }

        public override void Tick(float deltaTime)
        {
            _stateMachine.Tick(deltaTime);
        }

        public override bool CanAim() => true;

        public override bool IsRunning() => !_stateMachine.IsState<State_Empty>();

        public override void GetStun()
        {
        }

        public override bool IgnoreHurt()
        {
            // Example: if Over ran at 12.0 s, hurt is ignored until 12.5 s. Because _overTime
            // starts at zero, the first half second after load also counts.
            if (WbtTree.GeneralTimeSinceLoad - _overTime < InvincibleTimeAfterUlt)
            {
                return true;
            }

            return IsRunning();
        }

        /// <summary>
        /// Applies the launch, buff and spell. It then undoes Activate's freeze, crouch and stomp
        /// lock, and stamps _overTime for the grace window in IgnoreHurt.
        /// </summary>
        private void Over()
        {
            Hlb.Controller.InstantlyChangeVelocity(Vector2.up * JumpSpeedOnActive);
            if (BuffOnActive)
            {
                Hlb.AcBuff.AddBuff(BuffOnActive);
            }

            if (SpellCreateLogicOnActive)
            {
                Vector2 position = Hlb.CenterPosition;
                SpellCreateLogicOnActive.Run(Hlb.AcBase, position, Hlb.HandleWeapon.CurrentAimDir, null, null);
            }

            _ultChargingVfx.StopAll();
            VfxManager.SpawnEffect(VfxManager.PtrLib.UltActive, Hlb.CenterPosition, Quaternion.identity);
            Hlb.HlbPresentation.SetCrouching(false);
            Hlb.Controller.SetFrozen(false);
            Hlb.SetEnableStomp(true);
            _overTime = WbtTree.GeneralTimeSinceLoad;
        }


        private class State_Empty : State<RlSkill_Ult>
        {
            public override void Enter()
            {
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
            }
        }


        private class State_MomentTime : State<RlSkill_Ult>
        {
            public override void Enter()
            {
                // The state has no Tick logic. It leaves only when MomentController calls
                // MomentOver.
                MomentController.Instance.ChangeToUltState(MomentOver);
                HyAudio.PostEvent(AK.EVENTS.PLAY_ULT_CHARGE, Context.Hlb.gameObject);
                HyAudio.PostEvent(AK.EVENTS.PLAY_ULT_SQUAT, Context.Hlb.gameObject);
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
            }

            private void MomentOver()
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_ULT_OVER, Context.Hlb.gameObject);
                // Over runs before the change to Empty, so IsRunning is still true while the
                // launch and buff are applied.
                Context.Over();
                ChangeState<State_Empty>();
            }
        }
    }
}
