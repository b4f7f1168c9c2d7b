/*
 * A campaign asset holding serializable level entries, each with a key and candidate themes.
 * GetTheme chooses a theme from the level's state. Unfinished always uses the first theme,
 * FirstFinished picks a variant from index 1 on, and AfterFinished picks from all themes. Finish
 * moves Unfinished to FirstFinished, and Begin moves FirstFinished to AfterFinished.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class HyLevel_legacy
{
    [FormerlySerializedAs("Name")] public string LevelKey;
    public HyTheme[] Themes;
    
    // 已经弃用的字段: 存档数据，对应当前level是否通关
    private LevelLegacyState _legacyState;

    /// <summary>
    /// 生成StageStepNode的时候会用
    /// </summary>
    /// <returns></returns>
    public HyTheme GetTheme()
    {
        // Themes must hold at least one entry; indexing an empty array throws.
        switch (_legacyState)
        {
            case LevelLegacyState.Unfinished:
                Debug.Log("未通关当前 level，一定使用第一个主题");
                return Themes[0];
            case LevelLegacyState.FirstFinished:
                if (Themes.Length > 1)
                {
                    Debug.Log("首次完成 level " + LevelKey + "，使用变体");
                    // The upper bound of the integer Range is exclusive, so with three themes this
                    // returns index 1 or 2.
                    return Themes[UnityEngine.Random.Range(1, Themes.Length)];
                }
                Debug.LogWarning("没有为 level " + LevelKey + " 配置多个theme，因此首次完成后不会有换主题变体效果");
                return Themes[0];
            case LevelLegacyState.AfterFinished:
                Debug.Log("已经见过变体，从全部主题随机");
                // Picks from 0 to Length-1, so the first theme can appear again.
                return Themes[UnityEngine.Random.Range(0, Themes.Length)];
            default:
                // Any other state value returns null.
                return null;
        }
    }
    
    /// <summary>
    /// 从main menu点击start button时调用
    /// </summary>
    public void Begin()
    {
        if (_legacyState == LevelLegacyState.FirstFinished)
        {
            _legacyState = LevelLegacyState.AfterFinished;
        }
    }
    
    /// <summary>
    /// 当通关此level后调用
    /// </summary>
    public void Finish()
    {
        // Only Unfinished moves forward, so calling Finish again changes nothing.
        switch (_legacyState)
        {
            case LevelLegacyState.Unfinished:
                _legacyState = LevelLegacyState.FirstFinished;
                break;
        }
    }

   
}

[CreateAssetMenu]
public class HyCampaign : ScriptableObject
{
    public HyLevel_legacy[] Levels;
}
