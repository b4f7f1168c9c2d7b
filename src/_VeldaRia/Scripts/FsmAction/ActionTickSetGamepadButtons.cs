/*
 * Holds four gamepad buttons in a chosen pressed state for the actor: OnUpdate writes all four
 * each frame, and OnExit releases all of them, so the presses last only while the state is active.
 * Unless Infinite is set, the action finishes after MinUpdateFrame updates.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [HutongGames.PlayMaker.Tooltip("设置 gamepad 的 button ")]
    public class ActionTickSetGamepadButtons : FsmStateAction
    {
        public bool Button0 = true;

        public bool Button1;

        public bool Button2;
        
        public bool Button3;

        public bool Infinite;

        private const int MinUpdateFrame = 2;


        private ActorComponentGamepad _acGamepad;
        private int _frameTimer;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acGamepad = brain.AcGamepad;
            }
        }

        public override void OnEnter()
        {
            // Restarted on each entry; with 2 the first update leaves 1 and the second reaches 0
            // and calls Finish, so the buttons are written on exactly two frames.
            _frameTimer = MinUpdateFrame;
        }

        public override void OnUpdate()
        {
            _acGamepad.Button0 = Button0;
            _acGamepad.Button1 = Button1;
            _acGamepad.Button2 = Button2;
            _acGamepad.Button3 = Button3;
            if (Infinite)
            {
                return;
            }

            _frameTimer--;
            if (_frameTimer <= 0)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            _acGamepad.Button0 = false;
            _acGamepad.Button1 = false;
            _acGamepad.Button2 = false;
            _acGamepad.Button3 = false;
        }
    }
}
