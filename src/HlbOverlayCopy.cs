/*
 * Drives a translucent copy of the HuangLaoBing's body parts. SetTarget supplies the presentation
 * and scarf renderer to follow, and SetEnable toggles the copy's parts and its per-frame work.
 * While enabled, each LateUpdate snaps every part to its source's world pose, mirrors the face
 * state and tints all parts white with Alpha01 as alpha. The back scarf follows the separately
 * passed scarf renderer.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class HlbOverlayCopy : MonoBehaviour
{
    [Range(0f, 1f)]
    public float Alpha01;
    
    private bool _enable;
    
    public AlraroRenderDataSetter HatRenderer;
    public AlraroRenderDataSetter HeadRenderer;
    public AlraroRenderDataSetter BodyRenderer;
    public AlraroRenderDataSetter ForeScarfRenderer;
    public AlraroRenderDataSetter BackScarfRenderer;
    public FacePresentation FacePresentation;

    private HuangLaoBingPresentation _hlbPresentation;
    private SpriteRenderer _scarfRenderer;

    public void SetTarget(HuangLaoBingPresentation target, 
        SpriteRenderer scarfRenderer)
    {
        _hlbPresentation = target;
        _scarfRenderer = scarfRenderer;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the copy reads the pose the source ended the frame
    /// with. SetTarget must be called before enabling, because the target is read every frame.
    /// </summary>
    private void LateUpdate()
    {
        if(!_enable)return;
        Copy(_hlbPresentation.HatRenderer.transform, HatRenderer.transform);
        Copy(_hlbPresentation.HeadRenderer.transform, HeadRenderer.transform);
        Copy(_hlbPresentation.BodyRenderer.transform, BodyRenderer.transform);
        Copy(_hlbPresentation.ForeScarfRenderer.transform, ForeScarfRenderer.transform);
        Copy(_scarfRenderer.transform, BackScarfRenderer.transform);
        Copy(_hlbPresentation.FacePresentation.transform, FacePresentation.transform);
        FacePresentation.CopyStateFrom(_hlbPresentation.FacePresentation);

        // White keeps the colour multiplier at 1, so only the alpha changes.
        var alphaColor = new Color(1, 1, 1, Alpha01);
        HatRenderer.SetRuntimeMultiplier("_TintColor", alphaColor);
        HeadRenderer.SetRuntimeMultiplier("_TintColor", alphaColor);
        BodyRenderer.SetRuntimeMultiplier("_TintColor", alphaColor);
        ForeScarfRenderer.SetRuntimeMultiplier("_TintColor", alphaColor);
        BackScarfRenderer.SetRuntimeMultiplier("_TintColor", alphaColor);
        FacePresentation.SetTintColor(alphaColor);
    }

    public void SetEnable(bool enable)
    {
        _enable = enable;
        HatRenderer.gameObject.SetActive(enable);
        FacePresentation.gameObject.SetActive(enable);
        HeadRenderer.gameObject.SetActive(enable);
        BodyRenderer.gameObject.SetActive(enable);
        ForeScarfRenderer.gameObject.SetActive(enable);
        BackScarfRenderer.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Local scale takes the source's world scale, which matches only if the copy's parent is
    /// unscaled.
    /// </summary>
    private static void Copy(Transform from, Transform to)
    {
        to.position = from.position;
        to.rotation = from.rotation;
        to.localScale = from.lossyScale;
    }

    [ContextMenu("Debug Enable")]
    private void Debug_Enable()
    {
        SetEnable(true);
    }

    [ContextMenu("Debug Disable")]
    private void Debug_Disable()
    {
        SetEnable(false);
    }
}
