/*
 * Holds a weapon's static data, skills, buff and UI prefab. At Awake, it restricts the sibling hit
 * component so the weapon targets only enemies, collectables, props and both kinds of spell. Init
 * stores the given HuangLaoBing, exposed through Hlb, which stays null until Init is called.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class ActorComponentWeaponCommon : MonoBehaviour
    {
        public StaticDataWeapon StaticData;
        public StaticDataSkill BaseSkill;
        public StaticDataSkill SpecialSkill;
        public StaticDataBuff WeaponBuff;
        public GameObject UiPrefab;

        [Header("Config")]
        private HuangLaoBing _hlb;

        private ActorComponentBase _acBase;
        private ActorComponentHit _acHit;
        private ActorComponentHurt _acHurt;

        public ActorComponentBase AcBase => _acBase;
        public ActorComponentHit AcHit => _acHit;
        public HuangLaoBing Hlb => _hlb;

        private void Awake()
        {
            _acBase = GetComponent<ActorComponentBase>();
            _acHit = GetComponent<ActorComponentHit>();
            // Requires an ActorComponentHit on the same object at Awake, and replaces whatever
            // target types it had.
            _acHit.SetTargetActorType(new[]
            {
                ActorType.Enemy
                , ActorType.Collectable
                , ActorType.Prop
                , ActorType.HlbSpell
                , ActorType.EnemySpell
            });

            _acHurt = GetComponent<ActorComponentHurt>();
        }

        public void Init(HuangLaoBing hlb)
        {
            _hlb = hlb;
        }
    }
}
