/*
 * Sets the Spine animation's root-motion facing from FacingDirection when the state is entered,
 * then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace VeldaRia.AI.Spine {
    public class ActionSpineSetFacing : FsmStateAction {
        public FsmFloat FacingDirection;

        private ActorComponentSpineAnimation _spine;
        private ActorComponentGamepad _gamepad;

        public override void Awake() {
            if (Application.isPlaying) {
                ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
                _spine = brain.AcSpineAnimation;
                _gamepad = brain.AcGamepad;
            }
        }

        public override void OnEnter() {
            float facingDirection = FacingDirection.Value;
            // Only the sign is kept, so -0.3 becomes -1; a value of zero leaves the current facing
            // untouched.
            if (Mathf.Abs(facingDirection) > Mathf.Epsilon) {
                _spine.RootMotionFace = Mathf.Sign(facingDirection);
            }

            Finish();
        }
    }
}
