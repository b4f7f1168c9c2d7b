/*
 * On entry, passes the event name to the owner's PlayMaker actor component to broadcast, then
 * finishes. The component is looked up only in play mode.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoBroadcastEvent : FsmStateAction
    {
        public FsmString Event;
        private ActorComponentPlayMaker _actorComponentPlayMaker;

        public override void Awake()
        {
            if (UnityEngine.Application.isPlaying)
            {
                _actorComponentPlayMaker = Owner.GetComponent<ActorComponentPlayMaker>();
            }
        }

        public override void OnEnter()
        {
            _actorComponentPlayMaker.BroadcastEvent(Event.Value);
            Finish();
        }
    }
}
