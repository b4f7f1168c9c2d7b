/*
 * Runs the system tab of the escape menu: buttons open the language, options, about, misery and
 * wiki panels, and retry or main menu takes two clicks. The first click arms a confirmation flag
 * and shows a pulsing question mark over the clicked button. A second click on the same button
 * saves the current data and restarts through BootLogic. Opening any panel, or re-enabling the
 * tab, disarms both flags and hides the mark. Show toggles the GameObject and plays a UI sound
 * when showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;
using AlraroWrapper;

public class EscMenuTabSystem : MonoBehaviour
{
    public Button WikiButton;
    public Button LanguageButton;
    public Button OptionsButton;
    public Button AboutButton;
    public Button MiseryButton;
    public Button RetryButton;
    public Button MainMenuButton;

    [FormerlySerializedAs("MainMenuButtonQuestionMark")]
    public GameObject QuestionMark;

    public LanguagePanel LanguagePanel;
    public OptionsPanel OptionsPanel;
    public ModalWindow AboutPanel;
    public ModalWindow MiseryPanel;
    public ModalWindow WikiPanel;

    private void Awake()
    {
        // The tab starts hidden, and the button listeners stay attached while it is inactive.
        gameObject.SetActive(false);
        WikiButton.onClick.AddListener(OnClickWikiButton);
        LanguageButton.onClick.AddListener(OnClickLanguageButton);
        OptionsButton.onClick.AddListener(OnClickOptionsButton);
        RetryButton.onClick.AddListener(OnClickRetryButton);
        MainMenuButton.onClick.AddListener(OnClickMainMenuButton);
        AboutButton.onClick.AddListener(OnClickAboutButton);
        MiseryButton.onClick.AddListener(OnClickMiseryButton);
    }

    /// <summary>
    /// Each time the tab becomes active, pending confirmations are cleared, so an armed button does
    /// not carry over a close and reopen.
    /// </summary>
    private void OnEnable()
    {
        ResetQuestionMark();
    }

    private void OnClickLanguageButton()
    {
        LanguagePanel.Show(true);
        ResetQuestionMark();
    }

    private void OnClickOptionsButton()
    {
        OptionsPanel.Show(true);
        ResetQuestionMark();
    }

    private void OnClickAboutButton()
    {
        AboutPanel.ShowModal();
        ResetQuestionMark();
    }

    private void OnClickMiseryButton()
    {
        MiseryPanel.ShowModal();
        ResetQuestionMark();
    }

    private void OnClickWikiButton()
    {
        WikiPanel.ShowModal();
        ResetQuestionMark();
    }

    /// <summary>
    /// At most one of these flags is true at a time, because each restart handler clears the other
    /// flag first.
    /// </summary>
    private bool _retryConfirm;
    private bool _mainMenuConfirm;
    private void OnClickRetryButton()
    {
        // Clearing the other flag means that after arming main menu, retry still needs two clicks
        // of its own.
        _mainMenuConfirm = false;
        if (_retryConfirm)
        {
            // Data is saved before the restart so progress is kept; the retry path passes true to
            // Restart and the main menu path passes false.
            HySaveSystem.Instance.SaveCurrentData();
            BootLogic.Instance.Restart(true, BootLogic.RestartReasonEnum.ClickRetry);
        }
        else
        {
            _retryConfirm = true;
            QuestionMark.SetActive(true);
            // Killing existing tweens and resetting the scale stops a second infinite loop from
            // stacking when arming switches from one button to the other.
            DOTween.Kill(QuestionMark.transform);
            QuestionMark.transform.localScale = Vector3.one;
            // A loop count of -1 with Yoyo pulses the scale between 1 and 1.25 indefinitely, 0.25
            // seconds each way.
            WbtDOTween.DOScale(WbtTree.ScaleType.Pause, QuestionMark.transform, Vector3.one * 1.25f, 0.25f).SetLoops(-1, LoopType.Yoyo);
            QuestionMark.transform.position = RetryButton.transform.position;
        }
        
        // The sound plays on both the arming click and the confirming click.
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
    }

    private void OnClickMainMenuButton()
    {
        // Mirrors the retry handler: it clears the retry flag, and needs two consecutive clicks
        // before it restarts.
        _retryConfirm = false;
        if (_mainMenuConfirm)
        {
            HySaveSystem.Instance.SaveCurrentData();
            BootLogic.Instance.Restart(false, BootLogic.RestartReasonEnum.ClickMainMenu);
        }
        else
        {
            _mainMenuConfirm = true;
            QuestionMark.SetActive(true);
            DOTween.Kill(QuestionMark.transform);
            QuestionMark.transform.localScale = Vector3.one;
            WbtDOTween.DOScale(WbtTree.ScaleType.Pause, QuestionMark.transform, Vector3.one * 1.25f, 0.25f).SetLoops(-1, LoopType.Yoyo);
            QuestionMark.transform.position = MainMenuButton.transform.position;
        }
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
    }

    private void ResetQuestionMark()
    {
        _retryConfirm = false;
        _mainMenuConfirm = false;
        QuestionMark.SetActive(false);
    }

    public void Show(bool show)
    {
        if (show)
            HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);

        if (gameObject.activeSelf == show) // skip repeatedly setting; otherwise, the animation won't work
            return;
        
        gameObject.SetActive(show);
    }
}
