/*
 * Makes the brain's grab-subject component let go by calling GetOff on state entry, then finishes.
 * The component is taken from the brain in Awake during play.
 */
using _VeldaRia.Scripts.Alraro;
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoDropGrabObject : FsmStateAction
    {
        private ActorComponentGrabSubject _acGrabSubject;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
                _acGrabSubject = brain.AcGrabSubject;
            }
        }

        public override void OnEnter()
        {
            _acGrabSubject.GetOff();
            Finish();
        }
    }
}
