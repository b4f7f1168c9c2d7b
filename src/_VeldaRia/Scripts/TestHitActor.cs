using BigMarch.Tool;
using UnityEngine;
using UnityEngine.Events;
using GatherVillage;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;


namespace _VeldaRia.Scripts
{
    public class TestHitActor : MonoBehaviour
    {
        private ActorComponentHit _acHit;
        private void Awake()
        {
            _acHit = GetComponent<ActorComponentHit>();
            // Hits only actors of type Hlb.
            _acHit.SetTargetActorType(new[] { ActorType.Hlb });
        }
        
        private void Update()
        {
            // Checks overlaps every frame with blood effects and damage display turned on.
            _acHit.Overlap(OnHitOther,isWbBloodFxOpen: true, isWbHitDamageOpen:true);
        }

        private void OnHitOther(HitBox self, HurtBox other)
        {

        }
    }
}
