/*
 * On enter, sets the movement component's rotation to Rotation.Value and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetRotation : FsmStateAction
    {
        public FsmFloat Rotation;


        private ActorComponentMovement _acMovement;


        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
            }
        }

        public override void OnEnter()
        {
            SetRotation();
            Finish();
        }

        private void SetRotation()
        {
            // SetRotationManually is called while the update type is Manual. The previous type is
            // put back right after, so only the angle changes and the component keeps its usual
            // rotation mode.
            var before = _acMovement.RotationUpdateType;
            _acMovement.RotationUpdateType =  ActorComponentMovement.RotationUpdateTypeEnum.Manual;
            _acMovement.SetRotationManually(Rotation.Value);
            _acMovement.RotationUpdateType = before;
        }
    }
}
