/*
 * Singleton overlay that briefly shows a localized name and a level. Show activates the root,
 * fills both texts and starts a coroutine that fades the two groups in, holds for the given
 * duration, fades them out over DurationOut and then deactivates the root.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static ALRARO.WbtDOTween;
using static ALRARO.WbtTree;

public class StrangeAdventurePanel : MonoBehaviour
{
    public GameObject RootGo;
    public CanvasGroup BgGroup;
    public CanvasGroup TextGroup;
    [FormerlySerializedAs("Text")] public Text TextName;
    public Text TextLv;

    private const float DurationOut = 1f;

    private static StrangeAdventurePanel _instance;

    public static StrangeAdventurePanel Instance => _instance;

    private void Awake()
    {
        // The last instance to run Awake becomes Instance. Starting hidden and fully transparent
        // makes the first Show fade in from zero.
        _instance = this;
        BgGroup.alpha = 0f;
        TextGroup.alpha = 0f;
        RootGo.SetActive(false);
    }

    public void Show(string key, int level, float duration)
    {
        RootGo.SetActive(true);
        LocalizationManager.Apply(TextName, key);
        // The level is zero-based, so level 0 displays as Lv1.
        TextLv.text = $"Lv{level + 1}";
        StartCoroutine(Show_Co(duration));
    }

    private IEnumerator Show_Co(float duration)
    {
        CanvasGroupFadeIn(ScaleType.Moment, 0.1f, BgGroup);
        CanvasGroupFadeIn(ScaleType.Moment, 0.1f, TextGroup);
        yield return ALRARO.WbtTree.WaitForSeconds(duration, ScaleType.Moment);
        CanvasGroupFadeOut(ScaleType.Moment, DurationOut, BgGroup);
        CanvasGroupFadeOut(ScaleType.Moment, DurationOut, TextGroup);
        // Deactivating only after DurationOut lets the fade-out finish before the root is hidden.
        yield return ALRARO.WbtTree.WaitForSeconds(DurationOut, ScaleType.Moment);
        RootGo.SetActive(false);
    }
}
