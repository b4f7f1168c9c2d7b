/*
 * Pulls a GameObject and hides its HuangHat; objects without that component are left alone.
 */
using UnityEngine;

public class RlHideHat : MonoBehaviour
{
    public FlowInput2<GameObject> Object;

    public void Execute()
    {
        HuangHat hat = Object.Pull().GetComponent<HuangHat>();
        if (hat)
        {
            hat.SetVisibility(false);
        }
    }
}
