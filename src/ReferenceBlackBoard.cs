/*
 * Turns serialized key/object pairs into a dictionary so callers can fetch typed references by
 * string key. Awake builds it unless Init already did, and a later pair overwrites an earlier pair
 * with the same key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReferenceBlackBoard : MonoBehaviour
{
    [Serializable]
    class Pair
    {
        public string Key;
        public UnityEngine.Object Value;
    }

    [SerializeField] 
    private Pair[] Pairs;

    private Dictionary<string, UnityEngine.Object> _lutCache;

    public bool IsReady => _lutCache != null;

    void Awake()
    {
        if (!IsReady)
        {
            Init();
        }
    }

    public void Init()
    {
        _lutCache = BuildLut();
    }

    private Dictionary<string, UnityEngine.Object> BuildLut()
    {
        Dictionary<string, UnityEngine.Object> lut = new Dictionary<string, UnityEngine.Object>();
        foreach (Pair pair in Pairs)
        {
            lut[pair.Key] = pair.Value;
        }
        return lut;
    }

    public T GetReference<T>(string key) where T : UnityEngine.Object
    {
        var lut = _lutCache;
        // Before initialisation, each call builds a fresh table and does not keep it.
        if (lut == null)
        {
            Debug.LogWarning("还没初始化" + key);
            lut = BuildLut();
        }
        
        if (!lut.TryGetValue(key, out var value))
        {
            Debug.LogWarning("没有 key " + key);
            return null;
        }

        // A stored object of another type gives null, the same as a missing key.
        if (value is not T typed)
        {
            Debug.LogWarning("类型不匹配" + key);
            return null;
        }
        return typed;
    }
}
