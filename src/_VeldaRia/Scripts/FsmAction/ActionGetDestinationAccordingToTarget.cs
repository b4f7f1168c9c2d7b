/*
 * On each update, picks a point beside the target: offset by OffsetX on the side the actor is
 * already on and raised by OffsetY. It switches to the other side when that point is too close to
 * a stage edge. It never calls Finish, so it keeps recomputing while the state is active.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetDestinationAccordingToTarget : FsmStateAction
    {
        [RequiredField] public FsmVector2 StoreDestination;

        public FsmVector2 TargetPosition;
        public FsmFloat OffsetX;
        public FsmFloat OffsetY;
        public FsmFloat BodyWidth;

        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ActorComponentMovement>();
            }
        }

        public override void OnUpdate()
        {
            // Example: bounds from x -10 to 10, BodyWidth 1, target at x 8, OffsetX 2, actor to
            // the target's right. That gives x 10, which is past 9, so the point flips to x 6. The
            // flipped point is not checked again.
            if (_acMovement.Position.x > TargetPosition.Value.x)
            {
                StoreDestination.Value = TargetPosition.Value + new Vector2(OffsetX.Value, OffsetY.Value);
                if (IsOutOfBound(StoreDestination.Value.x))
                {
                    StoreDestination.Value = TargetPosition.Value + new Vector2(-OffsetX.Value, OffsetY.Value);
                }
            }
            else
            {
                StoreDestination.Value = TargetPosition.Value + new Vector2(-OffsetX.Value, OffsetY.Value);
                if (IsOutOfBound(StoreDestination.Value.x))
                {
                    StoreDestination.Value = TargetPosition.Value + new Vector2(OffsetX.Value, OffsetY.Value);
                }
            }
        }

        /// <summary>
        /// Returns true when x lies within BodyWidth of either horizontal edge of the current stage
        /// bounds.
        /// </summary>
        private bool IsOutOfBound(float x)
        {
            Bounds bound = BattleLogic.Instance.CurrentStageBound;
            return x > bound.max.x - BodyWidth.Value
                || x < bound.min.x + BodyWidth.Value;
        }
    }
}
