/*
 * Copies the follower component's aim target position into StorePosition. It copies once and
 * finishes, or copies on every update when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using _VeldaRia.Scripts.Alraro;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetFollowTargetPosition : FsmStateAction
    {
        [RequiredField] public FsmVector2 StorePosition;
        public FsmBool EveryFrame;
        
        private ActorComponentFollower _acFollower;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acFollower = Owner.GetComponent<ActorComponentFollower>();
            }
        }

        public override void OnEnter()
        {
            // With EveryFrame set, nothing is read on the entry frame.
            if (!EveryFrame.Value)
            {
                GetValue();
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
            // The transform's 3D position is assigned to a 2D variable, so only x and y are kept.
            StorePosition.Value = _acFollower.AimTarget.position;
        }
    }
}
