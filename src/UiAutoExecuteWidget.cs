/*
 * Shows RootGo while the player holds any of the three Costume_Execute perks, tracking them
 * through PerkSystem's acquire and remove events. It hides RootGo again while the acquired perk's
 * RlCostumeExecute reports IsEnable.
 */
using EvroVel.Tool;
using UnityEngine;

/// <summary>
/// 自动执行
/// </summary>
public class UiAutoExecuteWidget : MonoBehaviour
{
    public GameObject RootGo;

    private RlCostumeExecute _rlCostumeExecute;

    private DG.Tweening.Tweener _shakeTween;

    private void Awake()
    {
        PerkSystem.Instance.OnAcquirePerk += OnAcquirePerk;
        PerkSystem.Instance.OnRemovePerk += OnRemovePerk;
        // Sets only the initial visibility: _rlCostumeExecute stays null until an acquire event
        // arrives, so Update does nothing for a perk held before Awake.
        var exist = PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Execute_1) || PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Execute_2) || PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Execute_3);
        RootGo.SetActive(exist);
    }

    private void Update()
    {
        // Unity's bool conversion also treats a destroyed component as absent.
        if(_rlCostumeExecute)
        {
            Utility.SetActive(RootGo, !_rlCostumeExecute.IsEnable);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the singleton's events from calling into this destroyed widget.
        PerkSystem.Instance.OnAcquirePerk -= OnAcquirePerk;
        PerkSystem.Instance.OnRemovePerk -= OnRemovePerk;
    }

    private void OnAcquirePerk(RuntimePerk obj)
    {
        if(obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_1 ||obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_2 || obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_3)
        {
            _rlCostumeExecute = obj.Object.GetComponent<RlCostumeExecute>();
            Utility.SetActive(RootGo, true);
        }
    }

    private void OnRemovePerk(RuntimePerk obj)
    {
        if(obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_1 ||obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_2 || obj.StaticData.Id == StaticDataPkPerk.Costume_Execute_3)
        {
            _rlCostumeExecute = null;
            Utility.SetActive(RootGo, false);
        }
    }
}
