/*
 * Writes a pulled value into the RlRestoreHlbHp restore amount of a pulled pick item's runtime
 * logic.
 */
using UnityEngine;

public class RlSetupDumpling : MonoBehaviour
{
    public FlowInput2<PickItem> PickSource;
    public FlowInput2<int> ValueSource;
    
    public void Execute()
    {
        var value = ValueSource.Pull();
        
        RlRestoreHlbHp restoreHlbHp = PickSource.Pull().RuntimeLogic.GetComponent<RlRestoreHlbHp>();
        restoreHlbHp.RestorationAmount = value;
    }
}
