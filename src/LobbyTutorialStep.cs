/*
 * One checklist entry. Setup attaches it to a step's event channel and resets it to unchecked. The
 * first trigger while Active checks it off with strike-through, a colour change and a scale pop.
 * It then plays a sound and raises the finish-step event that LobbyTutorial counts.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO;

public class LobbyTutorialStep : MonoBehaviour
{
    public TextMeshProUGUI Tmp;

    public CanvasGroup CanvasGroup;

    public Toggle Toggle;

    private EventChannelSO _eventSO;

    private bool _finish;

    public bool Finish => _finish;

    public Color TextColorOn = Color.white;

    public Color TextColorOff = Color.white;

    /// <summary>
    /// Set by LobbyTutorial from its Tab state. Triggers that arrive while this is false are
    /// ignored and do not count.
    /// </summary>
    public bool Active;

    private LobbyTutorial.Step _step;

    private void OnDestroy()
    {
        transform.DOKill();
        CanvasGroup.DOKill();
        _eventSO.RemoveListener(OnEventChannelTriggered);
    }

    public void Setup(LobbyTutorial.Step step)
    {
        SetState(false);
        _step = step;
        // Removes the previous channel's listener, so an entry that is set up again reacts to only
        // one channel.
        if (_eventSO != null)
        {
            _eventSO.RemoveListener(OnEventChannelTriggered);
        }
        _eventSO = step.EventSO;
        _eventSO.AddListener(OnEventChannelTriggered);
        _finish = false;
        Active = false;
    }

    public void RefreshText()
    {
        // With an input action set, the action's display name is passed into the localized text,
        // so RefreshText must run again after a rebind.
        if (_step.InputAction)
        {
            var action = _step.InputAction.action;
            var actionName = HyInputManager.Instance.GetActionName(action);
            LocalizationManager.Apply(Tmp, _step.LocalizationKey, actionName);
        }
        else
        {
            LocalizationManager.Apply(Tmp, _step.LocalizationKey);
        }
    }

    private void OnEventChannelTriggered(EventChannelSO eventChannelSO)
    {
        if (!Active)
        {
            return;
        }

        // An entry finishes only once; later triggers neither replay the effects nor raise the
        // event again.
        if (_finish)
        {
            return;
        }

        SetState(true);
        TweenAnimationScale();

        _finish = true;

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_LOBBYTUTORIAL);

        EventChannelBus.Instance.EventChannelLib.OnTutorialFinishStep.Trigger();
    }

    private void SetState(bool on)
    {
        Toggle.isOn = on;
        Tmp.fontStyle = on ? FontStyles.Strikethrough : FontStyles.Normal;
        Tmp.color = on ? TextColorOn : TextColorOff;
    }

    private void TweenAnimationScale()
    {
        var trans = transform;
        // The entry starts at 1.33 scale and shrinks to 1 over 0.33 with a cubic ease-in.
        trans.localScale = Vector3.one * 1.33f;

        WbtDOTween.DOScale(WbtTree.ScaleType.General, trans, Vector3.one, 0.33f).SetEase(Ease.InCubic);
    }
}
