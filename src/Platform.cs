/*
 * Sets up a platform in Awake. It caches every child render setter and sprite, including inactive
 * ones, clones a chosen child into a transparent "SplatMask" sprite with its own material and
 * stencil shader, and may mirror the platform at random. FadeOutAndDisable turns off collision at
 * once, then fades the platform over two seconds before deactivating it.
 */
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using ALRARO;

public class Platform : MonoBehaviour
{
    public bool RandomFlip;

    /// <summary>
    /// Read by the mountain placer as the platform's width when keeping platforms apart.
    /// </summary>
    public float ReferenceWidth;
    
    public GameObject CreateSplatMaskFrom;
    private AlraroRenderDataSetter[] _allSetter;
    private SpriteRenderer[] _allSprite;
    
    private Collider2D _col;
    
    private void AutoSet()
    {
        // transform.Find searches direct children only; if there is no "Floor" child, reading
        // gameObject throws.
        var floor = transform.Find("Floor");
        CreateSplatMaskFrom = floor.gameObject;
    }

    private void Awake()
    {
        _allSetter = GetComponentsInChildren<AlraroRenderDataSetter>(true);
        _allSprite = GetComponentsInChildren<SpriteRenderer>(true);
        _col = GetComponent<Collider2D>();
        var splatMask = Instantiate(CreateSplatMaskFrom, transform, true);
        splatMask.name = "SplatMask";
        var sr = splatMask.GetComponent<SpriteRenderer>();
        // A new Material is built from the shared one, so changing the shader does not touch other
        // renderers that use the original material.
        sr.material = new Material(sr.material) {shader = Shader.Find("AlraroInkDistortVertex_AlphaDiscard_Stencil")};
        sr.color = Color.clear;

        if (RandomFlip)
        {
            // A 180° turn about Y mirrors the platform, with even odds.
            transform.localEulerAngles = new Vector3(0, Random.value > 0.5f ? 0 : 180, 0);
        }
    }

    public void FadeOutAndDisable()
    {
        // Collision is cut at the start, not at the end of the fade, so nothing stands on a fading
        // platform.
        _col.enabled = false;
        // f runs from 1 to 0 over 2 seconds. _Amplitude is driven through Utility.Remap with the
        // ranges 1→0 and 1→3, and each sprite becomes white with alpha f, which replaces any
        // earlier tint.
        WbtDOTween.Float(WbtTree.ScaleType.General, 1.0f, 0.0f, 2f,
                f =>
                {
                    foreach (var setter in _allSetter)
                    {
                        setter.SetRuntimeMultiplier("_Amplitude", Utility.Remap(f, 1.0f, 0.0f, 1.0f, 3f));
                    }

                    foreach (var sprite in _allSprite)
                    {
                        sprite.color = new Color(1f, 1f, 1f, f);
                    }
                })
            .OnComplete(() => { gameObject.SetActive(false); });
    }
}
