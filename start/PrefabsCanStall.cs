using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The can stall (FriendType.CanStallMan, beside a can stall node): its figure and a
        /// CanStallPanel that deals the cans as perk cards; a paid can fills a can slot, which the
        /// HUD's CanWidget shows.
        /// </summary>
        static void FillCanStall(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("CanStall");
            var go = BuildPanel("CanStall");
            go.AddComponent<CanStallPanel>().CardPrefab = BuildPerkCard<CardRerollPerk>("CanCard");
            AddCardPanelFsm(go, o => o.GetComponent<CanStallPanel>().RefreshCards(), o => o.GetComponent<CanStallPanel>().HandleChooseCard());
            friend.FriendPanelPrefab = go;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// The cans: Can_Jyzh (10 coins; drunk, it restores 100 hp) and a dear Can_Djjzh (999 coins),
        /// each with an icon for its slot.
        /// </summary>
        static void RegisterStallCans()
        {
            foreach (var (id, price) in new[] { (StaticDataPkPerk.Can_Jyzh, 10), (StaticDataPkPerk.Can_Djjzh, 999) })
            {
                var can = Perk(id, PerkType.Can);
                string key = can.PerkKey;
                can.Price = price;
                can.Icon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
                var logic = Prefabs.Blank("CanLogic_" + key);
                var events = logic.AddComponent<RlEventCan>();
                events.Check = new UnityEngine.Events.UnityEvent();
                events.Next = new UnityEngine.Events.UnityEvent();
                var restore = logic.AddComponent<RlRestoreHlbHp>();
                restore.RestorationAmount = 100;
                UnityEventTools.AddPersistentListener(events.Next, restore.Execute);
                can.RuntimeLogic = logic;
            }
        }
    }
}
