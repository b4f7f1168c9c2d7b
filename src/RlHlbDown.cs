/*
 * Switches the HuangLaoBing into its down state on Execute.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbDown : MonoBehaviour
{
    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.ChangeStateToDown();
    }
}
