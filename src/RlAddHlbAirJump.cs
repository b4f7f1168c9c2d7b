/*
 * Execute adds AddJumpCount air jumps and AddJumpHeight3th to HuangLaoBing's controller, and Undo
 * subtracts the same field values. The pair therefore cancels only while both fields stay
 * unchanged between the two calls.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlAddHlbAirJump : MonoBehaviour
{
    public int AddJumpCount = 1;

    public float AddJumpHeight3th;

    public void Execute()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.Controller.AirJumpCount += AddJumpCount;
        hlb.Controller.JumpHeight3th += AddJumpHeight3th;
    }

    public void Undo()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.Controller.AirJumpCount -= AddJumpCount;
        hlb.Controller.JumpHeight3th -= AddJumpHeight3th;
    }
}
