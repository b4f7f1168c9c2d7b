using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The item shop's inventory row (DropItemPanel beside its PurchaseItemPanel): one
        /// InventoryItem per held item, its "Drop" button throwing the item away (the perk removed,
        /// its price taken off the shame meter, the shop no more offering it).
        /// </summary>
        static void AddDropItemPanel(GameObject shopPanel)
        {
            var drop = shopPanel.AddComponent<DropItemPanel>();
            var root = shopPanel.GetComponent<FriendPanel>().PanelCg.transform;
            drop.LayoutContainer = Build.Child<RectTransform>("Inventory", root);
            drop.ItemContainer = Build.Child<RectTransform>("Items", drop.LayoutContainer);

            var item = Prefab("InventoryItem");
            item.AddComponent<RectTransform>();
            var inventoryItem = item.AddComponent<InventoryItem>();
            inventoryItem.Button = Build.Button("Drop", item.transform);
            Build.Fill(inventoryItem);
            inventoryItem.OnClick = new UnityEngine.Events.UnityEvent<InventoryItem>();
            drop.ItemPrefab = item;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// The shame pick (StaticDataPkPick.Jiong) that a killed grunt may drop: collected, it adds
        /// 5 to the shame meter.
        /// </summary>
        static void RegisterJiongPick()
        {
            var pick = Asset<StaticDataPick>("StaticDataPick", "Jiong");
            pick.Id = StaticDataPkPick.Jiong;
            pick.PickKey = "Jiong";
            pick.Type = global::PickType.Drop;
            pick.TitleKey = "pick_Jiong";
            pick.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_Jiong");
            var change = logic.AddComponent<RlChangeJiong>();
            Prefabs.OnPickConsumed(logic, change.Execute);
            pick.RuntimeLogic = logic;
        }
    }
}
