/*
 * Sends TrueEvent to its own state machine while the owner's grab subject holds an object, and
 * FalseEvent otherwise. It checks on entry and, optionally, every update.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCheckGrab : FsmStateAction
    {
        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;
        public FsmBool EveryFrame;
        private Scripts.Alraro.ActorComponentGrabSubject _actorComponentGrabSubject;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain acBrain = Owner.GetComponent<ActorComponentBrain>();
                // The grab subject comes from the brain's cached reference, so the brain must be
                // on the owner with that reference set.
                _actorComponentGrabSubject = acBrain.AcGrabSubject;
            }
        }

        public override void OnEnter()
        {
            DoCheckGrab();

            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                DoCheckGrab();
            }
        }

        private void DoCheckGrab()
        {
            Fsm.Event(
                FsmEventTarget.Self,
                _actorComponentGrabSubject.GetGrabObject()
                    ? TrueEvent
                    : FalseEvent);
        }
    }
}
