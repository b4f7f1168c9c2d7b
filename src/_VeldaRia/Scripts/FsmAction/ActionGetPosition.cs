/*
 * Copies the owner's movement position, whole or by axis, into whichever FSM variables are bound.
 * The movement component comes from the ActorComponentBrain in Awake. Values are written on entry
 * and, with EveryFrame on, on every update; otherwise the action finishes right after entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetPosition : FsmStateAction
    {
        public FsmVector2 Pos;
        public FsmFloat PosX;
        public FsmFloat PosY;
        public bool EveryFrame;

        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            // The lookup happens only in play mode, so outside it _acMovement stays null.
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            GetPos();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                GetPos();
            }
        }

        private void GetPos()
        {
            if (!Pos.IsNone)
            {
                Pos.Value = _acMovement.Position;
            }

            if (!PosX.IsNone)
            {
                PosX.Value = _acMovement.Position.x;
            }

            if (!PosY.IsNone)
            {
                PosY.Value = _acMovement.Position.y;
            }
        }
    }
}
