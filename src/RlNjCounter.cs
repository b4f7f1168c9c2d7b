/*
 * When added, the buff gives its subject the NjCriticalHit buff and then removes itself, so it
 * acts as a one-shot trigger.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlNjCounter : MonoBehaviour, IBuffAddHandler
{
    public void OnBuffAdd(RuntimeBuff instance)
    {
        instance.Subject.AddBuff(StaticDataPkBuff.NjCriticalHit);
        instance.Subject.RemoveBuff(instance, false);
    }
}
