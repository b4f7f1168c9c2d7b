/*
 * The holding side of a grab. It spawns the carried object through a named create logic at
 * GrabSocket and pins it to that socket every physics step while manual positioning is on. It lets
 * the object go when this actor is hurt, dies in either way, or GetOff is called. Release clears
 * the manual flag first, then raises this side's event, then has the object run its own release.
 */
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.Alraro
{
    [RequireComponent(typeof(ActorComponentCreateLogic))]
    public class ActorComponentGrabSubject : MonoBehaviour
    {
        public delegate void OnGetOffFunc();


        [SerializeField] private Transform GrabSocket;
        private ActorComponentGrabObject _grabObject;
        private ActorComponentCreateLogic _acCreateLogic;
        public string CreateLogicName;

        private ActorComponentHurt _acHurt;
        private ActorComponentHp _acHp;

        // 事件
        public event OnGetOffFunc OnGetOff;

        // Awake is called when the script instance is being loaded.
        public void Awake()
        {
            // Expects hurt and hp components on the same object; every event subscribed here ends
            // in GetOff.
            _acCreateLogic = GetComponent<ActorComponentCreateLogic>();
            _acHurt = GetComponent<ActorComponentHurt>();
            _acHurt.OnGetHurt += OnGetHurt;
            _acHp = GetComponent<ActorComponentHp>();
            _acHp.OnGotDamageDead += OnGotDamageDead;
            _acHp.OnRunOffHpDead += OnRunOffHpDead;
        }

        void FixedUpdate()
        {
            if (_grabObject)
            {
                if (_grabObject.gameObject.activeSelf == false)
                {
                    // A deactivated object is dropped without going through GetOff, so no OnGetOff
                    // is raised for it.
                    _grabObject = null;
                }
            }

            if (_grabObject)
            {
                _grabObject.AcMovement.IsManuallyUpdatePosition = true;
                _grabObject.SetPosition(GrabSocket.position);
            }
        }

        /// <summary>
        /// 挂掉了
        /// </summary>
        private void OnGotDamageDead(HitHurtEventData eventdata)
        {
            GetOff();
        }

        /// <summary>
        /// 逃跑挂掉了
        /// </summary>
        private void OnRunOffHpDead(HitHurtEventData eventdata)
        {
            GetOff();
        }

        private void OnGetHurt(HitHurtEventData eventData)
        {
            GetOff();
        }

        public void GetOff()
        {
            if (_grabObject)
            {
                // Manual positioning is switched off first so the object's own movement takes over
                // again before any listener runs.
                _grabObject.AcMovement.IsManuallyUpdatePosition = false;
                OnGetOff?.Invoke();
                _grabObject.GetOff();
                _grabObject = null;
            }
        }

        public ActorComponentGrabObject GetGrabObject()
        {
            return _grabObject;
        }

        public void SpawnGrabObject()
        {
            // Only one object is held at a time, so a second call while holding does nothing.
            if (_grabObject)
            {
                return;
            }

            // 在动画的引导下，创建物体
            _acCreateLogic.OverridePosition(GrabSocket.position);
            _acCreateLogic.Run(CreateLogicName, o =>
            {
                _grabObject = o.GetComponent<ActorComponentGrabObject>();
            });

            // 设置抓起
            _grabObject.SetGrab(this);

            _grabObject.AcMovement.IsManuallyUpdatePosition = true;
        }
    }
}
