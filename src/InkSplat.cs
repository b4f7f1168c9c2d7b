/*
 * Plays out one ink splat. Awake picks a random sprite, a rotation, and tints blended randomly
 * between two ambient colors for each platform type. SetRendererScale stores the target scale and
 * enables the renderer matching the collider layer. Start grows Root from zero to that scale, then
 * fades the tint alpha over a random duration and destroys the object. The grow lambda reads
 * _startRendererScale at every step, so if SetRendererScale is never called the splat stays at
 * zero scale.
 */
using DG.Tweening;
using UnityEngine;
using ALRARO.VeldaRia.Feature.Utility;

public class InkSplat : MonoBehaviour
{
    public Sprite[] Sprites;

    public Transform Root;
    public SpriteRenderer RendererForNormalPlatform;
    public SpriteRenderer RendererForOneWayPlatform;

    public float FadeDurationMin = 10;
    public float FadeDurationMax = 15;

    private AlraroRenderDataSetter _setterForNormalPlatform;
    private AlraroRenderDataSetter _setterForOneWayPlatform;
    private Vector3 _startRendererScale;

    void Awake()
    {
        // Random.Range with ints excludes its upper bound, so any index from 0 to Length-1 can be
        // chosen.
        var sprite = Sprites[Random.Range(0, Sprites.Length)];
        RendererForNormalPlatform.sprite = sprite;
        RendererForOneWayPlatform.sprite = sprite;

        var colorNormal0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal);
        var colorNormal1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal1);
        RendererForNormalPlatform.color = Color.Lerp(colorNormal0, colorNormal1, Random.value);

        var colorOneWay0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay);
        var colorOneWay1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay1);
        RendererForOneWayPlatform.color = Color.Lerp(colorOneWay0, colorOneWay1, Random.value);

        _setterForNormalPlatform = RendererForNormalPlatform.GetComponent<AlraroRenderDataSetter>();
        _setterForOneWayPlatform = RendererForOneWayPlatform.GetComponent<AlraroRenderDataSetter>();

        // The int overload gives whole degrees from 0 to 359.
        Root.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
    }

    void Start()
    {
        // 开始出现
        this.Root.localScale = Vector3.zero;
        ALRARO.WbtDOTween.Float(ALRARO.WbtTree.ScaleType.General, 0, 1, 0.1f,
            f => { this.Root.localScale = Vector3.Lerp(Vector3.zero, _startRendererScale, f); });

        // 逐渐消失
        var d = UnityEngine.Random.Range(FadeDurationMin, FadeDurationMax);
        // Runs alongside the grow tween: alpha goes from 1 to 0 linearly over d seconds, 10 to 15
        // with the defaults, and then the object destroys itself.
        ALRARO.WbtDOTween.Float(ALRARO.WbtTree.ScaleType.General, 1, 0, d,
                f =>
                {
                    _setterForNormalPlatform.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, f));
                    _setterForOneWayPlatform.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, f));
                })
            .SetEase(Ease.Linear)
            .OnComplete(() => { Destroy(gameObject); });
    }

    /// <summary>
    /// For a layer that is neither platform layer, both renderers keep their current active state.
    /// </summary>
    public void SetRendererScale(Vector3 scale, int colliderLayer)
    {
        _startRendererScale = scale;
        if (colliderLayer == HyLayer.Layer_NormalPlatform)
        {
            _setterForNormalPlatform.gameObject.SetActive(true);
            _setterForOneWayPlatform.gameObject.SetActive(false);
        }
        else if (colliderLayer == HyLayer.Layer_OneWayPlatform)
        {
            _setterForNormalPlatform.gameObject.SetActive(false);
            _setterForOneWayPlatform.gameObject.SetActive(true);
        }
    }
}
