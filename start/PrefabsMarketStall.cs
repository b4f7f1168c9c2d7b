using System;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// A sold card's FSM: INITIALIZE runs init (which shows the card and names its buttons);
        /// a payment (coins or face) tells the panel, waits out the stamp and completes the card.
        /// </summary>
        static void AddSaleCardFsm(GameObject card, Action<GameObject> init)
        {
            var fsm = card.GetComponent<PlayMakerFSM>() ?? card.AddComponent<PlayMakerFSM>();
            fsm.AddState("Wait");
            fsm.AddState("Init", Do(init));
            fsm.AddTransition("Init", "FINISHED", "Wait");
            fsm.AddState("Pay", Do(o => o.GetComponent<CardFsmHelper>().NotifyCardPay()),
                FsmStateAction.Create<FsmWaitSeconds>(a => a.Seconds = 0.3f));
            fsm.AddState("Sold", Do(o =>
            {
                o.GetComponent<CardFsmHelper>().NotifyCardStartupCompleted();
                o.SetActive(false);
            }));
            fsm.AddTransition("Pay", "FINISHED", "Sold");
            fsm.AddGlobalTransition("INITIALIZE", "Init");
            fsm.AddGlobalTransition("PAY HUANG BI", "Pay");
            fsm.AddGlobalTransition("PAY FACE", "Pay");
        }

        /// <summary>
        /// The market stall (FriendType.MarketStallMan, beside a market stall node): its figure and a
        /// MarketStallPanel that deals two of the foods sold by vendors as PickCards; a paid food is
        /// eaten at once (its diarrhea added, its effect run).
        /// </summary>
        static void FillMarketStall(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("MarketStall");
            var go = BuildPanel("MarketStall");
            go.AddComponent<MarketStallPanel>().CardPrefab = BuildPickCard();
            AddCardPanelFsm(go, o => o.GetComponent<MarketStallPanel>().RefreshCards(), o => o.GetComponent<MarketStallPanel>().HandleChooseCard());
            friend.FriendPanelPrefab = go;
        }

        /// <summary>A food card: PickCard with its blackboard and texts, a "Buy" button and its reroll (Buy_KEY, Reroll_KEY once dealt).</summary>
        static GameObject BuildPickCard()
        {
            var go = Prefab("PickCard");
            go.AddComponent<RectTransform>();
            go.AddComponent<PlayMakerFSM>();
            var helper = go.AddComponent<CardFsmHelper>();
            var board = go.AddComponent<PickCardBlackBoard>();
            var card = Build.AddFilled<PickCard>(go);
            card.CardHelper = helper;
            card.BlackBoard = board;
            UnityEventTools.AddPersistentListener(Build.Button("Buy", go.transform).onClick, card.TryPurchaseWithHuangBi);
            AddCardToolbar<CardRerollPick>(go);
            AddSaleCardFsm(go, o =>
            {
                o.GetComponent<PickCard>().Refresh();
                string key = o.GetComponent<PickCardBlackBoard>().Pick.PickKey;
                o.transform.Find("Buy").name = "Buy_" + key;
                NameReroll(o, key);
            });
            return go;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// The foods the market stall sells, which the wiki's food tab lists (each with its Consume_
        /// quest): a Food_Bbb (5 coins, restores 50 hp, 30 diarrhea) and a Food_Hall the player cannot
        /// pay (999 coins).
        /// </summary>
        static void RegisterMarketFoods()
        {
            foreach (var (id, price, heal, diarrhea) in new[] { (StaticDataPkPick.Food_Bbb, 5, 50, 30), (StaticDataPkPick.Food_Hall, 999, 500, 60) })
            {
                string key = KeyOf(typeof(StaticDataPkPick), id);
                var food = Asset<StaticDataPick>("StaticDataPick", key);
                food.Id = id;
                food.PickKey = key;
                food.Type = global::PickType.Food;
                food.TitleKey = "pick_" + key;
                food.SellInFriend = true;
                food.Price = price;
                food.DiarrheaValue = diarrhea;
                food.SfxOnConsume = new AK.Wwise.Event();
                var logic = Prefabs.Blank("PickLogic_" + key);
                var restore = logic.AddComponent<RlRestoreHlbHp>();
                restore.RestorationAmount = heal;
                Prefabs.OnPickConsumed(logic, restore.Execute);
                food.RuntimeLogic = logic;
            }
        }
    }
}
