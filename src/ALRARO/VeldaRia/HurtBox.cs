/*
 * Marks one damageable collider of an actor and forwards hits to the single handler its owner
 * registers; ActorComponentHurt sets both owner and handler at its Awake. Hits are dropped when
 * the collider lies wholly outside the stage horizontally. ReceiveDamage decides whether
 * ActorComponentHurt may pick this box for manual hits.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [AddComponentMenu("VeldaRia/HurtBox")]
    public class HurtBox : MonoBehaviour
    {
        public BoxSurfaceType BoxSurfaceType;
        public bool StompAble = true;
        public bool ReceiveDamage = true;
        private ActorComponentHurt _acHurt;
        private Collider2D _collider;
        private event HurtEvent _onHurt;

        public ActorType ActorType => _acHurt.AcBase.ActorType;
        public ActorComponentHurt AcHurt => _acHurt;

        public Collider2D GetCollider()
        {
            if (!_collider)
            {
                _collider = GetComponent<Collider2D>();
            }

            return _collider;
        }

        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
        }

        /// <summary>
        /// Assignment rather than addition, so a later Register replaces the earlier handler.
        /// </summary>
        public void Register(HurtEvent onHurt)
        {
            _onHurt = onHurt;
        }

        public void GetHurt(HitHurtEventData eventData)
        {
            Bounds bound = BattleLogic.Instance.CurrentStageBound;
            // A box lying wholly left or right of the stage ignores the hit. With the stage
            // spanning x -10 to 10, a collider spanning 11 to 12 has min 11 > 10 and returns
            // early.
            if (_collider.bounds.max.x < bound.min.x || _collider.bounds.min.x > bound.max.x)
            {
                return;
            }

            // The receiver is set before the handler runs, so handlers can read which box was hit.
            eventData.SetReceiver(this);
            _onHurt?.Invoke(eventData);
        }

        private void OnDestroy()
        {
            // Drops the handler so a destroyed box holds no reference to its owner's callback.
            _onHurt = null;
        }

        public void SetOwner(ActorComponentHurt acHurt)
        {
            _acHurt = acHurt;
        }

        public void SetEnable(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public Vector2 GetCenter()
        {
            return GetCollider().bounds.center;
        }
    }
}
