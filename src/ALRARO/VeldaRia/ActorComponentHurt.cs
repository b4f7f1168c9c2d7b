/*
 * Gathers the actor's hurt boxes and funnels every hit they report into one callback. The callback
 * records the hit, raises OnBeforeGetHurt then OnGetHurt, and plays hit effects. At Awake, each
 * box in the children, inactive ones included, gets this component as owner and the callback as
 * its handler. With AllowEmbeddedActor set, boxes under a nested ActorComponentHurt are left to
 * that nested actor. SetHurtIgnore drops all incoming hits, and ManuallyGetHurt feeds a hit in
 * through the first damage-receiving box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [DisallowMultipleComponent]
    public class ActorComponentHurt : MonoBehaviour
    {
        public event HurtEvent OnBeforeGetHurt;
        public event HurtEvent OnGetHurt;

        public bool AllowEmbeddedActor;

        private HurtBox[] _hurtBoxArr;
        private HitHurtEventData _lastHurtParameters;
        private ActorComponentBase _acBase;
        private ActorComponentCreatable _acCreatable;
        private ActorComponentHit _acHit;
        private readonly Dictionary<ActorComponentHurt, float> _lastHitTimerDic = new Dictionary<ActorComponentHurt, float>();
        private bool _ignoreHurt;

        public HurtBox[] HurtBoxArr => _hurtBoxArr;
        public HitHurtEventData LastHurtParameters => _lastHurtParameters;
        public ActorComponentBase AcBase => _acBase;
        public bool IgnoreHurt => _ignoreHurt;

        private void Awake()
        {
            _acBase = GetComponent<ActorComponentBase>();
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acHit = GetComponent<ActorComponentHit>();
            ActorComponentHurt[] hurtSubArr = GetComponentsInChildren<ActorComponentHurt>(true)
                .Where(acHurt => acHurt != this).ToArray();
            _hurtBoxArr = GetComponentsInChildren<HurtBox>(true);
            if (AllowEmbeddedActor)
            {
                // Any box found under a nested hurt component belongs to that actor, so it is
                // removed from this array and never bound to this callback.
                HashSet<HurtBox> subHurtBoxes = new HashSet<HurtBox>(
                    hurtSubArr.SelectMany(acHurt => acHurt.GetComponentsInChildren<HurtBox>(true)));
                _hurtBoxArr = _hurtBoxArr.Where(box => !subHurtBoxes.Contains(box)).ToArray();
            }

            foreach (HurtBox hurtBox in _hurtBoxArr)
            {
                hurtBox.SetOwner(this);
                hurtBox.Register(HurtBoxCallback);
            }
        }

        private void HurtBoxCallback(HitHurtEventData eventData)
        {
            // While hits are ignored, the hit is not recorded and neither event fires.
            if (_ignoreHurt)
            {
                return;
            }

            _lastHurtParameters = eventData;
            OnBeforeGetHurt?.Invoke(eventData);
            OnGetHurt?.Invoke(eventData);

            // Effects need an invoker; without one, both events still fire.
            if (!eventData.Invoker)
            {
                return;
            }

            HitHurtManager.Instance.PlayFx(eventData.Invoker, eventData.Receiver);
        }

        public void SetHurtIgnore(bool hurtIgnore)
        {
            _ignoreHurt = hurtIgnore;
        }

        public void EnableAllBoxes(bool enable)
        {
            foreach (HurtBox hurtBox in _hurtBoxArr)
            {
                hurtBox.SetEnable(enable);
            }
        }

        /// <summary>
        /// Calls the callback directly, so unlike a box's own GetHurt it skips the stage-bound
        /// check, though IgnoreHurt still applies. Logs a warning when no box receives damage.
        /// </summary>
        public void ManuallyGetHurt(HitHurtEventData eventData)
        {
            HurtBox damageBox = GetFirstReceiveDamageBox();
            if (damageBox)
            {
                eventData.SetReceiver(damageBox);
                HurtBoxCallback(eventData);
                return;
            }

            Debug.LogWarning("找不到 receive damage 的 box");
        }

        /// <summary>
        /// Returns the first box in array order that has ReceiveDamage set, or null if none does.
        /// </summary>
        public HurtBox GetFirstReceiveDamageBox()
        {
            foreach (HurtBox hurtBox in _hurtBoxArr)
            {
                if (hurtBox.ReceiveDamage)
                {
                    return hurtBox;
                }
            }

            return null;
        }
    }
}
