/*
 * Reports which way the owner faces, both as the movement component's Right vector and as its
 * signed angle from world right. The values are stored on entry and, while EveryFrame is true, on
 * every update.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetRight : FsmStateAction
    {
        public FsmVector2 StoreRightDirection;

        public FsmFloat StoreAngle;

        public FsmBool EveryFrame;

        private ActorComponentMovement _acMovement;

        public override void Reset()
        {
            // Both outputs default to variable slots with nothing bound, so each counts as none
            // and is skipped until a variable is set.
            StoreAngle = new FsmFloat
            {
                UseVariable = true
            };
            StoreRightDirection = new FsmVector2
            {
                UseVariable = true
            };
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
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
                StoreRightDirection.Value = _acMovement.Right;
            }

            if (!StoreAngle.IsNone)
            {
                // SignedAngle gives degrees in -180..180 with counter-clockwise positive; a Right
                // of (-1, 0) stores 180 and (0, 1) stores 90.
                StoreAngle.Value = Vector2.SignedAngle(Vector2.right, _acMovement.Right);
            }
        }
    }
}
