/*
 * Execute remembers the character's movement limit while charging and sets it to BoolValue; Undo
 * writes the remembered value back.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetHlbLimitMovementWhenCharging : MonoBehaviour
{
    public bool BoolValue;
    
    private bool _before;

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // A second Execute before Undo overwrites the saved value, so Undo then restores the value
        // set by the first Execute.
        _before = hlb.HandleSkill.LimitMovementWhenCharging;
        hlb.HandleSkill.LimitMovementWhenCharging = BoolValue;
    }

    public void Undo()
    {
        BattleLogic.Instance.HuangLaoBing.HandleSkill.LimitMovementWhenCharging = _before;
    }
}
