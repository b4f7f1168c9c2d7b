using EvroVel.Tool;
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
            // Checks overlaps every frame, clearing the ignore list first, so a target is hit again
            // each frame.
            _acHit.Overlap(OnHitOther,clearIgnoreHurtList: true, record:true);
        }

        private void OnHitOther(HitBox self, HurtBox other)
        {

        }
    }
}
