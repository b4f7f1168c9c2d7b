/*
 * Spreads BuffToBeAdd from the pulled actor to one random enemy within Range that is not the actor
 * itself and lacks the buff. When ChainEffectPrefab is set, it also plays a chain effect linking
 * the two.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

public class RlInfection : MonoBehaviour
{
    [FormerlySerializedAs("Actor")]
    public FlowInput2<ActorComponentBase> ExclusiveActor;
    public StaticDataBuff BuffToBeAdd;
    public float Range;

    public GameObject ChainEffectPrefab;

    private float _elapsedTime;

    public void Execute()
    {
        ActorComponentBase actor = ExclusiveActor.Pull();
        Vector3 center = actor.EffectSocket.position;

        List<ActorComponentBuff> foundList = new List<ActorComponentBuff>();
        ActorUtil.OverlapActorBuff(center, Range, ActorType.Enemy, foundList);
        // No enemies in range means nothing to infect, so it warns and stops.
        if (foundList.Count == 0)
        {
            Debug.LogWarning("周围没有 enemy");
            return;
        }

        // Random.value used as a sort key shuffles the remaining candidates, and the first one is
        // taken.
        ActorComponentBuff found = foundList.Where(acBuff => acBuff != actor.AcBuff) // 无法把自己列入目标
            .Where(acBuff => !acBuff.HasBuff(BuffToBeAdd)) // 无法往已经有这个 buff 的目标上添加 buff
            .OrderBy(acBuff => Random.value)
            .FirstOrDefault();
        // Every enemy found was either the source itself or already carried the buff.
        if (!found)
        {
            Debug.LogWarning("周围没有 buff subject");
            return;
        }
        found.AddBuff(BuffToBeAdd);

        if (ChainEffectPrefab)
        {
            // Spawned from the pool at the origin; both ends then follow the two effect sockets.
            ChainEffect effect = AlraroPool.Spawn(ChainEffectPrefab, Vector2.zero, Quaternion.identity)
                .GetComponent<ChainEffect>();
            effect.Follow0 = actor.EffectSocket;
            effect.Follow1 = found.AcBase.EffectSocket;
            effect.PlayOneShot(0.5f);
        }
    }
}
