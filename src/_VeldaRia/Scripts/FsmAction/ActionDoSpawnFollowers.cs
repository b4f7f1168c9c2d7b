/*
 * Tells the owner's follow-target component to spawn its followers once on entry, then finishes.
 * The component is cached in Awake while playing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using _VeldaRia.Scripts.Alraro;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoSpawnFollowers : FsmStateAction
    {
        private ActorComponentFollowTarget _acFollow;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acFollow = Owner.GetComponent<ActorComponentFollowTarget>();
            }
        }

        public override void OnEnter()
        {
            _acFollow.SpawnFollowers();
            Finish();
        }

    }
}
