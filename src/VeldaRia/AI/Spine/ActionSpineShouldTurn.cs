/*
 * Decides on entering a state whether the actor must turn, comparing its current Spine facing with
 * either the gamepad's left stick or the horizontal offset from Center to HuangLaoBing's center.
 * It raises IsTrue when the sign of the wanted direction differs from the facing, otherwise
 * IsFalse, and calls Finish before the event in both cases.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace VeldaRia.AI.Spine {
    public class ActionSpineShouldTurn : FsmStateAction {
        public enum Type {
            AsGamepad,
            ToHlb,
        }

        public Type TurnType;
        [HideIf("HideWhenAsGamepad")] public Transform Center;
        [HideIf("HideWhenAsGamepad")] public float Tolerance = 0.5f;
        public FsmFloat StoreFacingDirection;
        public FsmEvent IsTrue;
        public FsmEvent IsFalse;

        private ActorComponentGamepad _gamepad;
        private ActorComponentSpineAnimation _spine;

        /// <summary>
        /// Referenced by name from the HideIf attributes, so Center and Tolerance are hidden in the
        /// inspector in AsGamepad mode.
        /// </summary>
        public bool HideWhenAsGamepad() {
            return TurnType == Type.AsGamepad;
        }

        public override void Awake() {
            if (Application.isPlaying) {
                ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
                _gamepad = brain.AcGamepad;
                _spine = brain.AcSpineAnimation;
            }
        }

        public override void OnEnter() {
            // Mathf.Sign treats zero as positive, so a zero facing counts as facing right.
            float face = Mathf.Sign(_spine.RootMotionFace);

            switch (TurnType) {
                case Type.AsGamepad: {
                    if (Mathf.Abs(_gamepad.LeftStick.x) > 0) {
                        float direction = Mathf.Sign(_gamepad.LeftStick.x);
                        StoreFacingDirection.Value = direction;
                        if (Mathf.Abs(direction - face) > Mathf.Epsilon) {
                            Finish();
                            Fsm.Event(IsTrue);
                            return;
                        }
                    }

                    break;
                }
                case Type.ToHlb: {
                    // Example: Center at x 2 and target at x 5 give 3, above the default 0.5
                    // tolerance, so direction is +1. A facing of -1 differs by 2, so IsTrue fires.
                    // Offsets within Tolerance store nothing and end in IsFalse.
                    Vector2 target = BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2)Center.position;
                    if (Mathf.Abs(target.x) > Tolerance) {
                        float direction = Mathf.Sign(target.x);
                        StoreFacingDirection.Value = direction;
                        if (Mathf.Abs(direction - face) > Mathf.Epsilon) {
                            Finish();
                            Fsm.Event(IsTrue);
                            return;
                        }
                    }

                    break;
                }
            }

            Finish();
            Fsm.Event(IsFalse);
        }
    }
}
