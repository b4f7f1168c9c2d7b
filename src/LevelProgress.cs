/*
 * One level entry in a progress strip. SetFocus shows the current level opaque at full height on
 * the distorted background; any other level gets 0.3 alpha, 0.9 height and the rigid background.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ProgressText;
    public Image Icon;
    public Image BgDistort;
    public Image BgRigid;

    public void SetFocus(bool focus)
    {
        CanvasGroup.alpha = focus ? 1 : 0.3f;
        BgRigid.gameObject.SetActive(!focus);
        BgDistort.gameObject.SetActive(focus);
        transform.localScale = new Vector3(1, focus ? 1 : 0.9f, 1);
    }

    public void SetIcon(Sprite sprite)
    {
        Icon.sprite = sprite;
    }
}
