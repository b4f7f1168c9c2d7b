/*
 * Mirrors the inventory's item slots as clickable UI items and lets the player throw items away.
 * BeforeShowPanel rebuilds everything from the slots. While the panel is enabled, the slots' add
 * and remove callbacks add or destroy single item objects, which are tracked in a dictionary keyed
 * by the perk's static data. Clicking an item drops it through the game systems and blacklists it
 * in the PurchaseItemPanel on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class DropItemPanel : MonoBehaviour, IHyPanel
{
    public GameObject ItemPrefab;
    public Transform ItemContainer;
    public Transform LayoutContainer;

    /// <summary>
    /// Keyed by static data, so a second runtime perk with the same static data replaces the first
    /// entry instead of adding a new one.
    /// </summary>
    private readonly Dictionary<StaticDataPerk, GameObject> _inventoryObjectByPerk = new();

    private InventorySystem _inventorySystem;
    private PurchaseItemPanel _purchaseItemPanel;


    private void Awake()
    {
        // The singleton is cached in Awake, so InventorySystem must have set its instance before
        // this panel wakes.
        _inventorySystem = InventorySystem.Instance;
        _purchaseItemPanel = GetComponent<PurchaseItemPanel>();
    }


    private void OnEnable()
    {
        // Subscribing only while enabled means slot changes made while the panel is disabled are
        // not mirrored until the next RefreshItems.
        _inventorySystem.ItemSlots.OnAdd += HandleAddItem;
        _inventorySystem.ItemSlots.OnRemove += HandleRemoveItem;
    }

    private void OnDisable()
    {
        _inventorySystem.ItemSlots.OnAdd -= HandleAddItem;
        _inventorySystem.ItemSlots.OnRemove -= HandleRemoveItem;
    }

    private void RefreshItems()
    {
        _inventoryObjectByPerk.Clear();
        GameObjectUtil.DestroyChildren(ItemContainer);

        foreach (Transform otherSlot in LayoutContainer)
        {
            // 左侧的那份子，默认是我放进去的，不用动它
            if (otherSlot == ItemContainer)
            {
                continue;
            }

            // 非我放进去的，我需要清理掉它
            Destroy(otherSlot.gameObject);
        }

        // 每次刷新，都需要把右侧的格子拉满
        RectTransform prefab = ItemPrefab.GetComponent<RectTransform>();
        for (int i = 0; i < _inventorySystem.ItemSlots.Capacity; i++)
        {
            // Creates one placeholder per slot of capacity, sized like the item prefab, so a
            // capacity of 6 gives six empty cells. SetParent keeps the world position here, so the
            // local scale is reset to one afterwards.
            GameObject emptySlot = new GameObject();
            emptySlot.transform.SetParent(LayoutContainer);
            emptySlot.transform.localScale = Vector3.one;
            RectTransform rectTransform = emptySlot.AddComponent<RectTransform>();
            rectTransform.sizeDelta = prefab.sizeDelta;
        }

        foreach (RuntimePerk perk in _inventorySystem.ItemSlots.GetAllEntries())
        {
            AddInventoryItem(perk);
        }
    }


    private void OnClickDropItem(InventoryItem item)
    {
        // This perk is never dropped; the click only plays a bark.
        if (item.Perk.Id == StaticDataPkPerk.Uni_Wotou)
        {
            // 扔出去的是“悲伤”
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_throw_misery");
            return;
        }

        BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_throw_item");
        JiongSystem.Instance.DropItem(item.Perk);
        PerkSystem.Instance.RemovePerk(item.Perk);
        InventorySystem.Instance.ItemSlots.Trim();
        _purchaseItemPanel.AddToBlacklist(item.Perk);
    }


    private void HandleAddItem(int slotIndex, RuntimePerk perk)
    {
        AddInventoryItem(perk);
    }

    private void HandleRemoveItem(int slotIndex, RuntimePerk perk)
    {
        RemoveInventoryItem(perk);
    }

    private void AddInventoryItem(RuntimePerk perk)
    {
        GameObject itemObj = Instantiate(ItemPrefab, ItemContainer);
        InventoryItem inventoryItem = itemObj.GetComponent<InventoryItem>();
        inventoryItem.Perk = perk.StaticData;
        inventoryItem.Refresh();
        inventoryItem.OnClick.AddListener(OnClickDropItem);

        _inventoryObjectByPerk[perk.StaticData] = itemObj;
    }

    private void RemoveInventoryItem(RuntimePerk perk)
    {
        // Expects the perk to have been added earlier. A static perk that is not in the dictionary
        // makes the indexer throw KeyNotFoundException.
        Destroy(_inventoryObjectByPerk[perk.StaticData]);
        _inventoryObjectByPerk.Remove(perk.StaticData);
    }


    #region IHyPanel 实现

    public void RefreshContent()
    {
    }

    public void BeforeShowPanel()
    {
        RefreshItems();
    }

    #endregion
}
