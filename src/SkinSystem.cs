/*
 * Keeps the selected game skin in PlayerPrefs under one integer key and exposes it through a
 * scene-wide Instance.
 */
using UnityEngine;

public class SkinSystem : MonoBehaviour
{
    public static SkinSystem Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public enum GameSkin
    {
        Default,
        LunaNewYear
    }

    public GameSkin CurrentSkin
    {
        // With no saved value PlayerPrefs returns 0, which maps to Default.
        get => (GameSkin)PlayerPrefs.GetInt("CurrentSkin");
        set => PlayerPrefs.SetInt("CurrentSkin", (int)value);
    }
}
