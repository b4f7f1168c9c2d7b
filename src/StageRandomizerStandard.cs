/*
 * Generates terrain, waits one frame, then picks one platform group for each child PlatformPlacer.
 * Every assignment of groups to placers is enumerated, and those whose summed socket count falls
 * below MinSocketCount are dropped. One survivor is picked at random, and each placer is then
 * limited to its chosen group and places it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageRandomizerStandard : MonoBehaviour, IStageRandomizer
{
    public PlatformGroup[] PlatformGroups;
    
    public int MinSocketCount = 1;
    
    public IEnumerator Randomize()
    {
        TerrainGenerator terrainGenerator = GetComponentInChildren<TerrainGenerator>();
        terrainGenerator.Generate();
        
        yield return null;

        Debug.Log($"至少需要 {this.MinSocketCount} 个 OnPlatform");
        
        // 按执行顺序排序放平台
        PlatformPlacer[] placers = GetComponentsInChildren<PlatformPlacer>();
        if (placers.Length == 0)
        {
            yield break;
        }

        // With 3 groups of 1, 2 and 4 sockets, 2 placers and MinSocketCount 5, the 9 patterns
        // shrink to five: [0,2], [2,0], [1,2], [2,1] and [2,2].
        Solution[] solutionSpace = this.CalcSolutionSpace(placers).Where(solution => solution.SocketCount >= this.MinSocketCount).ToArray();
        Debug.Log($"共有 {Mathf.Pow(this.PlatformGroups.Length, placers.Length)} 种平台组合，满足需求的解有 {solutionSpace.Length} 个");
        // An empty solution space after filtering places nothing.
        if (solutionSpace.Length == 0)
        {
            Debug.LogWarning($"没有满足至少 {this.MinSocketCount} 个 OnPlatform 的平台组合");
            yield break;
        }
        Solution picked = RandomUtil.RandomPick(solutionSpace);
        Debug.Log("选中的解为：" + string.Join(", ", picked.GroupByPlacer.Values));
        foreach (var pair in picked.GroupByPlacer)
        {
            PlatformGroup group = pair.Value;
            PlatformPlacer placer = pair.Key;
            
           // Replacing the array limits the placer to the chosen group only.
           placer.PlatformGroups = new[] { group };
           placer.Placement();
        }
    }

    /// <summary>
    /// Yields every sequence of group indices of length depth, in lexicographic order, copying the
    /// prefix at each step; for 2 groups and depth 2 it gives [0,0], [0,1], [1,0], [1,1]. With no
    /// groups and depth above 0 it yields nothing.
    /// </summary>
    private IEnumerable<int[]> Recurse(int groupCount, int depth, int[] context)
    {
        if (depth <= 0)
        {
            yield return context;
        }
        else
        {
            for (int groupIndex = 0; groupIndex < groupCount; groupIndex++)
            {
                var candidate = context.Append(groupIndex).ToArray();

                foreach (var resolve in Recurse(groupCount, depth - 1, candidate))
                {
                    yield return resolve;
                }
            }
        }
    }

    private class Solution
    {
        public int SocketCount;
        public Dictionary<PlatformPlacer, PlatformGroup> GroupByPlacer;
    }

    /// <summary>
    /// Position i of a pattern picks the group for placers[i]; SocketCount sums the chosen groups,
    /// so a group used by several placers is counted once for each.
    /// </summary>
    private IEnumerable<Solution> CalcSolutionSpace(PlatformPlacer[] placers)
    {
        var depth = placers.Length;

        return Recurse(this.PlatformGroups.Length, depth, Array.Empty<int>())
            .Select(pattern =>
            {
                var dict = new Dictionary<PlatformPlacer, PlatformGroup>();
                for (int placerIndex = 0; placerIndex < pattern.Length; placerIndex++)
                {
                    PlatformPlacer placer = placers[placerIndex];
                    PlatformGroup group = this.PlatformGroups[pattern[placerIndex]];
                    dict[placer] = group;
                }

                return new Solution
                {
                    GroupByPlacer = dict,
                    SocketCount = pattern.Sum(groupIndex => this.PlatformGroups[groupIndex].SocketCount)
                };
            });
    }
}
