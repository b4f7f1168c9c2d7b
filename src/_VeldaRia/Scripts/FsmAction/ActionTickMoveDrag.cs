/*
 * Each update pulls each enabled axis of the owner's velocity toward zero, giving drag
 * proportional to speed.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickMoveDrag : FsmStateAction
    {
        public bool EnableX = true;

        public bool EnableY = true;

        public FsmFloat DragScale = 5f;


        private ActorComponentMovement _acMovement;

        private ActorComponentBase _acBase;


        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
                _acBase = c.AcBase;
            }
        }


        public override void OnUpdate()
        {
            var v = _acMovement.Velocity;
            // Both axes use a step based on the full vector's length. Example: v (3,4), DragScale
            // 5 and delta time 0.1 give a step of 2.5, making (0.5,1.5).
            var magnitude = DragScale.Value * _acBase.LocalDeltaTime * v.magnitude;
            if (EnableX)
            {
                v.x = Mathf.MoveTowards(v.x, 0, magnitude);
            }

            if (EnableY)
            {
                v.y = Mathf.MoveTowards(v.y, 0, magnitude);
            }

            _acMovement.SetVelocity(v);
        }
    }
}
