/*
 * Stores the game object of the creator recorded by the brain's creatable component, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetCreateOwner : FsmStateAction
    {
        public FsmGameObject StoreOwner;
        
        private ActorComponentCreatable _acCreatable;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acCreatable = brain.AcCreatable;
            }
        }
        
        public override void OnEnter()
        {
            // If no creator is recorded, StoreOwner keeps its previous value and the action still
            // finishes.
            if (_acCreatable.Owner)
            {
                StoreOwner.Value = _acCreatable.Owner.gameObject;
            }

            Finish();
        }
    }
}
