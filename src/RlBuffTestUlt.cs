/*
 * Buff handler that switches the buffed subject's weapon to NewWeaponPrefab when the buff is
 * created, and back to the subject's default weapon prefab when the buff is removed. The
 * HlbHandleWeapon component is cached on create, so removal relies on create having run first.
 */
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Serialization;

public class RlBuffTestUlt : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler
{
    [FormerlySerializedAs("NewWeapon"),FormerlySerializedAs("NewWeaponBase"),FormerlySerializedAs("NewWeaponCommon")] 
    public GameObject NewWeaponPrefab;

    private HlbHandleWeapon _handleWeapon;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _handleWeapon = instance.Subject.GetComponent<HlbHandleWeapon>();
        _handleWeapon.ChangeWeapon(NewWeaponPrefab);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        _handleWeapon.ChangeWeapon(_handleWeapon.DefaultWeaponPrefab);
    }
}
