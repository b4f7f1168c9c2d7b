/*
 * Caches the brain's AcEnemy component in play-mode Awake. On enter it writes the plain float
 * Scale into PositionKnockBackScale and finishes; nothing here restores the old value on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetKnockBackScale : FsmStateAction
    {
        public float Scale = 1;


        private ActorComponentEnemy _acEnemy;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acEnemy = c.AcEnemy;
            }
        }

        public override void OnEnter()
        {
            _acEnemy.PositionKnockBackScale = Scale;
            Finish();
        }
    }
}
