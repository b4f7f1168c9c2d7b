/*
 * Caches the movement component from the owner's ActorComponentBrain in play-mode Awake. On enter
 * it copies Gravity.Value into that component's Gravity and finishes; nothing here restores the
 * old value on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetGravity : FsmStateAction
    {
        public FsmFloat Gravity;


        private ActorComponentMovement _acMovement;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
            }
        }


        public override void OnEnter()
        {
            _acMovement.Gravity = Gravity.Value;
            Finish();
        }
    }
}
