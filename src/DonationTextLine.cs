/*
 * A single chat line in the donation panel. Refresh localizes TextKey, passing TextParas when
 * present, and sets the background color and layout direction. Init caches the RectTransform and
 * must run before Hide or PlayEnterAnimation. Hide collapses the height to zero, and the enter
 * tween grows it back to the content layout's height. The tween flags a layout rebuild on every
 * update so the container reflows.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DonationTextLine : MonoBehaviour
{
    public string TextKey;
    public object[] TextParas;
    public Color BackgroundColor;
    public DonationTextAlign Align;
    public float EnterTime;

    [Header("Components")] public TextMeshProUGUI TextControl;
    public TextMeshProUGUI AvatarControl;
    public string AvatarKey = "friend_donation_yu";
    public Image BackgroundControl;
    public HorizontalLayoutGroup ContentLayoutGroup;
    private RectTransform _rect;

    public enum DonationTextAlign
    {
        Left,
        Right
    }

    public void Init()
    {
        _rect = GetComponent<RectTransform>();
    }

    public void Refresh()
    {
        if (AvatarControl)
        {
            LocalizationManager.Apply(AvatarControl, AvatarKey);
        }

        if (TextParas != null)
        {
            LocalizationManager.Apply(TextControl, TextKey, TextParas);
        }
        else
        {
            LocalizationManager.Apply(TextControl, TextKey);
        }

        BackgroundControl.color = BackgroundColor;
        switch (Align)
        {
            case DonationTextAlign.Left:
                ContentLayoutGroup.childAlignment = TextAnchor.UpperLeft;
                ContentLayoutGroup.reverseArrangement = false;
                break;
            case DonationTextAlign.Right:
                ContentLayoutGroup.childAlignment = TextAnchor.UpperRight;
                // Reversing the arrangement lays the children out in the opposite order, mirroring
                // the left-aligned layout.
                ContentLayoutGroup.reverseArrangement = true;
                break;
        }
    }

    public void Hide()
    {
        Vector2 size = _rect.sizeDelta;
        _rect.sizeDelta = new Vector2(size.x, 0);
        // Rebuilds at once so the collapsed size takes effect before the enter tween starts.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_rect);
    }

    public Tween PlayEnterAnimation()
    {
        Vector2 size = _rect.sizeDelta;
        RectTransform lineRect = ContentLayoutGroup.GetComponent<RectTransform>();
        Vector2 target = new Vector2(size.x, lineRect.sizeDelta.y);
        // The tween keeps the current width and animates only the height.
        return _rect.DOSizeDelta(target, EnterTime).OnUpdate(OnTween);
    }

    private void OnTween()
    {
        LayoutRebuilder.MarkLayoutForRebuild(_rect);
    }
}
