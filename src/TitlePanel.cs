/*
 * Runs the title screen. Awake hides it and makes it transparent, and Show makes it visible with a
 * pulsing prompt. While in the Default state, a Space press checks the save system before
 * starting: a boot failure opens the notice modal, and an invalid current slot opens the save
 * panel. Otherwise the buttons are locked, a sound plays, the prompt grows and fades over 0.2
 * seconds, and then the callback given to Show runs. Outside callers move the panel on with
 * FadeOut, which fades the group over one second, invokes its callback and then deactivates the
 * root, and with SetFinish.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TitlePanel : MonoBehaviour
{
    public GameObject RootGo;
    public CanvasGroup CanvasGroup;
    public ModalWindow SavePanel;
    public ModalWindow UnableBootNotice;
    public TextMeshProUGUI Text;
    public TextMeshProUGUI Version;
    
    public TitleButtonController TitleButtonController;
    
    /// <summary>
    /// Set in Awake, so Instance exposes whichever panel woke last.
    /// </summary>
    private static TitlePanel _instance;
    public static TitlePanel Instance => _instance;

    /// <summary>
    /// Only Default accepts the Space key. Every other state ignores input, so a second press
    /// during the start animation cannot start the game again.
    /// </summary>
    private StateEnum _state;
    private Action _onStartGame;

    private void Awake()
    {
        _instance = this;
        CanvasGroup.alpha = 0f;
        RootGo.SetActive(false);
        Version.text = Application.version;
    }

    public void Update()
    {
        if (_state == StateEnum.Default &&
            TitleButtonController.AnyPanelShow() == false &&
            HyInputManager.GetKeyboardWasPressedThisFrame(UnityEngine.InputSystem.Key.Space))
        {
            if (HySaveSystem.Instance.IsBootable(out Exception failedReason) == false)
            {
                // deleteMeta is true here, so the notice adds the persistent data path, in two
                // languages, after the failure message.
                TriggerNotice(failedReason, true);
                return;
            }

            if (HySaveSystem.Instance.IsCurrentSlotValid() == false)
            {
                TriggerSavePanel();
                return;
            }

            TitleButtonController.Interactable = false;
            TriggerStartGame();
        }
    }

    public void TriggerNotice(Exception failedReason, bool deleteMeta)
    {
        var label = UnableBootNotice.GetComponent<ReferenceBlackBoard>().GetReference<TextMeshProUGUI>("MessageLabel");
        // A null reason shows a localized upgrade message through Apply instead of exception text.
        if (failedReason == null)
        {
            label.Apply("title_window_notice_upgrade");
        }
        else
        {
            label.text = failedReason.Message;
            if (deleteMeta)
            {
                label.text += "\n\nPlease delete all files in:\n" + Application.persistentDataPath +
                              "\n请手动删除这里的所有文件:\n" + Application.persistentDataPath;
            }
        }

        UnableBootNotice.ShowModal();
    }

    public void Show(Action onStartGame)
    {
        _state = StateEnum.Default;
        RootGo.SetActive(true);
        CanvasGroup.alpha = 1f;
        _onStartGame = onStartGame;

        // Both tweens loop forever (-1) with Yoyo. Alpha swings between its current value and 0.5,
        // and scale between its current value and 1.02, every half second until StartGame_Co kills
        // them.
        Text.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        Text.transform.DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        
        TitleButtonController.RefreshLunaNewYearButton();
    }

    private void TriggerStartGame()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_MISSION_COMPLETE_0, gameObject);
        _state = StateEnum.StartedGame;
        StartCoroutine(StartGame_Co());
    }

    private void TriggerSavePanel()
    {
        SavePanel.ShowModal();
    }

    private IEnumerator StartGame_Co()
    {
        // The looping tweens are killed first so they do not fight the exit tweens on the same
        // alpha and scale.
        Text.DOKill();
        Text.transform.DOKill();
        
        Text.transform.DOScale(Vector3.one * 2f, 0.2f).SetEase(Ease.OutCubic);
        Text.DOFade(0f, 0.2f);
        yield return new WaitForSeconds(0.2f);

        _onStartGame?.Invoke();
    }

    public void FadeOut(Action onFadeOutComplete)
    {
        _state = StateEnum.FadingOut;
        StartCoroutine(FadeOut_Co(onFadeOutComplete));
    }

    public void SetFinish()
    {
        _state = StateEnum.Finish;
    }

    private IEnumerator FadeOut_Co(Action onFadeOutComplete)
    {
        CanvasGroup.DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        
        onFadeOutComplete?.Invoke();
        // The root is hidden only after the callback, so the callback still runs while the panel
        // object is active.
        RootGo.SetActive(false);
    }
    
    private enum StateEnum
    {
        Default,
        StartedGame,
        FadingOut,
        Finish
    }
}
