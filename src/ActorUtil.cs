/*
 * Finds hurt boxes in a circle on the hurt-box layer and reports those whose actor type matches.
 * Results go either to a callback or are appended to a caller list that is not cleared first. All
 * queries share one static buffer of 2048 colliders, so hits beyond that count are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public static class ActorUtil
{
    /// <summary>
    /// A callback that starts another overlap here would overwrite this buffer while the outer loop
    /// is still reading it.
    /// </summary>
    private static readonly Collider2D[] OverlapCache = new Collider2D[2048];
    public static void OverlapHurtBox(Vector2 center, float radius, ActorType targetActorType, List<HurtBox> hurtBoxList)
    {
        OverlapActorBase(center, radius, targetActorType, (acBase, hurtBox) =>
        {
            hurtBoxList.Add(hurtBox);
        });
    }

    public static void OverlapActorBase(Vector2 center, float radius, ActorType targetActorType, List<ActorComponentBase> resultList)
    {
        OverlapActorBase(center, radius, targetActorType, (acBase, hurtBox) =>
        {
            // An actor with several hurt boxes in range is added once, whereas the hurt-box
            // overload keeps every box.
            if (!resultList.Contains(acBase))
            {
                resultList.Add(acBase);
            }
        });
    }

    public static void OverlapActorBase(Vector2 center, float radius, ActorType targetActorType, System.Action<ActorComponentBase, HurtBox> callBack)
    {
        var count = Physics2D.OverlapCircleNonAlloc(center, radius, OverlapCache, (int)HyLayer.LayerMask_HurtBox);
        for (int i = 0; i < count; i++)
        {
            var hurtBox = OverlapCache[i].GetComponent<HurtBox>();
            if (targetActorType == hurtBox.ActorType)
            {
                callBack.Invoke(hurtBox.AcHurt.AcBase, hurtBox);
            }
        }
    }

    public static void OverlapActorBuff(Vector2 center, float radius, ActorType targetActorType, List<ActorComponentBuff> resultList)
    {
        OverlapActorBuff(center, radius, targetActorType, resultList.Add);
    }

    public static void OverlapActorBuff(Vector2 center, float radius, ActorType targetActorType, System.Action<ActorComponentBuff> callback)
    {
        var count = Physics2D.OverlapCircleNonAlloc(center, radius, OverlapCache, (int)HyLayer.LayerMask_HurtBox);
        for (int i = 0; i < count; i++)
        {
            var hurtBox = OverlapCache[i].GetComponent<HurtBox>();
            // Buff lookups also skip hurt boxes that don't receive damage.
            if (targetActorType == hurtBox.ActorType && hurtBox.ReceiveDamage)
            {
                callback.Invoke(hurtBox.AcHurt.AcBase.AcBuff);
            }
        }
    }
}
