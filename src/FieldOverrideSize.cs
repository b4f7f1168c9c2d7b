/*
 * Sets the target Field's Size from a pulled value and immediately rescales its model.
 */
using UnityEngine;

public class FieldOverrideSize : MonoBehaviour
{
    public Field FieldToBeModify;
    public FlowInput2<Vector2> OverrideSize;

    public void HandleSpawn()
    {
        var size = OverrideSize.Pull();
        FieldToBeModify.Size = size;
        FieldToBeModify.RefreshScale();
    }
}
