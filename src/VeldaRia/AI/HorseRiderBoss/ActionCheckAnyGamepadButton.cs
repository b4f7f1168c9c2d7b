/*
 * Polls the owner's gamepad, found through its ActorComponentBrain, and fires IsTrue at
 * EventTarget when any of buttons 0 to 3 is held, otherwise IsFalse. With EveryFrame set it
 * repeats the check on each update instead of finishing after the first one.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace VeldaRia.AI.HorseRiderBoss {
    [Serializable]
    public class ActionCheckAnyGamepadButton : FsmStateAction {
        public FsmEventTarget EventTarget;
        public FsmEvent IsTrue;
        public FsmEvent IsFalse;
        public bool EveryFrame = false;
        private ActorComponentGamepad _gamepad;

        public override void OnEnter() {
            // The gamepad is looked up once and then kept for later entries into the state.
            if (!_gamepad) {
                ActorComponentBrain brain = Fsm.Owner.GetComponent<ActorComponentBrain>();
                _gamepad = brain.AcGamepad;
            }

            Check();
            if (!EveryFrame) {
                Finish();
            }
        }

        public override void OnUpdate() {
            if (EveryFrame) {
                Check();
            }
        }

        private void Check() {
            if (_gamepad.Button0 || _gamepad.Button1 || _gamepad.Button2 || _gamepad.Button3) {
                Fsm.Event(EventTarget, IsTrue);
            }
            else {
                Fsm.Event(EventTarget, IsFalse);
            }
        }
    }
}
