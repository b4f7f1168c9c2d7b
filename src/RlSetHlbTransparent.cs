using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Execute passes Visible to the character presentation's SetTransparent, and Undo passes its
/// opposite.
/// </summary>
public class RlSetHlbTransparent : MonoBehaviour
{
    public bool Visible;
    
    public void Execute()
    {
        BattleLogic.Instance.HuangLaoBing.GetComponent<HuangLaoBingPresentation>().SetTransparent(Visible);
    }

    public void Undo()
    {
        // Undo may run while the battle is being torn down, so it checks the battle, the character
        // and its presentation in turn and quietly returns if any is missing.
        if (!BattleLogic.Instance)
        {
            return;
        }
        
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        if (!hlb)
        {
            return;
        }

        HuangLaoBingPresentation hlbPresentation = hlb.GetComponent<HuangLaoBingPresentation>();
        if (!hlbPresentation)
        {
            return;
        }
        hlbPresentation.SetTransparent(!Visible);
    }
}
