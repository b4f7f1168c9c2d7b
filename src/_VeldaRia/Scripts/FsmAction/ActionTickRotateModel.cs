/*
 * Spins the actor's model about Z by accumulating an angle each frame from RotateSpeed and local
 * time, then setting that angle as the model's local Z.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRotateModel : FsmStateAction
    {
        public FsmFloat RotateSpeed = (FsmFloat)360f;
        public FsmBool RotateReverse = (FsmBool)false;

        private ActorComponentBase _acBase;

        private float _angleZ;
        
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
            }
        }   

        public override void OnEnter()
        {
        }

        public override void OnUpdate()
        {
            // Negative unless RotateReverse, e.g. 360 over 0.5 s adds -180; the angle is never
            // reset, so re-entering continues from it.
            _angleZ += RotateSpeed.Value * _acBase.LocalDeltaTime * (RotateReverse.Value ? 1 : -1);
            _acBase.SetModelLocalAngleZ(_angleZ);
        }
    }
}
