/*
 * Plays one bounce animation on the HuangLaoBing's presentation, passing 1 for both arguments.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbBounce : MonoBehaviour
{
    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.HlbPresentation.AnimationBounceOnce(1, 1);
    }
}
