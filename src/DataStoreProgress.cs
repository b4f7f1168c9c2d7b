/*
 * Loads the progress nodes once in Awake and keeps them in load order. Each RewardKey is mapped to
 * its position, so a node can be found by key or by level, where a level is simply an array index.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStoreProgress : MonoBehaviour
{
    private StaticDataProgress[] _progresses;
    private Dictionary<string, int> _indexByRewardKey;

    private static DataStoreProgress Instance { get; set; }
    public static IList<StaticDataProgress> AllProgresses => Instance._progresses;

    private void Awake()
    {
        Instance = this;

        _progresses = Resources.LoadAll<StaticDataProgress>("StaticDataProgress");

        _indexByRewardKey = new Dictionary<string, int>();
        for (var i = 0; i < _progresses.Length; i++)
        {
            var progress = _progresses[i];
            // If two nodes share a RewardKey, the later index wins.
            _indexByRewardKey[progress.RewardKey] = i;
        }
    }

    public static bool HasRewardKey(string rewardKey)
    {
        return Instance._indexByRewardKey.ContainsKey(rewardKey);
    }

    /// <param name="rewardKey">必须确保对应的进度节点存在</param>
    public static int GetProgressIndex(string rewardKey)
    {
        return Instance._indexByRewardKey[rewardKey];
    }

    public static StaticDataProgress GetProgressByLevel(int level)
    {
        // Out-of-range levels return null instead of throwing; for example, with 5 nodes, level 5
        // and level -1 both give null.
        if (level < 0 || level >= Instance._progresses.Length)
        {
            return null;
        }

        return Instance._progresses[level];
    }

    public static int GetProgressCount()
    {
        return Instance._progresses.Length;
    }
}
