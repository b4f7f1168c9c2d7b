/*
 * Each frame, eases RootTrans toward local x = ChargeOffset while IsShooting is set, and back to
 * the origin otherwise.
 */
using UnityEngine;
using ALRARO;

/// <summary>
/// 擎在蓄力时，播放一个后退的动画
/// </summary>
public class WeaponQinPresentation : MonoBehaviour
{
    public float ChargeOffset = 0.25f;
    public bool IsShooting;
    public Transform RootTrans;

    private void Awake()
    {
    }

    private void Update()
    {
        var target = Vector2.zero;
        if (IsShooting)
        {
            target = new Vector2(ChargeOffset, 0f);
        }
        // Frame-scaled lerp eases in rather than snapping; passing through Vector2 also sets local
        // z to 0.
        RootTrans.localPosition = Vector2.Lerp(RootTrans.localPosition, target, WbtTree.GeneralDeltaTime * 10f);
    }
}
