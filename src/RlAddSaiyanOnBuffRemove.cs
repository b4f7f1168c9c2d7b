/*
 * Caches the buff subject's hp component when the buff is created, and when the buff is removed it
 * tops the saiyan point up to a minimum.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddSaiyanOnBuffRemove : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler
{
    public int SaiyanPointOnRemove = 1000;
    private ActorComponentHp _acHp;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        // If the subject has no hp component, _acHp is left null, and OnBuffRemove relies on this
        // call having run first.
        instance.Subject.TryGetComponent(out _acHp);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        // With the default of 1000, a current point of 400 leads to ApplySaiyan(1000), while a
        // current point of 1500 leads to no call.
        if (_acHp.CurrentSaiyanPoint < SaiyanPointOnRemove)
        {
            _acHp.ApplySaiyan(SaiyanPointOnRemove);
        }
    }
}
