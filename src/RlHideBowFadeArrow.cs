/*
 * Buff handler that hides the bow's fake arrow while the buff lasts and shows it again on removal.
 * It expects the subject's current weapon to have a WeaponBow, and it caches that bow's
 * presentation for OnBuffRemove.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlHideBowFadeArrow : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler
{
    private WeaponBowPresentation _weaponBowPresentation;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        var handleWeapon = instance.Subject.GetComponent<HlbHandleWeapon>();
        var bow = handleWeapon.CurrentWeaponCommon.GetComponent<WeaponBow>();
        _weaponBowPresentation = bow.Presentation;
        _weaponBowPresentation.ShowFakeArrow(false);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        _weaponBowPresentation.ShowFakeArrow(true);
    }
}
