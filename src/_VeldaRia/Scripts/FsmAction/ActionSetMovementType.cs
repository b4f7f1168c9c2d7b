/*
 * On enter, sets the movement component's IsManuallyUpdatePosition from the FsmBool and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetMovementType : FsmStateAction
    {
        public FsmBool IsManuallyUpdatePosition;
        
        private ActorComponentMovement _acMovement;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                // Unlike the brain-based actions, this fetches ActorComponentMovement directly
                // from the owner game object.
                _acMovement = Owner.GetComponent<ActorComponentMovement>();
            }

        }


        public override void OnEnter()
        {
            _acMovement.IsManuallyUpdatePosition = IsManuallyUpdatePosition.Value;

            Finish();
        }
    }
}
