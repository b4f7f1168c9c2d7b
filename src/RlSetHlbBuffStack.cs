/*
 * Raises the stack count of one buff on the player character to a pulled target by adding the buff
 * repeatedly.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetHlbBuffStack : MonoBehaviour
{
    public StaticDataBuff BuffToBeModify;
    public FlowInput2<int> StackCount;

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.AcBuff.TryGetBuff(BuffToBeModify, out RuntimeBuff buff);
        // With 2 stacks and a target of 5, add is 3; a target at or below the current count makes
        // add zero or negative, so the stack is never lowered.
        int add = StackCount.Pull() - buff.StackCount;
        for (int i = 0; i < add; i++)
        {
            hlb.AcBuff.AddBuff(buff.StaticData);
        }
    }
}
