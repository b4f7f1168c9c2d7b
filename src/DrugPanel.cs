/*
 * Spawns drug cards through the PanelFsmHelper and hands each card its archetype. CurrentDrug
 * reads the rolled logic of whichever card the helper holds as current.
 */
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class DrugPanel : MonoBehaviour
{
    public GameObject CardPrefab;
    public StaticDataDrugArchetype[] DrugArchetypes;

    private PanelFsmHelper _panelHelper;

    public RlDrug CurrentDrug => _panelHelper.CurrentCard.GetComponent<DrugCard>().RuntimeLogic;


    private void Awake()
    {
        TryGetComponent(out _panelHelper);
    }


    public void RefreshCards()
    {
        // 药剂的牌都是 3 个三个摆在桌面上
        var arch = DrugArchetypes.Take(3);
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice, true))
        {
            // When the Bad_Nochoice combat event is active, only one archetype, picked at random,
            // is shown.
            arch = DrugArchetypes.OrderBy(_ => Random.value).Take(1);
        }

        foreach (StaticDataDrugArchetype drugArch in arch)
        {
            GameObject go = _panelHelper.SpawnCard(CardPrefab);
            DrugCard drugCard = go.GetComponent<DrugCard>();
            drugCard.DrugArchetype = drugArch;
        }
    }
}
