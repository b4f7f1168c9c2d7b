/*
 * Caches the AcNanShou component from the owner's ActorComponentBrain in play-mode Awake. On enter
 * it passes Enable to SetCanBeExecuted and finishes; nothing here restores the earlier setting on
 * exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetCanBeExecuted : FsmStateAction
    {
        public FsmBool Enable;

        private ActorComponentNanShou _acNanShou;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acNanShou = c.AcNanShou;
            }
        }

        public override void OnEnter()
        {
            _acNanShou.SetCanBeExecuted(Enable.Value);
            Finish();
        }
    }
}
