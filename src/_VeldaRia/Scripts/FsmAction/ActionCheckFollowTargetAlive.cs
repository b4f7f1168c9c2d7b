/*
 * Sends TrueEvent to its own state machine while the owner's follower still has a live target, and
 * FalseEvent once it does not. It checks on entry, then again each update if EveryFrame is on.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCheckFollowTargetAlive : FsmStateAction
    {
        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;
        public FsmBool EveryFrame;

        private _VeldaRia.Scripts.Alraro.ActorComponentFollower _acFollower;

        public override void Awake()
        {
            // Awake also runs while editing, so the follower is looked up only in play mode.
            if (Application.isPlaying)
            {
                _acFollower = Owner.GetComponent<Scripts.Alraro.ActorComponentFollower>();
            }
        }

        public override void OnEnter()
        {
            CheckTargetAlive();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                CheckTargetAlive();
            }
        }

        private void CheckTargetAlive()
        {
            Fsm.Event(
                FsmEventTarget.Self,
                _acFollower.IsTargetAlive()
                    ? TrueEvent
                    : FalseEvent);
        }
    }
}
