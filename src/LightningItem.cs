/*
 * Fades a set of lightning sprites back toward a resting tint every frame. When the mountain
 * lightning event fires, it picks some of them and sets their tint straight to a flash color,
 * after which they fade back. Awake caches the current stage's config and subscribes to the event,
 * and OnDestroy unsubscribes. To pick the sprites, each one passes a chance check at
 * ResponseRatio01, and random extra picks are added until at least AtLeastCount are chosen. Before
 * the flash, the chosen sprites can optionally be moved to a random X inside the stage's camera
 * width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightningItem : MonoBehaviour
{
    public AlraroRenderDataSetter[] AllSetter;

    /// <summary>
    /// 点亮时 闪电位置X会不会随机一下
    /// </summary>
    public bool RandomPosX;
    
    public Color NormalColor = Color.clear;
    public Color ResponseColor = Color.white;

    /// <summary>
    /// 状态变换时 至少会点亮多少个
    /// </summary>
    public int AtLeastCount = 2;
    
    /// <summary>
    /// 响应比率
    /// </summary>
    public float ResponseRatio01 = 1;

    /// <summary>
    /// 颜色逐渐变换的速度
    /// </summary>
    private const float ColorMoveTowardSpeed = 0.4f;

    private StageConfig _stageConfig;
    
    private void Awake()
    {
        _stageConfig = ALRARO.VeldaRia.BattleLogic.Instance.CurrentStage.GetComponent<StageConfig>();
        
        EventChannelBus.Lib.OnMountain2Lightning.AddListener(OnEvent);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnMountain2Lightning.RemoveListener(OnEvent);
    }

    private void Update()
    {
        foreach (var setter in AllSetter)
        {
            MoveTowardColor(setter, NormalColor);
        }
    }
    
    private void MoveTowardColor(AlraroRenderDataSetter setter, Color targetColor)
    {
        setter.GetRuntimeMultiplier("_TintColor", out Color color);
        // Color converts to Vector4, so the step limits the straight-line distance over all four
        // channels: at 0.4 per second, going from white (1,1,1,1) to clear (0,0,0,0) covers a
        // distance of 2 and takes 5 seconds.
        color = Vector4.MoveTowards(color, targetColor, ColorMoveTowardSpeed * ALRARO.WbtTree.GeneralDeltaTime);
        setter.SetRuntimeMultiplier("_TintColor", color);
    }
    
    private void SetColor(AlraroRenderDataSetter setter, Color targetColor)
    {
        setter.SetRuntimeMultiplier("_TintColor", targetColor);
    }

    /// <summary>
    /// 挑出来的相应闪电
    /// </summary>
    private void OnEvent(EventChannelSO eventChannelSO)
    {
        List<AlraroRenderDataSetter> selected = new List<AlraroRenderDataSetter>();
        
        foreach (var setter in AllSetter)
        {
            if (RandomUtil.Check(ResponseRatio01))
            {
                selected.Add(setter);
            }
        }

        // Example: with AtLeastCount 2 and one setter passing the check, needMore is 1, so one
        // random extra is added.
        int needMore = AtLeastCount - selected.Count;
        if (needMore > 0)
        {
            // Sorting by a random key shuffles the array, and Take stops at the array length if
            // needMore is larger.
            IEnumerable<AlraroRenderDataSetter> extra = AllSetter.OrderBy(_ => UnityEngine.Random.value).Take(needMore);
            selected.AddRange(extra);
        }

        foreach (var setter in selected)
        {
            if (RandomPosX)
            {
                var pos = setter.transform.position; 
                // Half the camera bound width gives a range centered on world X zero.
                float width = _stageConfig.CameraBoundSize.x / 2;
                pos.x = UnityEngine.Random.Range(-width, width);
                setter.transform.position = pos;
            }
            SetColor(setter, ResponseColor);
        }
    }
}
