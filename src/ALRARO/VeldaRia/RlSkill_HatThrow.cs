/*
 * Throws the hat as a timed sneeze in three steps: a windup, a one-frame active window that
 * launches the hat, then release. Activate computes the windup and total durations from the sneeze
 * speed multiplier, zeroes _timer and enters State_Startup. Tick adds WbtTree.GeneralDeltaTime to
 * _timer, and the states compare it with _activeTime and _totalTime to move from Startup to Active
 * to Empty. Startup freezes the character in place, and Active hops it upward, spawns the hat and
 * registers it with HandleSkill. SkillOver restores control and drops the character into the down
 * state.
 */
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    public class RlSkill_HatThrow : RuntimeLogicSkill
    {
        #region 热值相关属性区
        /// <summary>
        /// Base sneeze speed, where higher values shorten the windup; perks multiply it on each
        /// activation.
        /// </summary>
        public float DefaultSneezeSpeedMultiplier = 1.5f;
        /// <summary>
        /// Working multiplier, recomputed in Activate from DefaultSneezeSpeedMultiplier and perks.
        /// </summary>
        private float _sneezeSpeedMultiplier = 1f;
        
        [FormerlySerializedAs("JumpSpeed")]
        public float JumpSpeedOnActive = 6f;

        /// <summary>
        /// Windup length in frames at Fps, before the multiplier is applied.
        /// </summary>
        [ReadOnly]
        public int ActiveFrame = 10;

        [ReadOnly]
        public int Fps = 30;
        
        public CreateLogic SpellCreateLogicOnStart;
        
        [FormerlySerializedAs("SpellCreateLogic")]
        public CreateLogic SpellCreateLogicOnActive;
        
        public CreateLogic HatCreateLogic;

        #endregion

        /// <summary>
        /// Seconds after Activate at which Startup gives way to Active.
        /// </summary>
        private float _activeTime;
        /// <summary>
        /// Seconds after Activate at which Active ends.
        /// </summary>
        private float _totalTime;
        private StateMachine<RlSkill_HatThrow> _stateMachine;
        
        // 小喷嚏
        private bool _passedActiveTime;
        /// <summary>
        /// Elapsed time since Activate; both timing states compare against it.
        /// </summary>
        private float _timer;
        private VfxObject _vfx;
        
        // Skill
        private HuangHat _huangHat;
        
        protected override void OnAcquire()
        {
            _stateMachine = new StateMachine<RlSkill_HatThrow>(this);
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
            // Being down and airborne blocks the throw; being down on the ground is allowed, and
            // Activate lifts the character out of it.
            if (Hlb.IsInDownState() && !Hlb.Controller.IsGrounded()) return false;
            return true;
        }

        public override void Activate()
        {
            if (!_stateMachine.IsState<State_Empty>()) return;
            
            if (Hlb.IsInDownState())
            {
                Hlb.ChangeStateToFine();
            }
            
            // The multiplier must be ready before State_Startup's Enter, which passes it to the
            // sneeze presentation.
            _sneezeSpeedMultiplier = DefaultSneezeSpeedMultiplier;
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.RezaihatSneezeSpeedMultiplier, out var rlSimpleFloat))
            {
                _sneezeSpeedMultiplier *= rlSimpleFloat.FloatValue;
            }
            
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Uni_Jzgssc, out var jzgsscLogic))
            {
                // Example: 1.5 × a perk value of 1.2 × a "Jzkfzn" value of 1 gives 1.8.
                _sneezeSpeedMultiplier *= jzgsscLogic.GetValue("Jzkfzn");
            }
            
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_throwhat");
            
            // 准备State_Active需要用到的数据
            _timer = 0;
            // Windup frames are ActiveFrame divided by the multiplier, truncated. With the
            // defaults 10 and 1.5, 6.67 truncates to 6, so _activeTime is 6/30 = 0.2 s and
            // _totalTime is 7/30 ≈ 0.233 s. The active window is always one frame long.
            var currFrame = (int)(1 / _sneezeSpeedMultiplier * 1 * ActiveFrame);
            _activeTime = (1 * currFrame) / (float)Fps;
            _totalTime = (1 * (1 + currFrame)) / (float)Fps;

            // The timer and durations are set before this change, since State_Startup compares
            // against them from its first tick.
            _stateMachine.ChangeState<State_Startup>();

            // 更新朝向
            var dir = Hlb.HandleWeapon.CurrentAimDir;
            // An aim with x exactly 0 counts as facing right.
            var specFaceDir = dir.x < 0 ? HlbFaceDirEnum.Left : HlbFaceDirEnum.Right;
            Hlb.SetFace(specFaceDir);

            EventChannelBus.Lib.OnHlbSkillHatThrow.Trigger();
        }
        
        public override void Tick(float deltaTime)
        {
            // The timer runs on WbtTree.GeneralDeltaTime, not on the deltaTime argument, and keeps
            // counting in State_Empty; Activate zeroes it.
            _timer += WbtTree.GeneralDeltaTime;
            _stateMachine.Tick(deltaTime);
        }

        #region 状态
        
        private class State_Empty : State<RlSkill_HatThrow>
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
        
        private class State_Startup : State<RlSkill_HatThrow>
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
                    ChangeState<State_Active>();
                }
            }
        }
      
        private class State_Active : State<RlSkill_HatThrow>
        {
            public override void Enter()
            {
                Context.StateActiveEnterLogic();
            }

            public override void Exit()
            {
                // Leaving Active by any route releases the character.
                Context.SkillOver();
            }

            public override void Tick(float deltaTime)
            {
                if (Context._timer >= Context._totalTime)
                {
                    ChangeState<State_Empty>();
                }
            }
        }
        
        #endregion
        
        public override bool CanAim()
        {
            return true;
        }

        public override bool IsRunning()
        {
            return !_stateMachine.IsState<State_Empty>();
        }

        /// <summary>
        /// Reports facing as fixed for the whole throw, so the facing set in Activate holds.
        /// </summary>
        public override bool FixFace()
        {
            return IsRunning();
        }

        public override void GetStun()
        {
            // Startup's Exit does nothing, so this explicit SkillOver is what undoes Startup's
            // freeze when a stun lands during the windup.
            if (IsRunning())
            {
                SkillOver();
                _stateMachine.ChangeState<State_Empty>();
            }
        }
        
        public override bool IgnoreHurt()
        {
            return false;
        }
        
        #region 主要实现逻辑

        private void StateStartupEnterLogic()
        {
            // Zero velocity plus disabled gravity holds the character still through the windup.
            Hlb.Controller.InstantlyChangeVelocity(Vector2.zero);
            Hlb.Controller.SetJumpAbility(false);
            Hlb.Controller.SetHorizontalMoveAbility(false);
            Hlb.Controller.SetDetachOneWayAbility(false);
            Hlb.Controller.SetGravityAble(false);
            Hlb.HlbPresentation.SetSneeze(true, _sneezeSpeedMultiplier);
            _passedActiveTime = false;
            
            // 发射前spawn的效果
            if (SpellCreateLogicOnStart)
            {
                var position2D = (Vector2)Hlb.HandleSkill.HatSocket.position;
                SpellCreateLogicOnStart.Run(Hlb.AcBase, position2D, Hlb.HandleWeapon.CurrentAimDir);
            }
        }
        
        private void StateActiveEnterLogic()
        {
            // 跳起
            Hlb.Controller.InstantlyChangeVelocity(Vector2.up * JumpSpeedOnActive);
            
            var position2D = (Vector2)Hlb.HandleSkill.HatSocket.position;
            if (SpellCreateLogicOnActive)
            {
                SpellCreateLogicOnActive.Run(Hlb.AcBase, position2D, Hlb.HandleWeapon.CurrentAimDir);
            }
            
            // 发射时spawn的效果
            var dir2D = Hlb.Face == HlbFaceDirEnum.Left ? Vector2.left : Vector2.right;
            // The hat's direction follows facing, not aim. While the Bad_Jzfz combat event exists
            // it is flipped, so facing left sends the hat right.
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Jzfz, true))
            {
                dir2D *= -1;
            }
            HatCreateLogic.Run(Hlb.AcBase, position2D, dir2D, (go) =>
            {
                // The hat reference is stored and handed to HandleSkill only when creation calls
                // back.
                _huangHat = go.GetComponent<HuangHat>();
                Hlb.HandleSkill.SetHat(_huangHat);
            });

            // The alpha strike needs both the perk and an active sword buff.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JyCurseAndAlphaStrike) &&
                Hlb.AcBuff.TryGetBuffLogic<RlSwordController>(StaticDataPkBuff.JieyinSword, out var rl))
            {
                rl.AlphaStrike();
            }
        }

        private void SkillOver()
        {
            Hlb.HlbPresentation.SetSneeze(false, 1f);
            Hlb.Controller.SetJumpAbility(true);
            Hlb.Controller.SetHorizontalMoveAbility(true);
            Hlb.Controller.SetDetachOneWayAbility(true);
            Hlb.Controller.SetGravityAble(true);
            // The throw always ends in the down state, whichever state Activate started from.
            Hlb.ChangeStateToDown();
        }
        
        #endregion
    }
}
