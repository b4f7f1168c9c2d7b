/*
 * Graphics options tab. It toggles full screen, sets V-Sync, picks one of four fixed resolutions
 * and mirrors the FPS text from FpsManager every frame. Every setter except the empty SetFps posts
 * the PLAY_UI_COMMON event first. The V-Sync on and off marks are read back from HyGraphics after
 * each change rather than from the argument, so they show the stored state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsTabGraphics : MonoBehaviour
{
    public TextMeshProUGUI Fps;
    public FpsManager FpsManager;

    public GameObject VsyncMarkOn;
    public GameObject VsyncMarkOff;

    void Start()
    {
        RefreshVSyncMark();
    }

    void RefreshVSyncMark()
    {
        // Any nonzero VSync count counts as on; the two marks are always opposite.
        VsyncMarkOn.SetActive(HyGraphics.Instance.VSync != 0);
        VsyncMarkOff.SetActive(HyGraphics.Instance.VSync == 0);
    }

    public void SetFullScreen(bool b)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);

        Resolution currentResolution = Screen.currentResolution; //屏幕当前分辨率
        // Keeps the current width, height and refresh rate and only switches between borderless
        // full-screen window and windowed mode.
        Screen.SetResolution(currentResolution.width, currentResolution.height,
            b ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed,
            currentResolution.refreshRate);
    }

    public void SetVSync(bool b)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);

        HyGraphics.Instance.SetVSync(b);
        RefreshVSyncMark();
    }

    public void SetResolution720()
    {
        SetResolution(1280, 720);
    }

    public void SetResolution900()
    {
        SetResolution(1600, 900);
    }

    public void SetResolution1080()
    {
        SetResolution(1920, 1080);
    }

    public void SetResolution1440()
    {
        SetResolution(2560, 1440);
    }

    /// <summary>
    /// Keeps the current full-screen mode, so picking a size never enters or leaves full screen.
    /// </summary>
    void SetResolution(int width, int height)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        Resolution currentResolution = Screen.currentResolution; //屏幕当前分辨率
        Screen.SetResolution(width, height,
            Screen.fullScreenMode,
            currentResolution.refreshRate);
    }

    public void SetFps(bool b)
    {
    }

    void Update()
    {
        // Copied every frame, so the label follows FpsManager with no event.
        Fps.text = FpsManager.FPSText;
    }
}
