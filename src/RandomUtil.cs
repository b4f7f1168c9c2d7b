/*
 * Static random helpers built on UnityEngine.Random: list extensions for shuffling and picking, a
 * probability check, point samplers for rectangles, rings and ellipses, weighted index selection,
 * and a skewed [0, 1] sampler with a chosen mean. The pick helpers log and return default(T) for a
 * null or empty list instead of throwing, and the list extensions change the list in place.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RandomUtil
{
    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n -= 1;
            // Fisher–Yates from the back: the int Random.Range excludes its maximum, so k covers
            // 0..n and an item may stay put. For three items, n=2 swaps with 0–2, then n=1 swaps
            // with 0–1; lists of 0 or 1 items are untouched.
            var k = Random.Range(0, n + 1);
            (list[n], list[k]) = (list[k], list[n]);
        }
    }

    public static T RandomPick<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            Debug.LogWarning("对空列表随机挑选，返回默认值");
            return default(T);
        }

        // The int Random.Range excludes the upper bound, so every index from 0 to Count-1 can come
        // up.
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomPickAndRemove<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            Debug.LogError("RandomPickAndRemove 调用异常，返回默认值");
            return default(T);
        }

        // Uses the same uniform index as RandomPick; RemoveAt shifts later items down, so the list
        // shrinks by one.
        int index = Random.Range(0, list.Count);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static T PickAndRemove<T>(this IList<T> list, int index)
    {
        if (list == null || list.Count == 0)
        {
            Debug.LogError("RandomPickAndRemove 调用异常，返回默认值");
            return default(T);
        }

        // Only emptiness is checked, so index must already be within range.
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// 概率检查
    /// </summary>
    /// <param name="successRate">成功率，0~1，1为一定成功</param>
    /// <returns>返回检查结果，true为成功，false为失败</returns>
    public static bool Check(float successRate)
    {
        // Random.value lies in [0, 1], so a rate of 1 or more always passes, and a rate of 0.3
        // passes on rolls up to 0.3, about 30% of the time.
        if (Random.value > successRate)
            return false;
        else
            return true;
    }

    public static Vector3 RandomPointInRectangle(Vector3 extent)
    {
        // extent holds half sizes: (2, 1, 0) yields x in [-2, 2] and y in [-1, 1]; z is always 0.
        float halfWidth = extent.x;
        float halfHeight = extent.y;

        float x = Random.Range(-halfWidth, halfWidth);
        float y = Random.Range(-halfHeight, halfHeight);

        return new Vector3(x, y);
    }

    public static Vector3 RandomPointInDoughnut(float externalRadius, float internalRadius = 0f)
    {
        float angle = Random.Range(0f, 360f);
        // The radius is uniform between the two radii, not uniform by area, so points gather
        // toward the inner edge; rotating Vector3.left about Z keeps the point in the XY plane.
        float radius = Random.Range(internalRadius, externalRadius);
        return Quaternion.Euler(0f, 0f, angle) * Vector3.left * radius; 
    }

    public static Vector3 RandomPointInEllipse(Vector3 extent, float internalRatio = 0f)
    {
        float angle = Random.Range(0f, 360f);
        // A circle point at radius ratio internalRatio..1 is scaled per axis; extent (4, 2, 0) at
        // ratio 1 lands on the ellipse with half axes 4 and 2.
        float radius = Random.Range(internalRatio, 1f);
        return Vector3.Scale(Quaternion.Euler(0f, 0f, angle) * Vector3.left * radius, extent);
    }

    /// <summary>
    /// 针对所有非负权重归一化后随机返回index
    /// 非法权重视为0权重
    /// 若无合法权重返回-1
    /// </summary>
    public static int GetRandomWeightedIndex(float[] weights) {
        if (weights == null || weights.Length == 0)
            return -1;

        float totalWeight = 0f;

        for (int i = 0; i < weights.Length; i++)
        {
            float w = weights[i];
            // The first positive-infinity weight wins outright, before any roll.
            if (float.IsPositiveInfinity(w))
            {
                return i;
            }
            
            // Negative weights, negative infinity and NaN add nothing to the total.
            if (!(w < 0f) && !float.IsNaN(w))
                totalWeight += weights[i];
        }

        float valueToTest = Random.value;
        float current = 0f;
        for (int i = 0; i < weights.Length; i++)
        {
            float w = weights[i];
            // Each weight adds its share of the total: weights {1, 0, 3} reach 0.25 at index 0 and
            // 1.0 at index 2, so a roll of 0.6 returns 2. With no positive weight, every entry is
            // skipped and -1 is returned.
            if (float.IsNaN(w) || w <= 0f) continue;

            current += w / totalWeight;
            if (current >= valueToTest)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 获取一个 期望为expect的 [from, to]之间的随机浮点数
    /// </summary>
    public static float RandomValueWithExpect(float from, float to, float expect)
    {
        float totalWidth = to - from;
        // Maps expect into [0, 1] and back: from 10, to 20 and expect 17.5 give ratio 0.75, so the
        // result is 10 plus the sample times 10.
        float expectRatio = (expect - from) / totalWidth;
        return from + RandomValueWithExpect(expectRatio) * totalWidth;
    }

    /// <summary>
    /// 获取一个 期望为expect的 [0, 1]之间的随机浮点数
    /// </summary>
    public static float RandomValueWithExpect(float expect)
    {
        // Power sample on [0, 1]: u^k has mean 1/(k+1), so k = (1-expect)/expect gives mean expect;
        // the upper half mirrors it. expect must be in [0, 1].
        float random_value = Random.value;
        float result;
        if (expect <= 0.5f)
        {
            // With expect 0.25 the exponent is 3, so a roll of 0.5 gives 0.125.
            result = Mathf.Pow(random_value, (1 - expect) / expect);
        }
        else
        {
            // Mirror case: expect 0.75 gives exponent 3, so a roll of 0.5 gives 1 - 0.125 = 0.875.
            result = 1 - Mathf.Pow(random_value, expect / (1 - expect));
        }

        return result;
    }
}
