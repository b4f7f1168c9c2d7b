/*
 * Links a PlayMakerFSM on the same object to the cards it spawns. SpawnCard creates cards in
 * CardContainer, gives each a back-reference and records it. The Notify methods forward panel
 * initialize, startup and recovery to every recorded card. The Handle methods turn card and
 * toolbar callbacks into named FSM events. RefreshContent rebuilds everything in order:
 * BeforeClean, destroy the children, clear the list, send INITIALIZE, then initialize whatever
 * cards are recorded by then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

public class PanelFsmHelper : MonoBehaviour, IHyPanel
{
    public Transform CardContainer;
    public UnityEvent BeforeClean;

    /// <summary>
    /// Set by HandleCardPay before the CARD PAY event, so FSM actions handling that event can read
    /// which card was paid.
    /// </summary>
    public CardFsmHelper CurrentCard { get; private set; }

    private PlayMakerFSM _panelFsm;
    private FriendPanel _friendPanel;
    /// <summary>
    /// Holds only the cards added through SpawnCard; RefreshContent clears it together with the
    /// container's children.
    /// </summary>
    private readonly List<CardFsmHelper> _cardHelpers = new List<CardFsmHelper>();

    void Awake()
    {
        TryGetComponent(out _panelFsm);
        TryGetComponent(out _friendPanel);
    }

    public void PanelCeremonyStartup()
    {
        // Hiding is blocked before the pause starts, so the panel stays up for the whole ceremony.
        _friendPanel.SetIgnoreHide(true);
        MomentController.Instance.CeremonyPauseStart();
        NotifyPanelStartup();
    }

    public void PanelCeremonyRecovery()
    {
        _friendPanel.SetIgnoreHide(false);
        NotifyPanelRecovery();
        // The pause ends only after the cards have been told to recover.
        MomentController.Instance.CeremonyPauseEnd();
        if (BattleLogic.Instance.HuangLaoBing.FriendChecker.CurrentFriendPanel != _friendPanel)
        {
            _friendPanel.ToFadeOutState();
        }
    }

    public void RefreshContent()
    {
        BeforeClean.Invoke();
        GameObjectUtil.DestroyChildren(CardContainer, null);
        // The list is cleared along with the children, so later notifications never reach cards
        // from before the refresh.
        _cardHelpers.Clear();
        HandlePanelInitialize();
        // Runs after INITIALIZE, so it reaches only cards spawned by the time SendEvent returns.
        NotifyCardsInitialize();
    }

    public void NotifyCardsInitialize()
    {
        foreach (CardFsmHelper helper in _cardHelpers)
        {
            helper.HandleInitialize();
        }
    }

    public void BeforeShowPanel()
    {
    }

    public void NotifyPanelStartup()
    {
        foreach (CardFsmHelper helper in _cardHelpers)
        {
            helper.HandlePanelStartup();
        }
    }

    public void NotifyPanelRecovery()
    {
        foreach (CardFsmHelper helper in _cardHelpers)
        {
            helper.HandlePanelRecovery();
        }
    }

    public void HandlePanelInitialize()
    {
        _panelFsm.SendEvent("INITIALIZE");
    }

    public void HandleCardPay(CardFsmHelper cardHelper)
    {
        CurrentCard = cardHelper;
        _panelFsm.SendEvent("CARD PAY");
    }

    public void HandleCardStartupCompleted()
    {
        _panelFsm.SendEvent("CARD STARTUP COMPLETED");
    }

    public void HandleCardRecoveryCompleted()
    {
        _panelFsm.SendEvent("CARD RECOVERY COMPLETED");
    }

    public void HandleToolbarStart()
    {
        _panelFsm.SendEvent("TOOLBAR EXECUTE");
    }

    public void HandleToolbarEnd()
    {
        _panelFsm.SendEvent("TOOLBAR END");
    }

    public GameObject SpawnCard(GameObject cardPrefab)
    {
        GameObject cardGo = Instantiate(cardPrefab, CardContainer);
        CardFsmHelper cardHelper = cardGo.GetComponent<CardFsmHelper>();
        // The back-reference is set before the card is recorded, so the card can report back to
        // this panel.
        cardHelper.PanelHelper = this;
        _cardHelpers.Add(cardHelper);
        return cardGo;
    }

    public IEnumerable<CardFsmHelper> GetCards()
    {
        // Returns the internal list itself, not a copy.
        return _cardHelpers;
    }
}
