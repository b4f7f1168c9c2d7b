using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The element vendor (FriendType.ElementMan, beside an element node): its figure and an
        /// ElementPanel that deals an upgrade card for each element the hero's perks belong to; a
        /// paid card raises the element's level by one in ElementSystem, whose one element (lightning)
        /// is set here.
        /// </summary>
        static void FillElement(GameObject systems)
        {
            systems.GetComponent<ElementSystem>().AllElements = new[] { Resources.Load<StaticDataElement>("StaticDataElement/StaticDataElement_Lightning") };
            var friend = systems.GetComponent<FriendManager>().FriendElementPrefab;
            friend.FriendPawnPrefab = BuildPawn("Element");
            var go = BuildPanel("Element");
            go.AddComponent<ElementPanel>().ElementCardPrefab = BuildElementCard();
            AddCardPanelFsm(go, o => o.GetComponent<ElementPanel>().RefreshCards(), o => o.GetComponent<ElementPanel>().HandleCardLogic());
            friend.FriendPanelPrefab = go;
        }

        /// <summary>An element card: its texts, a "Buy" button and its reroll (Buy_KEY, Reroll_KEY once dealt) and the sale FSM.</summary>
        static GameObject BuildElementCard()
        {
            var go = Prefab("ElementCard");
            go.AddComponent<RectTransform>();
            go.AddComponent<PlayMakerFSM>();
            go.AddComponent<CardFsmHelper>();
            var card = Build.AddFilled<ElementCard>(go);
            card.DescTemplate = "{0}: {1} > {2}";
            UnityEventTools.AddPersistentListener(Build.Button("Buy", go.transform).onClick, card.TryPurchaseWithHuangBi);
            AddCardToolbar<CardRerollElement>(go);
            AddSaleCardFsm(go, o =>
            {
                var c = o.GetComponent<ElementCard>();
                c.Refresh();
                string key = c.Element.name.Substring(c.Element.name.LastIndexOf('_') + 1);
                o.transform.Find("Buy").name = "Buy_" + key;
                NameReroll(o, key);
            });
            return go;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// The lightning element (levels 0–3 adding 0, 100, 200, 300 to the lightning damage; an
        /// upgrade 20 coins) and the item perk that brings it (Uni_Lj, 10 coins).
        /// </summary>
        static void RegisterElements()
        {
            var element = Asset<StaticDataElement>("StaticDataElement", "Lightning");
            element.TitleKey = "element_Lightning";
            element.AttributeToBeModify = DataStoreAttributeAsset(StaticDataPkAttribute.DamageLightning);
            element.DamageAmount = new[] { 0, 100, 200, 300 };
            element.Price = 20;
            Item(StaticDataPkPerk.Uni_Lj, 10).BelongsToElement = element;
        }
    }
}
