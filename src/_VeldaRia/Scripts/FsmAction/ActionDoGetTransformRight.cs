/*
 * Reads the target object's right axis and its signed angle from world right. Each result is
 * stored only when its variable is bound. It runs once, or on every update when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoGetTransformRight : FsmStateAction
    {
        public FsmGameObject TargetGo;
        public FsmVector2 StoreRightDirection;
        public FsmFloat StoreAngle;
        public FsmBool EveryFrame;

        /// <summary>
        /// Both outputs start as variables, so either one can be left as None and skipped.
        /// </summary>
        public override void Reset()
        {
            StoreAngle = new FsmFloat()
            {
                UseVariable = true
            };
            StoreRightDirection = new FsmVector2()
            {
                UseVariable = true
            };
        }

        public override void Awake()
        {
            
        }
        public override void OnEnter()
        {
            DoGetRight();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                DoGetRight();
            }
        }

        private void DoGetRight()
        {
            if (!StoreRightDirection.IsNone)
            {
                // The 3D right axis is assigned to a 2D variable, so only x and y are kept.
                StoreRightDirection.Value = TargetGo.Value.transform.right;
            }

            if (!StoreAngle.IsNone)
            {
                // The angle is in degrees, counterclockwise positive, in the range -180 to 180. A
                // right axis pointing up, (0,1), gives 90.
                StoreAngle.Value = Vector2.SignedAngle(Vector2.right, TargetGo.Value.transform.right);
            }
        }
    }
}
