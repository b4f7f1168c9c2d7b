/*
 * Stores a stun duration chosen by whether the owner's ActorComponentHp has a positive
 * CurrentSaiyanPoint, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetStunDuration : FsmStateAction
    {
        public const float SaiyanStunDuration = 0.033f;
        public const float NormalStunDuration = 0.3f;

        [RequiredField] public FsmFloat StoreStunDuration;

        private ActorComponentHp _acHp;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acHp = brain.AcHp;
            }
        }

        public override void OnEnter()
        {
            // Any positive point selects SaiyanStunDuration, 0.033; zero or below selects
            // NormalStunDuration, 0.3.
            StoreStunDuration.Value = _acHp.CurrentSaiyanPoint > 0 ? SaiyanStunDuration : NormalStunDuration;

            Finish();
        }
    }
}
