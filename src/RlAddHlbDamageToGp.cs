/*
 * Execute raises both EnemyGotDamageToGp and HlbGotDamageToGp on HuangLaoBing by the same
 * AddAmount, and Undo subtracts that amount from both.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddHlbDamageToGp : MonoBehaviour
{
    public float AddAmount;

    public void Execute()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.EnemyGotDamageToGp += AddAmount;
        hlb.HlbGotDamageToGp += AddAmount;
    }

    public void Undo()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.EnemyGotDamageToGp -= AddAmount;
        hlb.HlbGotDamageToGp -= AddAmount;
    }
}
