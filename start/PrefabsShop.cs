using System;
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// A PlayMaker action of the vendors' FSMs: runs one call on the FSM's owner, then finishes.
    /// </summary>
    public class FsmDo : FsmStateAction
    {
        public Action<GameObject> Run;

        public override void OnEnter()
        {
            Run(Owner);
            Finish();
        }
    }

    /// <summary>A PlayMaker wait: finishes after this many seconds of unscaled frames.</summary>
    public class FsmWaitSeconds : FsmStateAction
    {
        public float Seconds;
        float _elapsed;

        public override void OnEnter() => _elapsed = 0;

        public override void OnUpdate()
        {
            _elapsed += Time.unscaledDeltaTime;
            if (_elapsed >= Seconds)
            {
                Finish();
            }
        }
    }

    public static partial class Prefabs
    {
        static FsmDo Do(Action<GameObject> run) => FsmStateAction.Create<FsmDo>(a => a.Run = run);

        /// <summary>
        /// A vendor's figure (a pawn with its presentation, art blank).
        /// </summary>
        static GameObject BuildPawn(string name)
        {
            var go = Prefab(name + "Pawn");
            go.AddComponent<FriendPawn>();
            var presentation = Build.Child<FriendPawnPresentation>("Presentation", go.transform);
            presentation.Animators = new Animator[0];
            return go;
        }

        /// <summary>
        /// A vendor's panel: the trigger the hero's FriendChecker finds (a body with a box on the
        /// friend panel trigger layer), FriendPanel with its bubble and panel groups, the card
        /// container and PanelFsmHelper with its FSM; the caller adds the vendor's own panel script.
        /// </summary>
        static GameObject BuildPanel(string name)
        {
            var go = Prefab(name + "Panel");
            go.layer = HyLayer.Layer_FriendPanelTrigger;
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
            go.AddComponent<PlayMakerFSM>();
            var panel = go.AddComponent<FriendPanel>();
            panel.BubbleCg = Build.Group("Bubble", go.transform);
            panel.BubbleCg.gameObject.AddComponent<RectTransform>();
            panel.PanelCg = Build.Group(name + "Cards", go.transform);
            panel.PanelBlack = Build.Go("PanelBlack", go.transform);
            panel.OnBeforeShow = new UnityEngine.Events.UnityEvent();
            var helper = go.AddComponent<PanelFsmHelper>();
            helper.CardContainer = Build.Go("CardContainer", panel.PanelCg.transform).transform;
            helper.BeforeClean = new UnityEngine.Events.UnityEvent();
            var ceremony = go.AddComponent<CeremonyClickCardTool>();
            ceremony.PanelCanvasGroup = panel.PanelCg;
            ceremony.MaskCanvasGroup = Build.Group("Mask", go.transform, false);
            return go;
        }

        /// <summary>
        /// A card's reroll, the game's CardToolbar: its "Reroll" button (UnsatisfactoryRoot, shown while
        /// the Unsatisfactory long bar is raised and a charge is held, hidden after one reroll) and the
        /// five CardReroll parts, of which only the card kind's T is active, so the toolbar gives the
        /// button to it. The card itself is the Selectable whose interactability the toolbar reads.
        /// </summary>
        static void AddCardToolbar<T>(GameObject card) where T : MonoBehaviour
        {
            card.AddComponent<Selectable>();
            var toolbar = Build.Child<CardToolbar>("Toolbar", card.transform);
            toolbar.UnsatisfactoryRoot = Build.Button("Reroll", toolbar.transform).gameObject;
            TPart Part<TPart>() where TPart : MonoBehaviour => Build.Child<TPart>(typeof(TPart).Name, toolbar.transform, typeof(TPart) == typeof(T));
            toolbar.Perk = Part<CardRerollPerk>();
            toolbar.Element = Part<CardRerollElement>();
            toolbar.Drug = Part<CardRerollDrug>();
            toolbar.Item = Part<CardRerollItem>();
            toolbar.Pick = Part<CardRerollPick>();
        }

        /// <summary>Names a dealt card's reroll button Reroll_KEY, for the start's click command.</summary>
        static void NameReroll(GameObject card, string key) => card.GetComponentInChildren<CardToolbar>().UnsatisfactoryRoot.name = "Reroll_" + key;

        /// <summary>
        /// A perk card: PerkCard's texts and icons, CardFsmHelper with the card FSM, the tweener the
        /// reroll shakes, a "Buy" button (coins), a "Beg" button (shame) and the reroll of kind T
        /// (CardRerollItem on the item shop's cards, whose panel draws the next perk, CardRerollPerk on
        /// the cards whose panel hands them their Deck). The card FSM refreshes on INITIALIZE (and names
        /// its buttons after the perk, Buy_KEY / Beg_KEY / Reroll_KEY, for the start's click command); on
        /// PAY it tells the panel, waits out its stamp and completes.
        /// </summary>
        static GameObject BuildPerkCard<T>(string name) where T : MonoBehaviour
        {
            var go = Prefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<PlayMakerFSM>();
            go.AddComponent<CardFsmHelper>();
            var card = Build.AddFilled<PerkCard>(go);
            card.ReplaceIconPrefab = Build.Image("ReplaceIcon", go.transform, false);
            Build.AddFilled<CardTweener>(go);
            var buy = Build.Button("Buy", go.transform);
            UnityEventTools.AddPersistentListener(buy.onClick, card.TryPurchaseWithHuangBi);
            // Begging: the card's price taken in shame (JiongSystem) in place of coins.
            UnityEventTools.AddPersistentListener(Build.Button("Beg", go.transform).onClick, card.TryPurchaseWithFace);
            AddCardToolbar<T>(go);

            AddSaleCardFsm(go, o =>
            {
                var c = o.GetComponent<PerkCard>();
                c.Refresh();
                o.transform.Find("Buy").name = "Buy_" + c.Perk.PerkKey;
                NameReroll(o, c.Perk.PerkKey);
                o.transform.Find("Beg").name = "Beg_" + c.Perk.PerkKey;
            });
            return go;
        }

        /// <summary>
        /// The item shop's vendor (FriendManager's weapon slot, FriendType.ItemMan): its figure and its
        /// panel, a PurchaseItemPanel that deals three item cards. The panel FSM deals on INITIALIZE,
        /// holds the ceremony while a card pays and acquires the card's perk when it completes.
        /// </summary>
        static void FillItemShop(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("ItemShop");
            var go = BuildPanel("ItemShop");
            var shop = go.AddComponent<PurchaseItemPanel>();
            shop.CardPrefab = BuildPerkCard<CardRerollItem>("ItemCard");
            UnityEventTools.AddPersistentListener(go.GetComponent<PanelFsmHelper>().BeforeClean, shop.BeforeCleanPreviousCards);
            AddPerkPanelFsm(go, o => o.GetComponent<PurchaseItemPanel>().RefreshCards(), o => o.GetComponent<PurchaseItemPanel>().CurrentPerk);
            AddDropItemPanel(go);
            friend.FriendPanelPrefab = go;
        }

        /// <summary>
        /// The tavern's vendor (the lobby's main vendor): its figure and its panel, a TavernPanel
        /// that deals one perk card for each hero of the confirmed group, with the same FSMs.
        /// </summary>
        static void FillTavern(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Tavern");
            var go = BuildPanel("Tavern");
            go.AddComponent<TavernPanel>().CardPrefab = BuildPerkCard<CardRerollPerk>("TavernCard");
            AddPerkPanelFsm(go, o => o.GetComponent<TavernPanel>().RefreshCards(), o => o.GetComponent<TavernPanel>().CurrentPerk);
            friend.FriendPanelPrefab = go;
        }

        static void AddPerkPanelFsm(GameObject go, Action<GameObject> deal, Func<GameObject, StaticDataPerk> currentPerk)
            => AddCardPanelFsm(go, deal, o => PerkSystem.Instance.AcquirePerk(currentPerk(o)));

        /// <summary>
        /// A vendor panel's FSM: deals on INITIALIZE, holds the ceremony while a card pays and, when
        /// the card completes, runs the vendor's own handling and recovers.
        /// </summary>
        static void AddCardPanelFsm(GameObject go, Action<GameObject> deal, Action<GameObject> complete)
        {
            var fsm = go.GetComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Deal", Do(deal));
            fsm.AddState("Ceremony", Do(o => o.GetComponent<PanelFsmHelper>().PanelCeremonyStartup()));
            fsm.AddState("Acquire", Do(o =>
            {
                complete(o);
                o.GetComponent<PanelFsmHelper>().PanelCeremonyRecovery();
            }));
            foreach (var state in new[] { "Deal", "Ceremony", "Acquire" })
            {
                fsm.AddTransition(state, "FINISHED", "Idle");
            }
            fsm.AddGlobalTransition("INITIALIZE", "Deal");
            fsm.AddGlobalTransition("CARD PAY", "Ceremony");
            fsm.AddGlobalTransition("CARD STARTUP COMPLETED", "Acquire");
        }
    }
}
