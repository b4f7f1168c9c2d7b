/*
 * Computes the unit direction and the distance from the owner's movement position to Target, once
 * on entry or on every update while EveryFrame is true.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetTargetDir : FsmStateAction
    {
        [RequiredField] public FsmVector2 StoreDir;
        public FsmFloat StoreDistance;
        public FsmVector2 Target;
        public FsmBool EveryFrame;

        private ActorComponentMovement _acMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                // Unlike the other actions here, this takes the movement component straight from
                // the owner rather than through ActorComponentBrain.
                _acMovement = Owner.GetComponent<ActorComponentMovement>();
            }
        }

        public override void OnEnter()
        {
            GetValue();

            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                GetValue();
            }
        }

        private void GetValue()
        {
            var dirVec = Target.Value - _acMovement.Position;

            // If Target equals the current position, normalized gives the zero vector and the
            // stored distance is 0.
            StoreDir.Value = dirVec.normalized;

            if (!StoreDistance.IsNone)
            {
                StoreDistance.Value = dirVec.magnitude;
            }
        }
    }
}
