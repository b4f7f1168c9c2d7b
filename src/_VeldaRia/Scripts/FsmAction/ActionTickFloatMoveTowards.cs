/*
 * Every update moves Value toward Target by at most Delta per second of the actor's local delta
 * time, without overshooting. The action never finishes on its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickFloatMoveTowards : FsmStateAction
    {
        public FsmFloat Value;

        public FsmFloat Target;

        public FsmFloat Delta;


        private ActorComponentBase _actorComponentBase;


        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _actorComponentBase = Owner.GetComponent<ActorComponentBase>();
            }
        }


        public override void OnUpdate()
        {
            // Example: Value 0, Target 5, Delta 4 and delta time 0.25 give 1.
            Value.Value = Mathf.MoveTowards(Value.Value, Target.Value,
                Delta.Value * _actorComponentBase.LocalDeltaTime);
        }
    }
}
