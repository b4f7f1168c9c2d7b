/*
 * Connects a PlayMaker FSM on the same GameObject to a PanelFsmHelper. Handle methods send named
 * events into the FSM; Notify methods pass card progress on to PanelHelper. A pay action stored by
 * either HandlePay method runs once at startup completion.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

[HideMonoScript]
public class CardFsmHelper : MonoBehaviour
{
    /// <summary>
    /// Not serialized, so it must be assigned in code before any Notify method is called.
    /// </summary>
    [NonSerialized] public PanelFsmHelper PanelHelper;

    PlayMakerFSM _cardFsm;
    private Action _pay;
    private void Awake()
    {
        TryGetComponent(out _cardFsm);
    }

    public void NotifyCardPay()
    {
        PanelHelper.HandleCardPay(this);
    }

    public void NotifyCardStartupCompleted()
    {
        PanelHelper.HandleCardStartupCompleted();
        // Needs a pay action stored by HandlePayFace or HandlePayHuangBi since the last call; it
        // is cleared after one use.
        _pay();
        _pay = null;
    }

    public void NotifyCardRecoveryCompleted()
    {
        PanelHelper.HandleCardRecoveryCompleted();
    }

    public void NotifyToolbarStart()
    {
        PanelHelper.HandleToolbarStart();
    }

    public void NotifyToolbarEnd()
    {
        PanelHelper.HandleToolbarEnd();
    }

    public void HandleInitialize()
    {
        _cardFsm.SendEvent("INITIALIZE");
    }

    public void HandleSelected()
    {
        _cardFsm.SendEvent("SELECTED");
    }

    public void HandleDeselected()
    {
        _cardFsm.SendEvent("DESELECTED");
    }

    public void HandlePanelStartup()
    {
        _cardFsm.SendEvent("PANEL STARTUP");
    }

    public void HandlePanelRecovery()
    {
        _cardFsm.SendEvent("PANEL RECOVERY");
    }

    public void HandlePayFace(Action pay)
    {
        _cardFsm.SendEvent("PAY FACE");
        _pay = pay;
    }

    public void HandlePayHuangBi(Action pay)
    {
        _cardFsm.SendEvent("PAY HUANG BI");
        _pay = pay;
    }
}
