/*
 * A static registry of buff assets loaded from Resources by Id. Each buff's stack capacity and
 * lifetime reset to its defaults on every scene load and can be changed in between. The static
 * methods go through the instance set in Awake, so that Awake must have run, and capacity lookups
 * also need a scene load after it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WheelzitProject;
using ALRARO.VeldaRia;

public class DataStoreBuff : MonoBehaviour
{
    private const string BUFF_PATH = "StaticDataBuff";
    private readonly Dictionary<int, StaticDataBuff> _buffById = new Dictionary<int, StaticDataBuff>();
    private readonly Dictionary<StaticDataBuff, int> _capacityByBuff = new Dictionary<StaticDataBuff, int>();
    private readonly Dictionary<StaticDataBuff, float> _lifeTimeByBuff = new Dictionary<StaticDataBuff, float>();
    private static DataStoreBuff _instance;

    private void Awake()
    {
        _instance = this;
        // 加载并注册所有 items


        var buffs = Resources.LoadAll<StaticDataBuff>(BUFF_PATH);

        foreach (var buff in buffs)
        {
            // A later asset with the same Id replaces the earlier one.
            _buffById[buff.Id] = buff;
        }

        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {

        Debug.Log("初始化 buff 时长");
        // Runs on every scene load, so capacity additions and lifetime overrides last only until
        // the next scene.
        foreach (var buff in _buffById.Values)
        {
            _capacityByBuff[buff] = buff.DefaultStackCapacity;
        }  

        foreach (var buff in _buffById.Values)
        {
            _lifeTimeByBuff[buff] = buff.DefaultLifeTime;
        }
    }

    public static StaticDataBuff GetBuff(int pk)
    {
        // The dictionary indexer throws for an unknown id.
        var ret = _instance._buffById[pk];
        return ret;
    }
    
    public static int GetCapacity(int pk)
    {
        var buff = GetBuff(pk);
        var ret = _instance._capacityByBuff[buff];
        return ret;
    }
    
    public static float GetLifeTime(StaticDataBuff buff)
    {
        if (!_instance._lifeTimeByBuff.TryGetValue(buff, out float lifeTime))
        {
            Debug.LogWarning($"没找到 buff 时间: {buff}");
            return 0;
        }

        return lifeTime;
    }


    public static int GetCapacity(StaticDataBuff buff)
    {
        var ret = _instance._capacityByBuff[buff];
        return ret;
    }


    public static void AddStackCapacity(int pk, int count)
    {
        var buff = GetBuff(pk);
        AddStackCapacity(buff, count);
    }

    public static void AddStackCapacity(StaticDataBuff buff, int count)
    {
        // Adds to the current value; a negative count lowers it, and a buff with no entry throws.
        _instance._capacityByBuff[buff] += count;
    }

    public static void SetLifeTimeOverride(StaticDataBuff buff, float lifeTime)
    {
        _instance._lifeTimeByBuff[buff] = lifeTime;
    }

    public static void RemoveLifeTimeOverride(StaticDataBuff buff)
    {
        if (!_instance._lifeTimeByBuff.ContainsKey(buff))
        {
            Debug.LogWarning("之前没有 override");
        }

        // After the warning, this writes the default even when no entry existed.
        _instance._lifeTimeByBuff[buff] = buff.DefaultLifeTime;
    }
}
