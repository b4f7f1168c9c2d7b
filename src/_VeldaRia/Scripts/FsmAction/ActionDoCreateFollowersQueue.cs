/*
 * Asks the owner's follow-target component to build its followers queue once on entry, then
 * finishes. The component is found in Awake only while playing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using _VeldaRia.Scripts.Alraro;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateFollowersQueue : FsmStateAction
    {
        private ActorComponentFollowTarget _acFollowTarget;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acFollowTarget = Owner.GetComponent<ActorComponentFollowTarget>();
            }
        }

        public override void OnEnter()
        {
            _acFollowTarget.CreateFollowersQueue();
            Finish();
        }

    }
}
