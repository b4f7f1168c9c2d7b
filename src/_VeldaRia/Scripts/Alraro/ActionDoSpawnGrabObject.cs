/*
 * A PlayMaker state action that, on entering its state, has the owner's grab-subject component
 * spawn a grab object and then finishes at once.
 */
using HutongGames.PlayMaker;
using ALRARO;

namespace _VeldaRia.Scripts.Alraro{
    public class ActionDoSpawnGrabObject : FsmStateAction{
        private ActorComponentGrabSubject _acGrabSubject;
        public override void Awake()
        {
            // Resolved only in play mode, through the owner's ActorComponentBrain.
            if (UnityEngine.Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acGrabSubject = brain.AcGrabSubject;
            }
        }

        public override void OnEnter()
        {
            _acGrabSubject.SpawnGrabObject();
            Finish();
        }
    }
}
