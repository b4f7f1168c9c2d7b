/*
 * Singleton that turns splat requests into particles. CreateSplat emits one particle into the
 * normal or one-way system chosen by collider layer, tinted between that layer's two ambient
 * colors. CreateSplatter bursts several particles into a third system, with a color picked around
 * a loop of all four ambient colors. The handlers clear all three systems when a stage is
 * destroyed, and only the one-way system when a Sekiro stage starts; they are subscribed only
 * while the component is enabled.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia.Feature.Utility;

public class InkSplatManager : MonoBehaviour
{
    private static InkSplatManager _instance;
    public static InkSplatManager Instance => _instance;

    public ParticleSystem NormalPs;
    public ParticleSystem OneWayPs;
    public ParticleSystem SplatterPs;

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        EventChannelBus.Lib.OnStageDestroy.AddListener(OnStageDestroy);
        EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnStageSekiroStart);
    }

    void OnDisable()
    {
        EventChannelBus.Lib.OnStageDestroy.RemoveListener(OnStageDestroy);
        EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnStageSekiroStart);
    }

    public void CreateSplat(Vector2 pos, Vector2 size, int layer)
    {
        this.EmitSplat(pos, size, layer);
    }

    public void CreateSplatter(Vector2 pos, int actorMaxHp)
    {
        EmitSplatter(pos, actorMaxHp);
    }

    private void OnStageDestroy(EventChannelSO eventChannelSO)
    {
        NormalPs.Clear(true);
        OneWayPs.Clear(true);
        SplatterPs.Clear(true);
    }

    // 清楚单向平台墨水
    private void OnStageSekiroStart(EventChannelSO eventChannelSO)
    {
        OneWayPs.Clear(true);
    }

    private void EmitSplat(Vector2 pos, Vector2 size, int colliderLayer)
    {
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
        {
            position = pos,
            startSize3D = size,
        };

        // Layers other than the two platform layers emit nothing.
        if (colliderLayer == HyLayer.Layer_NormalPlatform)
        {
            var color0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal);
            var color1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal1);
            var color = Color.Lerp(color0, color1, Random.value);

            emitParams.startColor = color;
            NormalPs.Emit(emitParams, 1);
        }
        else if (colliderLayer == HyLayer.Layer_OneWayPlatform)
        {
            var color0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay);
            var color1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay1);
            var color = Color.Lerp(color0, color1, Random.value);

            emitParams.startColor = color;
            OneWayPs.Emit(emitParams, 1);
        }
    }

    private void EmitSplatter(Vector2 pos, int actorMaxHp)
    {
        var colorNormal0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal);
        var colorNormal1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatNormal1);
        var colorOneWay0 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay);
        var colorOneWay1 = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.SplatOneWay1);
        var color = RandomFrom4Color(colorNormal0, colorNormal1, colorOneWay0, colorOneWay1, Random.value);

        // applyShapeToPosition spreads the burst over the emitter shape around pos instead of
        // placing every particle at one point.
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
        {
            position = pos,
            startColor = color,
            applyShapeToPosition = true,
        };

        // 每 500 点生命值一个粒子
        int count = actorMaxHp / 500;
        // Integer division rounds down: 1200 HP gives 2, which is raised to 3; 2600 HP gives 5.
        count = Mathf.Max(count, 3); // 最少三个
        SplatterPs.Emit(emitParams, count);
    }

    /// <summary>
    /// Treats the four colors as a loop split into quarters and blends between neighbours. Example:
    /// 0.6 falls in [0.5, 0.75) and remaps to 0.4, giving Lerp(c2, c3, 0.4). Values from 0.75 up
    /// blend c3 back toward c0, so the loop closes at 1.
    /// </summary>
    private static Color RandomFrom4Color(Color c0, Color c1, Color c2, Color c3, float randomValue01)
    {
        Color ret;
        if (randomValue01 < 0.25f)
        {
            ret = Color.Lerp(c0, c1, Utility.Remap(randomValue01, 0f, 0.25f, 0, 1));
        }
        else if (randomValue01 < 0.5f)
        {
            ret = Color.Lerp(c1, c2, Utility.Remap(randomValue01, 0.25f, 0.5f, 0, 1));
        }
        else if (randomValue01 < 0.75f)
        {
            ret = Color.Lerp(c2, c3, Utility.Remap(randomValue01, 0.5f, 0.75f, 0, 1));
        }
        else
        {
            ret = Color.Lerp(c3, c0, Utility.Remap(randomValue01, 0.75f, 1f, 0, 1));
        }

        return ret;
    }
}
