using UnityEditor.Events;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The exchange vendor (FriendType.ExchangeMan, beside a node with the exchange side type): its
        /// figure and an ExchangePanel that deals the item perks whose prerequisites the hero holds
        /// (the merge pairs: Uni_Z into Uni_Zyts, DzPassive into DzDz); a paid card takes the prerequisites and gives the
        /// result.
        /// </summary>
        static void FillExchange(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Exchange");
            var go = BuildPanel("Exchange");
            var exchange = go.AddComponent<ExchangePanel>();
            exchange.CardPrefab = BuildPerkCard<CardRerollPerk>("ExchangeCard");
            UnityEventTools.AddPersistentListener(go.GetComponent<PanelFsmHelper>().BeforeClean, exchange.BeforeCleanPreviousCards);
            AddCardPanelFsm(go, o => o.GetComponent<ExchangePanel>().RefreshCards(), o => o.GetComponent<ExchangePanel>().ExecuteExchange());
            friend.FriendPanelPrefab = go;
        }
    }
}
