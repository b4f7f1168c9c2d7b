/*
 * Hazard that checks its hit box every frame for overlaps with player and enemy actors. It deals
 * HitDamage, with an upward knockback, to each hurt box reported.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class Spike : MonoBehaviour
    {
        [SerializeField]
        private int HitDamage = 1000;

        [SerializeField]
        private float HitKnockBackScale = 1;

        private readonly float _knockBack = 10;
        
        private ActorComponentHit _acHit;
        
        private void Awake()
        {
            _acHit = GetComponent<ActorComponentHit>();
            _acHit.SetTargetActorType(ActorType.Hlb, ActorType.Enemy);
        }

        private void OnDestroy()
        {
        }
        
        private void Update()
        {
            _acHit
                .Overlap(HitCallback);
        }
        
        private void HitCallback(HitBox self, HurtBox other)
        {
            // Example: HitKnockBackScale 1 gives (0, 10, 0). The push is always straight up,
            // wherever the target stands.
            Vector3 hitKnockBack = HitKnockBackScale * _knockBack * Vector3.up;

            HitHurtEventData eventDatum = HitHurtEventData.Create(self)
                .SetContact(transform.position, hitKnockBack)
                .SetDamage(HitDamage);

            other.GetHurt(eventDatum);
        }
    }
}
