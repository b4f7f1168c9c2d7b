/*
 * Keeps the owner's model facing in step with a chosen source, either once or every frame. The Y
 * flip follows the sign of the stick's x, the velocity's x, the horizontal offset to HuangLaoBing
 * or a manual value. The X flip follows the movement's Right.x or a manual value. FlipEvent is
 * sent only when ActorComponentBase reports an actual flip change, and a Y change can also fire an
 * animator trigger.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickFlip : FsmStateAction
    {
        public enum FlipXTriggerTypeEnum
        {
            DongYuStyle,
            Manually,
        }

        public enum FlipYTriggerTypeEnum
        {
            ByGamepadStickX,
            ByVelocityX,
            ToHlb,
            Manually,
        }

        public FsmEvent FlipEvent;

        /// <summary>
        /// When bound, this trigger is set on the classic animator after a Y flip change.
        /// </summary>
        public FsmString AnimatorTriggerName;

        [ActionSection("Y:")]
        public bool EnableY = true;

        [HideIf(nameof(HideIf_NotEnableY))]
        public FlipYTriggerTypeEnum FlipYTriggerType;
        
        [HideIf(nameof(HideIf_FlipYNotManually))]
        public FsmFloat FlipY;

        [ActionSection("X:")]
        public bool EnableX;

        [HideIf(nameof(HideIf_NotEnableX))]
        public FlipXTriggerTypeEnum FlipXTriggerType;
        
        
        [HideIf(nameof(HideIf_FlipXNotManually))]
        public FsmFloat FlipX;

        public bool EveryFrame = true;

        
        private ActorComponentBase _acBase;

        private ActorComponentGamepad _acGamepad;

        private ActorComponentMovement _acMovement;

        private ActorComponentClassicAnimation _acClassicAnimation;

        /// <summary>
        /// These are inspector visibility callbacks for the HideIf attributes. A manual value field
        /// shows only when its axis is enabled and set to Manually.
        /// </summary>
        public bool HideIf_FlipYNotManually()
        {
            return !EnableY || FlipYTriggerType != FlipYTriggerTypeEnum.Manually;
        }

        public bool HideIf_FlipXNotManually()
        {
            return !EnableX || FlipXTriggerType != FlipXTriggerTypeEnum.Manually;
        }

        public bool HideIf_NotEnableY()
        {
            return !EnableY;
        }

        public bool HideIf_NotEnableX()
        {
            return !EnableX;
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                // AcClassicAnimation may be missing, and SetFlipY checks for that before touching
                // the animator.
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acBase = c.AcBase;
                _acMovement = c.AcMovement;
                _acGamepad = c.AcGamepad;
                _acClassicAnimation = c.AcClassicAnimation;
            }
        }

        public override void OnEnter()
        {
            DoFlip();
            // With EveryFrame off, the flip is applied once and the state moves on.
            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                DoFlip();
            }
        }

        private void DoFlip()
        {
            // Each enabled axis is evaluated separately and can send FlipEvent on its own.
            if (EnableY)
            {
                switch (FlipYTriggerType)
                {
                    case FlipYTriggerTypeEnum.ByGamepadStickX:
                        SetFlipY(_acGamepad.LeftStick.x);
                        break;
                    case FlipYTriggerTypeEnum.ByVelocityX:
                        SetFlipY(_acMovement.Velocity.x);
                        break;
                    // The direction is the horizontal gap from owner to target. For example,
                    // target x 2 and owner x 5 give -3, which requests the flipped state.
                    case FlipYTriggerTypeEnum.ToHlb:
                        var hlbPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
                        SetFlipY(hlbPos.x - _acMovement.Position.x);
                        break;
                    case FlipYTriggerTypeEnum.Manually:
                        SetFlipY(FlipY.Value);
                        break;
                    default:
                        // This is reached only with a value outside the listed enum members.
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (EnableX)
            {
                switch (FlipXTriggerType)
                {
                    case FlipXTriggerTypeEnum.DongYuStyle:
                        SetFlipX(_acMovement.Right.x);
                        break;
                    case FlipXTriggerTypeEnum.Manually:
                        SetFlipX(FlipX.Value);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void SetFlipX(float dir)
        {
            // A zero direction keeps the current flip, so an idle stick or zero velocity never
            // snaps the model back.
            if (dir == 0)
            {
                return;
            }

            // A negative direction requests the flipped state. FlipEvent fires only when
            // SetModelLocalFlipX returns true.
            if (_acBase.SetModelLocalFlipX(dir < 0))
            {
                Fsm.Event(FlipEvent);
            }
        }

        private void SetFlipY(float dir)
        {
            if (dir == 0)
            {
                return;
            }

            if (_acBase.SetModelLocalFlipY(dir < 0))
            {
                Fsm.Event(FlipEvent);
                // The trigger is skipped when AnimatorTriggerName is unset or the classic
                // animation component is missing.
                if (!AnimatorTriggerName.IsNone && _acClassicAnimation)
                {
                    _acClassicAnimation.Animator.SetTrigger(AnimatorTriggerName.Value);
                }
            }
        }
    }
}
