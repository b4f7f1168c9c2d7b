/*
 * Hurts the owner itself through the brain's hurt component, using Damage of the default damage
 * type, then finishes.
 */
using HutongGames.PlayMaker;

namespace _VeldaRia.Scripts.FsmAction
{
    using UnityEngine;
    using ALRARO.VeldaRia;
    public class ActionDoManuallyHurtSelf : FsmStateAction
    {
        public FsmInt Damage;
        
        private ActorComponentHurt _acHurt;
        private ActorComponentBase _acBase;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acHurt = brain.AcHurt;
                _acBase = brain.AcBase;
            }
        }
        public override void OnEnter()
            
        { 
            // The contact point is the effect socket with an upward normal, and the event is
            // created with a null argument.
            var hurtEvent = HitHurtEventData.Create(null).SetDamage(Damage.Value, DamageType.Default).SetContact(_acBase.EffectSocket.position, Vector2.up);
            _acHurt.ManuallyGetHurt(hurtEvent);
            Finish();
        }
    }
}
