/*
 * On entry, asks the shared HuangBiSystem to create the enemy's configured coins at the owner's
 * effect socket, then finishes. The enemy and base components are cached from the brain in Awake.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoDropHuangBi : FsmStateAction
    { 
        public bool UseHbBig = true;

        private ActorComponentEnemy _acEnemy;
        private ActorComponentBase _acBase;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
                _acEnemy = brain.AcEnemy;
            }
        }

        public override void OnEnter()
        {
            DoDrop();
            Finish();
        }

        private void DoDrop()
        {
            var coinNum = _acEnemy.DropCoin;
            var type = _acEnemy.DropType;
            // Coin count and type come from the enemy component. UseHbBig is passed straight
            // through and defaults to true.
            HuangBiSystem.Instance.CreateCoins(coinNum, type, _acBase.EffectSocket, UseHbBig);

        }
    }
}
