/*
 * Sets the normal and warning bounce counts on the coin item of a pulled GameObject.
 */
using UnityEngine;

public class RlSetHuangBiBounce : MonoBehaviour
{
    public FlowInput2<GameObject> HuangBiObject;
    public int NormalBounceCount;
    public int WarningBounceCount;

    public void Execute()
    {
        HuangBiItem item = HuangBiObject.Pull().GetComponent<HuangBiItem>();
        item.SetNormalBounceCount(NormalBounceCount);
        item.SetWarningBounceCount(WarningBounceCount);
    }
}
