/*
 * Runs a timed skill through a three-state machine, Empty then Startup then Active then back to
 * Empty, with frame counts turned into seconds at activation. OnAcquire must run first, since it
 * builds the machine that Activate, Tick and IsRunning use. OnConditionCheck blocks activation in
 * the down state when DownAble is false, or while NotReadyBuff is held, and plays a bark when it
 * refuses. Startup and Active each call one enter routine on the owning skill, and their Tick
 * checks compare the shared _timer against the two thresholds.
 */
using MoreMountains.Tools;
using UnityEngine;
using ALRAROTools.Fsm;
using ALRAROTools.Runtime;

namespace ALRARO.VeldaRia
{
    public class RlSkill_Special : RuntimeLogicSkill
    {
        public bool DownAble = true;
        /// <summary>
        /// Frames from activation until the Active state begins, measured at Fps.
        /// </summary>
        [ReadOnly] public int ActiveFrame = 15;
        /// <summary>
        /// Frames from activation, not from the start of Active, until the skill returns to Empty.
        /// When it equals ActiveFrame, the Active state lasts a single tick.
        /// </summary>
        [ReadOnly] public int TotalFrame = 15;
        [ReadOnly] public int Fps = 30;
        public StaticDataBuff NotReadyBuff;
        public CreateLogic SpellCreateLogicOnStart;
        public bool ClearVelocityOnStart;
        public CreateLogic SpellCreateLogicOnActive;
        public StaticDataBuff ActiveBuff;
        public bool ApplyActiveVelocity;
        public float JumpSpeedOnActive = 4;
        private float _activeTime;
        private float _totalTime;
        /// <summary>
        /// Seconds since Activate. Tick advances it after the state machine runs, so the first
        /// Startup tick always sees zero.
        /// </summary>
        private float _timer;
        private StateMachine<RlSkill_Special> _stateMachine;

        protected override void OnAcquire()
        {
            _stateMachine = new StateMachine<RlSkill_Special>(this);
            _stateMachine.AddState<State_Empty>();
            _stateMachine.AddState<State_Startup>();
            _stateMachine.AddState<State_Active>();
            _stateMachine.ChangeState<State_Empty>();
        }

        protected override void OnWashOff()
        {
        }

        public override bool OnConditionCheck()
        {
            // 不站立
            if (!DownAble && Hlb.IsInDownState())
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_standupfirst");
                return false;
            }

            // 冷却中
            if (NotReadyBuff && Hlb.AcBuff.HasBuff(NotReadyBuff))
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_notready");
                return false;
            }

            return true;
        }


        public override void Activate()
        {
            // Activation is ignored while a cast is in progress, so a second call cannot restart
            // the timers.
            if (!_stateMachine.IsState<State_Empty>())
            {
                return;
            }

            // With the defaults, 15 frames at 30 fps gives 0.5 seconds for both thresholds.
            _activeTime = 1f * ActiveFrame / Fps;
            _totalTime = 1f * TotalFrame / Fps;
            // Reset before entering Startup so both thresholds are measured from this activation.
            _timer = 0f;
            _stateMachine.ChangeState<State_Startup>();
        }

        public override void Tick(float deltaTime)
        {
            _stateMachine.Tick(deltaTime);
            // The timer uses WbtTree.GeneralDeltaTime, not the deltaTime argument that is passed
            // to the states.
            _timer += WbtTree.GeneralDeltaTime;
        }

        public override bool CanAim() => true;

        /// <summary>
        /// Any state other than Empty counts as running.
        /// </summary>
        public override bool IsRunning() => !_stateMachine.IsState<State_Empty>();

        public override void GetStun()
        {
        }

        public override bool IgnoreHurt() => false;


        private class State_Empty : State<RlSkill_Special>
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

        private class State_Startup : State<RlSkill_Special>
        {
            public override void Enter()
            {
                Context.StateStartupEnterLogic();
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
                if (Context._timer >= Context._activeTime)
                {
                    // Changing state runs State_Active.Enter at once, so the jump, spell and buff
                    // fire on the tick the threshold is reached.
                    ChangeState<State_Active>();
                }
            }
        }

        /// <summary>
        /// Optionally zeroes velocity and plays one bounce. It then runs the start spell from the
        /// hat socket along the current aim direction.
        /// </summary>
        private void StateStartupEnterLogic()
        {
            if (ClearVelocityOnStart)
            {
                Hlb.Controller.InstantlyChangeVelocity(Vector2.zero);
            }

            Hlb.HlbPresentation.AnimationBounceOnce(1f, 1f);
            if (SpellCreateLogicOnStart)
            {
                Vector2 position = Hlb.HandleSkill.HatSocket.position;
                SpellCreateLogicOnStart.Run(Hlb.AcBase, position, Hlb.HandleWeapon.CurrentAimDir, null, null);
            }
        }

        private class State_Active : State<RlSkill_Special>
        {
            public override void Enter()
            {
                Context.StateActiveEnterLogic();
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
                // The check uses total time since activation, so Active lasts the time of
                // TotalFrame minus ActiveFrame frames.
                if (Context._timer >= Context._totalTime)
                {
                    ChangeState<State_Empty>();
                }
            }
        }


        private void StateActiveEnterLogic()
        {
            if (ApplyActiveVelocity)
            {
                // Passes Vector2.up scaled by JumpSpeedOnActive, so the default 4 gives (0, 4).
                Hlb.Controller.InstantlyChangeVelocity(Vector2.up * JumpSpeedOnActive);
            }

            if (SpellCreateLogicOnActive)
            {
                Vector2 position = Hlb.HandleSkill.HatSocket.position;
                SpellCreateLogicOnActive.Run(Hlb.AcBase, position, Hlb.HandleWeapon.CurrentAimDir, null, null);
            }

            if (ActiveBuff != null)
            {
                Hlb.AcBuff.AddBuff(ActiveBuff);
            }
        }
    }
}
