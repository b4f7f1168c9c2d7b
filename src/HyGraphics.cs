/*
 * Sets a 60 fps target and persists a VSync setting of 0 or 1 in PlayerPrefs, applying it on Awake
 * and on every SetVSync call.
 */
using UnityEngine;

public class HyGraphics : MonoBehaviour
{
    public int VSync;
    
    public static HyGraphics Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        
        // Unity ignores targetFrameRate whenever vSyncCount is nonzero.
        Application.targetFrameRate = 60;
        
        Load();
        Apply();
    }
    private void Load()
    {
        VSync = PlayerPrefs.GetInt("VSync", 0);
    }

    private void Save()
    {
        PlayerPrefs.SetInt("VSync", VSync);
    }

    public void SetVSync(bool on)
    {
        VSync = on ? 1 : 0;
        Apply();
        Save();
    }
    
    private void Apply()
    {
        QualitySettings.vSyncCount = VSync;
    }
}
