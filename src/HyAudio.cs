/*
 * Wwise front end kept as a singleton. Awake loads the BGM and SFX volume percentages from
 * PlayerPrefs and pushes them as global RTPCs. LateUpdate moves the object onto the main camera,
 * so "Global" events posted on it sound at the camera, and re-sends BgmFactor every frame. The
 * static helpers forward to AkSoundEngine, and the Global overloads need the instance set in
 * Awake.
 */
using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

public class HyAudio : MonoBehaviour
{
    public int CurrentBgmVolumePercent = 100;
    public int CurrentSfxVolumePercent = 100;
    /// <summary>
    /// Pushed to BGM_FACTOR01 in every LateUpdate, so a new value takes effect the next frame
    /// without calling Apply.
    /// </summary>
    public float BgmFactor
    {
        get;
        set;
    } = 1f;

    private static HyAudio _instance;

    public static HyAudio Instance => _instance;

    private Camera _mainCam;

    private void Awake()
    {
        _instance = this;
        
        Load();
        Apply();
    }

    private void Update()
    {
        // While the application is unfocused, the sound engine is woken and rendered manually
        // every frame.
        if (!Application.isFocused)
        {
            AkSoundEngine.WakeupFromSuspend();
            AkSoundEngine.RenderAudio();
        }
    }

    private void LateUpdate()
    {
        // Until a main camera is found, the object stays where it is and the lookup is retried
        // each frame.
        if (_mainCam)
        {
            transform.position = _mainCam.transform.position;
        }
        else
        {
            TryGetMainCam();
        }
        
        SetRTPCGlobal(AK.GAME_PARAMETERS.BGM_FACTOR01, BgmFactor);
    }

    private void Load()
    {
        // Missing keys default to 100 percent.
        CurrentBgmVolumePercent = PlayerPrefs.GetInt("Bgm", 100);
        CurrentSfxVolumePercent = PlayerPrefs.GetInt("Sfx", 100);
    }

    private void Save()
    {
        PlayerPrefs.SetInt("Bgm", CurrentBgmVolumePercent);
        PlayerPrefs.SetInt("Sfx", CurrentSfxVolumePercent);
    }

    /// <summary>
    /// Only pushes the values to Wwise; nothing is stored until Save runs.
    /// </summary>
    private void Apply()
    {
        SetRTPCGlobal(AK.GAME_PARAMETERS.BGMVOLUME, CurrentBgmVolumePercent);
        SetRTPCGlobal(AK.GAME_PARAMETERS.SFXVOLUME, CurrentSfxVolumePercent);
    }

    private void TryGetMainCam()
    {
        if (CameraManager.Instance)
        {
            var main = CameraManager.Instance.MainCam;
            if (main)
            {
                _mainCam = main;
            }
        }
    }

    /// <summary>
    /// Uses this object as the emitter; it follows the main camera once one is found.
    /// </summary>
    public static void PostEventGlobal(uint id)
    {
        AkSoundEngine.PostEvent(id, _instance.gameObject);
    }

    public static void PostEventGlobal(uint in_eventID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        AkSoundEngine.PostEvent(in_eventID, _instance.gameObject, in_uFlags, in_pfnCallback, in_pCookie);
    }
    public static void PostEventGlobal(Event e)
    {
        AkSoundEngine.PostEvent(e.Id, _instance.gameObject);
    }

    public static void PostEventGlobal(string name)
    {
        AkSoundEngine.PostEvent(name, _instance.gameObject);
    }

    public static void PostEvent(uint id, GameObject gameObject)
    {
        AkSoundEngine.PostEvent(id, gameObject);
    }

    public static void PostEvent(string name, GameObject gameObject)
    {
        AkSoundEngine.PostEvent(name, gameObject);
    }

    public static void PostEvent(Event e, GameObject gameObject)
    {
        e.Post(gameObject);
    }

    public static void SetRTPC(uint id, float value, GameObject gameObject)
    {
        AkSoundEngine.SetRTPCValue(id, value, gameObject);
    }

    public static void SetRTPC(string name, float value, GameObject gameObject)
    {
        AkSoundEngine.SetRTPCValue(name, value, gameObject);
    }

    /// <summary>
    /// With no game object given, the RTPC value is set globally rather than per emitter.
    /// </summary>
    public static void SetRTPCGlobal(uint id, float value)
    {
        AkSoundEngine.SetRTPCValue(id, value);
    }

    public static void SetState(uint stateGroupId, uint stateId)
    {
        AkSoundEngine.SetState(stateGroupId, stateId);
    }

    public static void StopAll()
    {
        AkSoundEngine.StopAll();
    }

    public static float GetGlobalValue(RTPC rtpc) => rtpc.GetGlobalValue();

    /// <summary>
    /// Pushes the current percentages to Wwise, then writes them to PlayerPrefs.
    /// </summary>
    public void ApplyAndSave()
    {
        Apply();
        Save();
    }
}
