/*
 * On each buff add, when the stack count equals the default capacity, triggers a HuangExplosion on
 * the HLB and then removes the buff.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHj : MonoBehaviour, IBuffAddHandler
{
    public void OnBuffAdd(RuntimeBuff instance)
    {
        if (instance.StackCount == instance.StaticData.DefaultStackCapacity)
        {
            BattleLogic.Instance.HuangLaoBing.CreateHuangExplosion();
            instance.Subject.RemoveBuff(instance.StaticData, true);   // Important!
        }
    }
}
