/*
 * Holds one eased color per AmbientColorType and exposes the latest instance through a static
 * Instance set in Awake, so readers such as AlraroAmbientColorRenderer can query it.
 * ApplyTargetAmbientColor copies a StageConfig's colors into every wrapper's target. Each Update
 * then moves every current color a step toward its target, so stage changes fade in over several
 * frames instead of switching at once. LateUpdate separately publishes the ink decal texture and
 * its tiling as global shader values. Because of ExecuteInEditMode these callbacks also run in the
 * editor.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using ALRARO;

[ExecuteInEditMode]
public class AlraroInkGlobal : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so with several instances the last one to wake wins; it stays
    /// null until the first Awake runs.
    /// </summary>
    private static AlraroInkGlobal _instance;
    public static AlraroInkGlobal Instance => _instance;

    /// <summary>
    /// Pairs the color handed out to renderers with the color it is easing toward.
    /// </summary>
    [Serializable]
    public class Wrapper
    {
        public Color CurrentColor;
        public Color TargetColor;

        public void Tick(float delta)
        {
            // Color.Lerp clamps t to 0..1, so each call closes a delta-sized fraction of the
            // remaining gap. With delta 0.02, a current red of 0 and a target of 1, red becomes
            // 0.02 and then 0.0396, approaching the target without overshoot; a delta of 1 or more
            // snaps straight to it.
            CurrentColor = Color.Lerp(CurrentColor, TargetColor, 1f * (delta));
        }
    }

    public Wrapper AmbientColorWrapper_Other;
    
    public Wrapper AmbientColorWrapper_Hlb;
    public Wrapper AmbientColorWrapper_Npc;

    public Wrapper AmbientColorWrapper_FriendEye;
    public Wrapper AmbientColorWrapper_FriendCampsite;
    public Wrapper AmbientColorWrapper_FriendCampsiteSeparator;

    public Wrapper AmbientColorWrapper_Bark;

    public Wrapper AmbientColorWrapper_SplatNormal;
    public Wrapper AmbientColorWrapper_SplatNormal1;
    
    public Wrapper AmbientColorWrapper_SplatOneWay;
    public Wrapper AmbientColorWrapper_SplatOneWay1;

    public Wrapper AmbientColorWrapper_PredictLineColor;

    public Wrapper AmbientColorWrapper_UiBottomImage;

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        // Every wrapper below must be non-null, since each Tick is called on it directly.
        var delta = WbtTree.GeneralDeltaTime;
        AmbientColorWrapper_Other.Tick(delta);
        AmbientColorWrapper_Hlb.Tick(delta);
        AmbientColorWrapper_Npc.Tick(delta);
        AmbientColorWrapper_FriendEye.Tick(delta);
        AmbientColorWrapper_FriendCampsite.Tick(delta);
        AmbientColorWrapper_FriendCampsiteSeparator.Tick(delta);
        AmbientColorWrapper_Bark.Tick(delta);
        AmbientColorWrapper_SplatNormal.Tick(delta);
        AmbientColorWrapper_SplatNormal1.Tick(delta);
        AmbientColorWrapper_SplatOneWay.Tick(delta);
        AmbientColorWrapper_SplatOneWay1.Tick(delta);
        AmbientColorWrapper_PredictLineColor.Tick(delta);
        AmbientColorWrapper_UiBottomImage.Tick(delta);
    }


    /// <summary>
    /// Maps each type to its wrapper's current color, not its target. Default reads the Other
    /// wrapper, and an unlisted value throws ArgumentOutOfRangeException.
    /// </summary>
    public Color GetCurrentAmbientColor(AmbientColorType type) => type switch
    {
        AmbientColorType.Default => AmbientColorWrapper_Other.CurrentColor,
        
        AmbientColorType.Hlb => AmbientColorWrapper_Hlb.CurrentColor,
        AmbientColorType.Npc => AmbientColorWrapper_Npc.CurrentColor,

        AmbientColorType.FriendEye => AmbientColorWrapper_FriendEye.CurrentColor,
        AmbientColorType.FriendCampsite => AmbientColorWrapper_FriendCampsite.CurrentColor,
        AmbientColorType.FriendCampsiteSeparator => AmbientColorWrapper_FriendCampsiteSeparator.CurrentColor,
        AmbientColorType.Bark => AmbientColorWrapper_Bark.CurrentColor,

        AmbientColorType.SplatNormal => AmbientColorWrapper_SplatNormal.CurrentColor,
        AmbientColorType.SplatNormal1 => AmbientColorWrapper_SplatNormal1.CurrentColor,
        AmbientColorType.SplatOneWay => AmbientColorWrapper_SplatOneWay.CurrentColor,
        AmbientColorType.SplatOneWay1 => AmbientColorWrapper_SplatOneWay1.CurrentColor,
        AmbientColorType.PredictLine => AmbientColorWrapper_PredictLineColor.CurrentColor,
        AmbientColorType.UiBottomImage => AmbientColorWrapper_UiBottomImage.CurrentColor,
        _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
    };

    /// <summary>
    /// Only targets change here; the visible colors reach them gradually through the Ticks in
    /// Update.
    /// </summary>
    public void ApplyTargetAmbientColor(StageConfig config)
    {
        AmbientColorWrapper_Other.TargetColor = config.AmbientColor_Other;
        
        AmbientColorWrapper_Hlb.TargetColor = config.AmbientColor_Hlb;
        AmbientColorWrapper_Npc.TargetColor = config.AmbientColor_Npc;

        AmbientColorWrapper_FriendEye.TargetColor = config.AmbientColor_FriendEye;
        AmbientColorWrapper_FriendCampsite.TargetColor = config.AmbientColor_FriendCampsite;
        AmbientColorWrapper_FriendCampsiteSeparator.TargetColor = config.AmbientColor_FriendCampsiteSeparator;

        AmbientColorWrapper_Bark.TargetColor = config.AmbientColor_Bark;
        AmbientColorWrapper_SplatNormal.TargetColor = config.AmbientColor_SplatNormal;
        AmbientColorWrapper_SplatNormal1.TargetColor = config.AmbientColor_SplatNormal1;
        AmbientColorWrapper_SplatOneWay.TargetColor = config.AmbientColor_SplatOneWay;
        AmbientColorWrapper_SplatOneWay1.TargetColor = config.AmbientColor_SplatOneWay1;

        AmbientColorWrapper_PredictLineColor.TargetColor = config.PredictLineColor;

        AmbientColorWrapper_UiBottomImage.TargetColor = config.UiBottomImageColor;
    }

    public void SetTargetAmbientColor(AmbientColorType type, Color targetColor)
    {
        switch (type)
        {
            case AmbientColorType.Default:
            case AmbientColorType.Hlb:
            case AmbientColorType.Npc:
            case AmbientColorType.FriendEye:
            case AmbientColorType.FriendCampsite:
            case AmbientColorType.FriendCampsiteSeparator:
            case AmbientColorType.Bark:
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
    
    
    // ***** 墨水效果 
    
    public float DecalTexTiling = 0.125f;//scale是缩放，tiling是重复
    public Texture2D DecalTex;
    /// <summary>
    /// The property IDs are resolved once and cached, so the per-frame calls avoid string lookups.
    /// </summary>
    private static readonly int AlraroInkAmbientDecal = Shader.PropertyToID("_AlraroInkAmbientDecal");
    private static readonly int AlraroInkAmbientDecalTiling = Shader.PropertyToID("_AlraroInkAmbientDecalTiling");

    /// <summary>
    /// Both values are set every frame, so assigning DecalTex or DecalTexTiling at runtime reaches
    /// every shader that reads these global properties on the next LateUpdate.
    /// </summary>
    private void LateUpdate()
    {
        Shader.SetGlobalTexture(AlraroInkAmbientDecal, DecalTex);
        Shader.SetGlobalFloat(AlraroInkAmbientDecalTiling, DecalTexTiling);
    }
}
