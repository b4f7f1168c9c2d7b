/*
 * Marks a collider as a hit box with a surface type and links it to the ActorComponentHit given
 * through SetOwner. ActorType reads through that owner, so SetOwner must come first.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [AddComponentMenu("VeldaRia/HitBox")]
    public class HitBox : MonoBehaviour
    {
        public BoxSurfaceType BoxSurfaceType;

        private Collider2D _collider;
        private ActorComponentHit _acHit;

        public ActorComponentHit AcHit => _acHit;

        public ActorType ActorType => _acHit.AcBase.ActorType;

        private void Awake()
        {
        }

        /// <summary>
        /// Fetches the collider on the first call and caches it.
        /// </summary>
        public Collider2D GetCollider()
        {
            if (!_collider)
            {
                _collider = GetComponent<Collider2D>();
            }

            return _collider;
        }

        public void SetOwner(ActorComponentHit acHit)
        {
            _acHit = acHit;
        }

        /// <summary>
        /// Toggles the whole GameObject, children included.
        /// </summary>
        public void SetEnable(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
