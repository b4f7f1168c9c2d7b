/*
 * Fires EventSO every time the buff carrying this component is added.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlTriggerEventChannel : MonoBehaviour, IBuffAddHandler
    {
        public EventChannelSO EventSO;

        public void OnBuffAdd(RuntimeBuff instance)
        {
            EventSO.Trigger();
        }
    }
}
