/*
 * Builds a hurt event that carries Hp damage of DamageType and passes it to the owner's Hp
 * component through HpRunOff on entry. The Hp component is cached in Awake during play.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoHpRunOff : FsmStateAction
    {
        public FsmInt Hp;
        public FsmBool EveryFrame;
        public DamageType DamageType;
        
        private ActorComponentHp _acHp;
        
        public override void Awake()
        {
            if (UnityEngine.Application.isPlaying)
            {
                _acHp = Owner.GetComponent<ActorComponentHp>();
            }
        }

        public override void OnEnter()
        {
            DoRunOff();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // With EveryFrame set, the damage is applied only on entry, and the action finishes on
            // its first update.
            if (EveryFrame.Value)
            {
                Finish();
            }
        }

        private void DoRunOff()
        {
            // The event is created with a null argument, and only its damage is set.
            var hurtEvent = HitHurtEventData.Create(null).SetDamage(Hp.Value, DamageType);
            _acHp.HpRunOff(hurtEvent);
        }
    }
}
