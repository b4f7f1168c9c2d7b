/*
 * Reads buttons 0 to 3 of the owner's gamepad and, for each one, sends its Stay event when held or
 * its Release event when not held to Target, so every check raises four events. The index of a
 * held button is also written to StoreButton. With EveryFrame set the check repeats on each
 * update, otherwise the action finishes right after entering.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace VeldaRia.AI.HorseRiderBoss {
    [Serializable]
    public class ActionTickGamepadButtonToPlayMakerEvent : FsmStateAction {
        public FsmEventTarget Target;
        public FsmEvent Button0Stay;
        public FsmEvent Button1Stay;
        public FsmEvent Button2Stay;
        public FsmEvent Button3Stay;
        public FsmEvent Button0Release;
        public FsmEvent Button1Release;
        public FsmEvent Button2Release;
        public FsmEvent Button3Release;
        [UIHint(UIHint.Variable)] public FsmInt StoreButton;
        public bool EveryFrame;
        private ActorComponentGamepad _gamepad;

        public override void OnEnter() {
            if (!_gamepad) {
                ActorComponentBrain brain = Fsm.Owner.GetComponent<ActorComponentBrain>();
                _gamepad = brain.AcGamepad;
            }

            CheckButtons();
            if (!EveryFrame) {
                Finish();
            }
        }

        public override void OnUpdate() {
            if (EveryFrame) {
                CheckButtons();
            }
        }

        /// <summary>
        /// Buttons are tested in ascending order and each held one overwrites StoreButton, so the
        /// highest held index wins: with 0 and 2 held it ends as 2. When no button is held,
        /// StoreButton keeps its previous value.
        /// </summary>
        private void CheckButtons() {
            if (_gamepad.Button0) {
                StoreButton.Value = 0;
                Fsm.Event(Target, Button0Stay);
            }
            else {
                Fsm.Event(Target, Button0Release);
            }

            if (_gamepad.Button1) {
                StoreButton.Value = 1;
                Fsm.Event(Target, Button1Stay);
            }
            else {
                Fsm.Event(Target, Button1Release);
            }

            if (_gamepad.Button2) {
                StoreButton.Value = 2;
                Fsm.Event(Target, Button2Stay);
            }
            else {
                Fsm.Event(Target, Button2Release);
            }

            if (_gamepad.Button3) {
                StoreButton.Value = 3;
                Fsm.Event(Target, Button3Stay);
            }
            else {
                Fsm.Event(Target, Button3Release);
            }
        }
    }
}
