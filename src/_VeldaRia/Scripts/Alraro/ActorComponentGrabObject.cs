using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.Alraro
{
    /// <summary>
    /// Something that can be carried. While held, its position is set from outside through
    /// SetPosition.
    /// </summary>
    public class ActorComponentGrabObject : MonoBehaviour
    {
        public delegate void OnGetOffFunc();

        public Vector2 GrabOffset;

        private ActorComponentGrabSubject _grabSubject;

        public ActorComponentMovement AcMovement
        {
            get { return _acMovement; }
        }

        // 事件
        public event OnGetOffFunc OnGetOff;

        private ActorComponentHurt _acHurt;
        private ActorComponentMovement _acMovement;
        private ActorComponentPush _actorComponentPush;

        public void Awake()
        {
            _acHurt = GetComponent<ActorComponentHurt>();
            _acMovement = GetComponent<ActorComponentMovement>();
            TryGetComponent(out _actorComponentPush);
        }

        void FixedUpdate()
        {
            // If the carrier gets deactivated rather than destroyed, this drops the grab here,
            // since the carrier can no longer release it.
            if (_grabSubject)
            {
                if (_grabSubject.gameObject.activeSelf == false)
                {
                    GetOff();
                }
            }
        }

        /// <summary>
        /// Manual position mode is turned off, so the object moves again once let go. OnGetOff runs
        /// before the carrier reference is cleared, so handlers still see the grab in place.
        /// </summary>
        public void GetOff()
        {
            _acMovement.IsManuallyUpdatePosition = false;
            OnGetOff?.Invoke();
            _grabSubject = null;
        }

        public void SetGrab(ActorComponentGrabSubject subject)
        {
            _grabSubject = subject;
        }

        public void SetPosition(Vector2 position)
        {
            // The offset is added to the socket position, so the same carried object can sit
            // off-centre on different carriers.
            this._acMovement.SetPosition(position + GrabOffset);
        }
    }
}
