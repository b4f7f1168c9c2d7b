/*
 * Drives a skill slot: an icon that can be shown, hidden, swapped and pulsed, plus a fill image
 * whose amount is set from outside.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class SkillIcon  : MonoBehaviour
{
    public Image Icon;
    public Image Fill;
    public float DongScale = 2;
    public float DongTime = 0.3f;

    private void Awake()
    {
        // The slot starts with the icon hidden and the fill empty. Show toggles only the icon, not
        // the fill.
        Show(false);
        SetFillValue(0);
    }
    
    /// <summary>
    /// Snaps the icon to DongScale and shrinks it back to 1; with defaults it goes from 2 to 1 in
    /// 0.3 s.
    /// </summary>
    public void Dong()
    {
        // 执行逆向放大缩小
        Icon.transform.DOScale(1, DongTime).From(DongScale, true);
    }
    
    public void SetIcon(Sprite sprite)
    {
        Icon.sprite = sprite;
    }

    public void SetFillValue(float value)
    {
        Fill.fillAmount = value;
    }

    public void Show(bool value)
    {
        Icon.enabled = value;
    }
}
