/*
 * Positions and scales a hero figure image on a perk card through WbtDOTween animations. Awake
 * snaps the figure's anchored position to the default spot. HeroUp, HeroBack and the two hide
 * methods then animate it between the default, selected and off positions. ChargeStart grows it to
 * 1.5 scale and ChargeComplete returns it to 1. Each method casts the image transform to
 * RectTransform, so HeroFigureControl must sit under a Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using ALRARO;
using ALRARO.VeldaRia;

public class PerkCardHero : MonoBehaviour
{
    public Image HeroFigureControl;

    /// <summary>
    /// Resting spot, used both by the instant reset in Awake and as the target of HeroBack.
    /// </summary>
    private static readonly Vector2 HeroFigureDefaultAnchorPos =
        new Vector2(0,-200);

    /// <summary>
    /// Off position, 50 units left of the default. Both hide methods move toward it and differ only
    /// in delay and duration.
    /// </summary>
    private static readonly Vector2 HeroFigureTurnOffAnchorPos =
        new Vector2(-50,-200);

    private static readonly Vector2 HeroFigureSelectedAnchorPos =
        new Vector2(15,-195);
    
    private void Awake() {
        HeroReset();
    }

    /// <summary>
    /// Sets the position directly instead of animating, so the figure starts at rest before any
    /// animation call.
    /// </summary>
    void HeroReset() {
        var handLowerRect = ((RectTransform)HeroFigureControl.transform);
        handLowerRect.anchoredPosition = HeroFigureDefaultAnchorPos;
    }

    public void HeroBack()
    {
        RectTransform handLowerRect =((RectTransform)HeroFigureControl.transform);
        WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment,
            handLowerRect, HeroFigureDefaultAnchorPos, 0.2f);
    }
    
    public void HeroUp()
    {
        RectTransform handLowerRect =((RectTransform)HeroFigureControl.transform);
        WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment,
            handLowerRect, HeroFigureSelectedAnchorPos, 0.2f);
    }

    public void HeroFastHide()
    {
        RectTransform handLowerRect =((RectTransform)HeroFigureControl.transform);
        WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment,
            handLowerRect, HeroFigureTurnOffAnchorPos,1f).SetDelay(0.1f);
    }
    public void HeroSlowHide()
    {
        RectTransform handLowerRect =((RectTransform)HeroFigureControl.transform);
        // Waits 0.5 and then moves over 4, against 0.1 and 1 in HeroFastHide.
        WbtDOTween.DOAnchorPos(WbtTree.ScaleType.Moment,
            handLowerRect, HeroFigureTurnOffAnchorPos,4f).SetDelay(0.5f);
    }

    public void ChargeStart()
    {
        Transform handLowerRect =((RectTransform)HeroFigureControl.transform);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment,
            handLowerRect, Vector3.one*1.5f,0.3f);
    }
    
    public void ChargeComplete()
    {
        Transform handLowerRect =((RectTransform)HeroFigureControl.transform);
        WbtDOTween.DOScale(WbtTree.ScaleType.Moment,
            handLowerRect, Vector3.one,0.5f);
    }
}
