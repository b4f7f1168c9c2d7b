/*
 * Relays trigger contacts between 2D colliders. When another PushBox with the same PushBoxType
 * enters or stays in this trigger, every callback added through Register runs with this box and
 * the other box. The collider is looked up once and cached. Callbacks are cleared on destroy so
 * that none of them outlives the object.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [AddComponentMenu("VeldaRia/PushBox")]
    public class PushBox : MonoBehaviour
    {
        public enum PushBoxTypeEnum
        {
            Enemy,
            HuangBi,
            Pick,
        }

        public PushBoxTypeEnum PushBoxType;
        
        private System.Action<PushBox, PushBox> _onPush;

        private Collider2D _collider;

        /// <summary>
        /// Fetches the Collider2D once and reuses it after that; Unity's overloaded bool test also
        /// fetches it again if the cached collider has been destroyed.
        /// </summary>
        public Collider2D GetCollider()
        {
            if (!_collider)
            {
                _collider = GetComponent<Collider2D>();
            }

            return _collider;
        }
        
        public void Register(System.Action<PushBox, PushBox> onPush)
        {
            _onPush += onPush;
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            PushBox otherPushBox = other.GetComponent<PushBox>();
            if (otherPushBox.PushBoxType == PushBoxType)
            {
                _onPush?.Invoke(this, otherPushBox);
            }
        }

        /// <summary>
        /// Fires on every physics step while the overlap lasts, not only on entry, so handlers must
        /// cope with repeated calls for the same pair.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            PushBox otherPushBox = other.GetComponent<PushBox>();
            if (otherPushBox.PushBoxType == PushBoxType)
            {
                _onPush?.Invoke(this, otherPushBox);
            }
        }
        
        private void OnDestroy()
        {
            _onPush = null;
        }
    }
}
