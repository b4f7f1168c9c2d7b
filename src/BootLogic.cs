/*
 * Boot-time controller exposed through a static Instance. Its Start coroutine shows a loading
 * text, polls the platform helper every frame until it reports ready, then loads the 1Splash scene
 * and hides the boot UI once that scene arrives. Restart stops audio, tweens and battle coroutines
 * around a reload of 3Play and stores SkipTitle for later readers. ShowLoading fades a loading
 * canvas in or out over 0.25 seconds on the Pause time scale, then calls back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SeltaLor.EventChannelBus;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using ALRARO;
using ALRARO.VeldaRia;

public class BootLogic : MonoBehaviour
{
    static BootLogic _instance;
    public static BootLogic Instance => _instance;

    public GameObject BootCanvas;
    public TextMeshProUGUI BootText;
    public CanvasGroup LoadingCanvas;

    public bool SkipTitle { get; set; }
    
    void Awake()
    {
        _instance = this;
    }
    
    IEnumerator Start()
    {
        BootCanvas.gameObject.SetActive(true);
        BootText.gameObject.SetActive(true);
        BootText.text = "Loading...";
        
        //等待SteamManager完成
        while (true)
        {
            var platformState = HySteamHelper.Instacne.CheckPlatformReady();
            // A positive state means ready; zero shows the not-initialized message, any negative
            // value shows its code, and the loop retries next frame.
            if (platformState > 0) break;
            if (platformState == 0)
            {
                BootText.text = "SteamManager not Initialized";
            }
            else
            {
                BootText.text = "Error " + platformState;
            }
            yield return null;
        }
        // The handler is registered before LoadScene so that the 1Splash load itself is caught.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "1Splash")
            {
                BootCanvas.gameObject.SetActive(false);
                BootText.gameObject.SetActive(false);
            }
        };
        SceneManager.LoadScene("1Splash");
    }

    public void Restart(bool skipTitle,RestartReasonEnum reason)
    {
        SkipTitle = skipTitle;
        HyAudio.StopAll();
        DOTween.Clear();
        HyInputManager.Instance.Mute = false;
        
        // LoadScene takes effect at the end of the frame, so the coroutine stop and the analytics
        // call below still run against the current scene.
        SceneManager.LoadScene("3Play");
        if (BattleLogic.Instance) BattleLogic.Instance.StopAllCoroutines();
        
        HyAnalytics.HandleRestart(reason);
    }

    /// <summary>
    /// onComplete runs after the fade finishes; when hiding, the canvas is deactivated first.
    /// </summary>
    public void ShowLoading(bool show,System.Action onComplete)
    {
        if (show)
        {
            LoadingCanvas.gameObject.SetActive(true);
            WbtDOTween.Float(WbtTree.ScaleType.Pause,0,1,0.25f, f =>
            {
                LoadingCanvas.alpha = f;
            }).OnComplete(onComplete.Invoke);
        }
        else
        {
            WbtDOTween.Float(WbtTree.ScaleType.Pause,1,0,0.25f, f =>
            {
                LoadingCanvas.alpha = f;
            }).OnComplete(()=>
            {
                LoadingCanvas.gameObject.SetActive(false);
                onComplete.Invoke();
            });
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
    
    public enum RestartReasonEnum { ClickRetry,ClickMainMenu, Debugger,Language,HlbDie,ClearSave}
}
