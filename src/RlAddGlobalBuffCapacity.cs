/*
 * Raises the global stack capacity of one buff by a pulled count. When StackToHlbImmediately is
 * set, it also adds that many stacks of the buff to HuangLaoBing. Undo subtracts the count from
 * the capacity again.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddGlobalBuffCapacity : MonoBehaviour
{
    public StaticDataBuff Buff;

    public FlowInput2<int> AddCapacityCountRef;

    public bool StackToHlbImmediately;

    public void Execute()
    {
        var amount = AddCapacityCountRef.Pull();
        DataStoreBuff.AddStackCapacity(Buff, amount);
        if (StackToHlbImmediately)
        {
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // Each unit of capacity gets one AddBuff call, so an amount of 3 adds three stacks,
            // and zero or less adds none.
            for (var i = 0; i < amount; i++)
            {
                hlb.AcBuff.AddBuff(Buff);
            }
        }
    }

    public void Undo()
    {
        // The count is pulled again rather than remembered, so Undo cancels Execute only when the
        // input yields the same value both times.
        var amount = AddCapacityCountRef.Pull();
        DataStoreBuff.AddStackCapacity(Buff, -amount);
    }
}
