/*
 * Records which actor this follower chases and the transform it aims at, and relays that target's
 * death as its own OnTargetDead event. The hp subscription moves to the new target on each
 * retarget and is dropped when this component is disabled or destroyed.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActorComponentFollower : MonoBehaviour
    {
        public ActorComponentFollowTarget FollowTarget;
        public Transform AimTarget;

        private ActorComponentHp _followTargetAcHp;
        public event Action OnTargetDead;

        /// <summary>
        /// Each call removes the earlier target's death handler before adding one for the new
        /// target. The target must have an hp component.
        /// </summary>
        public void SetTarget(ActorComponentFollowTarget followTarget, Transform aimTarget)
        {
            FollowTarget = followTarget;
            AimTarget = aimTarget;
            if (_followTargetAcHp)
            {
                _followTargetAcHp.OnGotDamageDead -= TargetOnGotDamageDead;
            }
            _followTargetAcHp = FollowTarget.GetComponent<ActorComponentHp>();
            _followTargetAcHp.OnGotDamageDead += TargetOnGotDamageDead;
        }

        private void TargetOnGotDamageDead(HitHurtEventData eventData)
        {
            OnTargetDead?.Invoke();
        }

        public bool IsTargetAlive()
        {
            // Uses Unity's object test: false once the target component is destroyed or was never
            // set, true otherwise.
            return FollowTarget;
        }

        private void OnDisable()
        {
            // Removing the handler here stops a disabled follower from raising OnTargetDead. The
            // handler is not added again on enable.
            if (_followTargetAcHp)
            {
                _followTargetAcHp.OnGotDamageDead -= TargetOnGotDamageDead;
            }
        }

        private void OnDestroy()
        {
            if (_followTargetAcHp)
            {
                _followTargetAcHp.OnGotDamageDead -= TargetOnGotDamageDead;
            }
        }
    }
}
