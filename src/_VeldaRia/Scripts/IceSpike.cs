/*
 * Holds hit settings set in the inspector: damage (1500 by default), whether hits knock back (on
 * by default) and a knockback scale of 10.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts
{
    public class IceSpike : MonoBehaviour
    {
        [SerializeField]
        public int HitDamage = 1500;

        [Header("状态")]
        [SerializeField]
        public bool KnockBack = true;

        [SerializeField]
        public float HitKnockBackScale = 10;

        private ActorComponentMovement _acMovement;
        private void Awake()
        {

        }

        private void OnDestroy()
        {

        }
    }
}
