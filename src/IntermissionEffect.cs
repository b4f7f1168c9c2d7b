/*
 * Maps a single Progress01 value to the transition's look on every frame. The root is active above
 * 0.001, the flow alpha is remapped from the 0 to 0.9 range, and the black overlay blends between
 * two colors over the 0.5 to 1 range.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

public class IntermissionEffect : MonoBehaviour
{
    public GameObject RootGo;
    public Color BlackColor0 = Color.clear;
    public Color BlackColor1 = Color.black;

    [Range(0, 1)] public float Progress01;

    public AlraroRenderDataSetter Flow;
    public SpriteRenderer Black;

    void Awake()
    {
        Refresh();
    }

    void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        var isActive = Progress01 > 0.001f;
        if (RootGo.activeSelf != isActive)
            RootGo.SetActive(isActive);


        float flowVal = Utility.ClampRemap(Progress01, 0, 0.9f, 0f, 1f);
        Flow.SetRuntimeMultiplier("_AlphaMul", flowVal);

        float blackVal = Utility.ClampRemap(Progress01, .5f, 1, 0, 1);
        Black.color = Color.Lerp(BlackColor0, BlackColor1, blackVal);
    }

    /// <summary>
    /// Show(false) hides the root at once, but the next Update reactivates it if Progress01 is
    /// still above 0.001.
    /// </summary>
    public void Show(bool show)
    {
        if (RootGo.activeSelf != show)
            RootGo.SetActive(show);

        if (show)
            Refresh();
    }
}
