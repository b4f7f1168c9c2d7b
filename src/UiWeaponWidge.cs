/*
 * Keeps one UI instance for the current weapon. On each weapon-changed event it destroys the old
 * instance and, if the new weapon has a UiPrefab, spawns it under this transform.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class UiWeaponWidge : MonoBehaviour
{
    private GameObject _currentWeaponUi;
    
    private void Awake()
    {
        EventChannelBus.Lib.OnHlbWeaponChanged.AddListener(OnHlbWeaponChanged);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbWeaponChanged.RemoveListener(OnHlbWeaponChanged);
    }

    private void OnHlbWeaponChanged(EventChannelSO eventChannelSO)
    {
        // 销毁之前的 ui
        if (_currentWeaponUi)
        {
            Destroy(_currentWeaponUi.gameObject);
        }
        
        var compNew = eventChannelSO.GetFirstParaValue<ActorComponentWeaponCommon>();
        if (compNew.UiPrefab)
        {
            // Passing false keeps the prefab's local layout relative to this parent, instead of
            // keeping its world position.
            _currentWeaponUi = Instantiate(compNew.UiPrefab, transform, false);
        }
    }
}
