// Stand-in for the usual SteamManager MonoBehaviour of Steamworks.NET: SteamAPI.Init() fails here, so Initialized stays false.
using Steamworks;
using UnityEngine;

/// <summary>
/// Unlike the usual SteamManager, this stub has no Update, so SteamAPI.RunCallbacks is never
/// called.
/// </summary>
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;

    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.Log("[Steamworks.NET] SteamAPI.Init() failed: Steam is not available.");
        }
    }

    private void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }
        s_instance = null;
        if (m_bInitialized)
        {
            SteamAPI.Shutdown();
        }
    }
}
