/*
 * Switches the gate panel between a directory page, where a run is picked, and a level page for
 * that run. Awake caches the main camera and both pages' canvas groups, then subscribes to each
 * page's event, and Start shows only the directory. Picking a run initializes it and builds the
 * level page. A coroutine then fades the directory out, opens the lobby door and fades the level
 * page in. Returning destroys the run, stops the heat system and plays the reverse, with the door
 * closing. A flag held for the whole coroutine makes both handlers ignore events while a switch is
 * under way.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;
using System.Collections;

public class GatePanel : MonoBehaviour, IHyPanel
{
    public LevelPaper LevelPaper;
    public DirectoryPaper DirectoryPaper;

    private Camera _camera;
    private CanvasGroup _levelPaperCanvasGroup;
    private CanvasGroup _directoryPaperCanvasGroup;
    private bool _isChangingPaper = false;

    public void Awake()
    {
        _camera = CameraManager.Instance.MainCam;

        _levelPaperCanvasGroup = LevelPaper.GetComponent<CanvasGroup>();
        _directoryPaperCanvasGroup = DirectoryPaper.GetComponent<CanvasGroup>();
        DirectoryPaper.OnFinish += OnDirectoryPaperFinish;
        LevelPaper.OnReturn += OnLevelPaperReturn;
    }

    private void Start()
    {
        LevelPaper.gameObject.SetActive(false);
        DirectoryPaper.gameObject.SetActive(true);
    }

    private void OnDirectoryPaperFinish(HyRun selectedRun)
    {
        if (_isChangingPaper)
        {
            return;
        }

        RunManager.Instance.InitRun(selectedRun);
        // The level content is built here, before any fading, so it is ready when the page is
        // activated after the door opens.
        LevelPaper.SetupLevelContent();
        StartCoroutine(ChangePaper_Co(false, selectedRun));
    }

    private void OnLevelPaperReturn()
    {
        if (_isChangingPaper)
        {
            return;
        }

        RunManager.Instance.DestroyRun();
        HeatSystem.Instance.Running = false;
        StartCoroutine(ChangePaper_Co(true, null));
    }

    public void RefreshContent()
    {
        DirectoryPaper.gameObject.SetActive(true);
        _directoryPaperCanvasGroup.alpha = 1;
        LevelPaper.gameObject.SetActive(false);
        _levelPaperCanvasGroup.alpha = 0;

        DirectoryPaper.SetupDirectoryContent();
    }

    /// <summary>
    /// True goes back to the directory and false goes to the level page; selectedRun is used only
    /// on the level branch, where it is handed to the door. Timing runs a 0.5 s fade out, then a
    /// 0.2 s wait for the door to close or 0.4 s for it to open, then a 0.5 s fade in. The fade in
    /// is not awaited, so the flag clears as that fade starts.
    /// </summary>
    private IEnumerator ChangePaper_Co(bool toDirectoryOrToLevel, HyRun selectedRun)
    {
        _isChangingPaper = true;
        var stageComponentLobby = BattleLogic.Instance.TryGetLobbyOnCurrentState();
        var lobbyGate = stageComponentLobby.LobbyGate;

        if (toDirectoryOrToLevel)
        {
            WbtDOTween.DOFade(ScaleType.General, _levelPaperCanvasGroup, 0, 0.5f);
            yield return WbtTree.WaitForSeconds(0.5f, ScaleType.General);

            LevelPaper.gameObject.SetActive(false);
            // Alpha is zeroed before the page is activated so it fades in from invisible instead
            // of appearing at its last alpha.
            _directoryPaperCanvasGroup.alpha = 0;

            lobbyGate.CloseTheDoor();
            yield return WbtTree.WaitForSeconds(0.2f, ScaleType.General);

            DirectoryPaper.gameObject.SetActive(true);
            WbtDOTween.DOFade(ScaleType.General, _directoryPaperCanvasGroup, 1, 0.5f);
            DirectoryPaper.ResetIgnoreClick();
        }
        else
        {
            WbtDOTween.DOFade(ScaleType.General, _directoryPaperCanvasGroup, 0, 0.5f);
            yield return WbtTree.WaitForSeconds(0.5f, ScaleType.General);

            DirectoryPaper.gameObject.SetActive(false);
            _levelPaperCanvasGroup.alpha = 0;

            lobbyGate.OpenTheDoor(selectedRun);
            yield return WbtTree.WaitForSeconds(0.4f, ScaleType.General);

            LevelPaper.gameObject.SetActive(true);
            WbtDOTween.DOFade(ScaleType.General, _levelPaperCanvasGroup, 1, 0.5f);
        }
        _isChangingPaper = false;
    }

    public void BeforeShowPanel()
    {
        DirectoryPaper.ResetIgnoreClick();
    }
}
