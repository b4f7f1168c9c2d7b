/*
 * Tests a pulled actor against a list of buff and event pairs, firing each pair's event when the
 * actor has that pair's buff. With InvertCondition set, it fires the event when the buff is
 * missing instead.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlConditionHasBuff : MonoBehaviour
{
    [SerializeField] private Wrapper[] Pairs;

    public FlowInput2<ActorComponentBase> BuffActor;

    public bool InvertCondition;

    public void Check()
    {
        var acBuff = BuffActor.Pull().AcBuff;
        // If the pulled actor has no buff component, nothing fires at all, not even the inverted
        // outputs.
        if (!acBuff)
            return;
        // Pairs are checked independently and in array order, so several events can fire within a
        // single Check.
        foreach (var pair in Pairs)
        {
            var hasBuff = acBuff.HasBuff(pair.RequireBuff);
            if (InvertCondition)
            {
                if (!hasBuff)
                    pair.Next.Invoke();
            }
            else
            {
                if (hasBuff)
                    pair.Next.Invoke();
            }
        }
    }

    /// <summary>
    /// Each entry links one required buff to the event fired for it.
    /// </summary>
    [System.Serializable]
    private class Wrapper
    {
        public StaticDataBuff RequireBuff;

        public UnityEngine.Events.UnityEvent Next;
    }
}
