/*
 * Execute turns on unlimited air jumps for the HLB's controller and Undo turns them off.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbInfinityJump : MonoBehaviour
{
    public void Execute()
    {
        BattleLogic.Instance.HuangLaoBing.Controller.InfiniteAirJump = true;
    }

    public void Undo()
    {
        BattleLogic.Instance.HuangLaoBing.Controller.InfiniteAirJump = false;
    }
}
