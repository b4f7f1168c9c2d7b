/*
 * A PlayMaker state action that sets the owner model's local rotation to a Z angle in degrees. It
 * applies the angle once on entering the state, or on every update while EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActionSetModelRotation : FsmStateAction
    {
        public FsmFloat Rotation;  
        public FsmBool EveryFrame;
        
        private ActorComponentEnemy _acEnemy;

        public override void Awake()
        {
            if (UnityEngine.Application.isPlaying)
            {
                _acEnemy = Owner.GetComponent<ActorComponentEnemy>();
            }
        }

        public override void OnEnter()
        {
            _acEnemy.AcBase.Model.localRotation = Quaternion.Euler(0, 0, Rotation.Value);

            // With EveryFrame off the action finishes here and OnUpdate stops running. With it on,
            // the state keeps applying Rotation, which can change between frames.
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                _acEnemy.AcBase.Model.localRotation = Quaternion.Euler(0, 0, Rotation.Value);
            }
        }
    }
}
