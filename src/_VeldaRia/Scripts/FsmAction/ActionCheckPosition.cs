/*
 * Each update, tests the owner's position against the chosen threshold. Once the test passes it
 * sends FinishEvent and finishes; until then it sends nothing. The Hide methods feed the
 * inspector's HideIf attribute so that only the fields the chosen test uses are shown.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [HutongGames.PlayMaker.Tooltip("检测当前的位置，触发 Finish 事件")]
    public class ActionCheckPosition : FsmStateAction
    {
        public enum CheckTypeEnum
        {
            XGreaterThan,
            XLessThan,
            XEqual,
            YGreaterThan,
            YLessThan,
            YEqual,
            XYEqual
        }

        public CheckTypeEnum Type;

        [HideIf(nameof(HideX))] public FsmFloat X;
        [HideIf(nameof(HideY))] public FsmFloat Y;
        [HideIf(nameof(HideXY))] public FsmVector2 XY;
        /// <summary>
        /// Equal tests use a strict less-than, so with the default of 0 they can never pass and
        /// need a positive tolerance.
        /// </summary>
        [HideIf(nameof(HideTolerance))] public FsmFloat Tolerance = 0f;

        public FsmEvent FinishEvent;

        private ActorComponentMovement _acMovement;

        /// <summary>
        /// True when the chosen test does not read X, which hides that field in the inspector.
        /// </summary>
        public bool HideX()
        {
            return !(Type == CheckTypeEnum.XGreaterThan
                     || Type == CheckTypeEnum.XLessThan
                     || Type == CheckTypeEnum.XEqual);
        }

        public bool HideY()
        {
            return !(Type == CheckTypeEnum.YGreaterThan
                     || Type == CheckTypeEnum.YLessThan
                     || Type == CheckTypeEnum.YEqual);
        }

        public bool HideXY()
        {
            return !(Type == CheckTypeEnum.XYEqual);
        }

        /// <summary>
        /// Tolerance is shown only for the three equality tests.
        /// </summary>
        public bool HideTolerance()
        {
            return !(Type == CheckTypeEnum.XYEqual
                     || Type == CheckTypeEnum.XEqual
                     || Type == CheckTypeEnum.YEqual);
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var acBrain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = acBrain.AcMovement;
            }
        }

        public override void OnUpdate()
        {
            bool check = false;
            // Position is read again on every update rather than cached on entry.
            Vector2 pos = _acMovement.Position;
            switch (Type)
            {
                case CheckTypeEnum.XGreaterThan:
                {
                    check = pos.x > X.Value;
                    break;
                }
                case CheckTypeEnum.XLessThan:
                {
                    check = pos.x < X.Value;
                    break;
                }
                case CheckTypeEnum.XEqual:
                {
                    // With X 5 and Tolerance 0.1, pos.x 5.05 passes but 5.1 does not.
                    check = Math.Abs(pos.x - X.Value) < Tolerance.Value;
                    break;
                }
                case CheckTypeEnum.YGreaterThan:
                {
                    check = pos.y > Y.Value;
                    break;
                }
                case CheckTypeEnum.YLessThan:
                {
                    check = pos.y < Y.Value;
                    break;
                }
                case CheckTypeEnum.YEqual:
                {
                    check = Math.Abs(pos.y - Y.Value) < Tolerance.Value;
                    break;
                }
                case CheckTypeEnum.XYEqual:
                {
                    // Each axis is checked on its own, which gives a square window rather than a
                    // circle: (5.09,5.09) passes for XY (5,5) with tolerance 0.1.
                    check = Math.Abs(pos.x - XY.Value.x) < Tolerance.Value
                            && Math.Abs(pos.y - XY.Value.y) < Tolerance.Value;
                    break;
                }
                default:
                    // Reached only for a value outside the enum, such as a cast integer.
                    throw new ArgumentOutOfRangeException();
            }

            if (check)
            {
                Fsm.Event(FinishEvent);
                Finish();
            }
        }
    }
}
