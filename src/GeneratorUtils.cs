/*
 * Static geometry helpers: split a segment into evenly spaced points, get the four XY corners of a
 * Bounds, and build a table of values that follow a power curve between a minimum and a maximum.
 */
using UnityEngine;

public static class GeneratorUtils
{
    /// <summary>
    /// 生成线段上的点
    /// </summary>
    /// <param name="from">位置A</param>
    /// <param name="to">位置B</param>
    /// <param name="count">切割数量，包含两个端点</param>
    /// <returns> 从A到B生成的切割点列表</returns>
    public static Vector3[] SliceLine(Vector3 from, Vector3 to, int count)
    {
        // Only x and y are interpolated, so every point has z 0. The step divides by count - 1, so
        // count is expected to be at least 2. Example: (0,0) to (4,2) with count 3 gives (0,0),
        // (2,1), (4,2).
        var result = new Vector3[count];
        var diff = to - from;
        var xStep = diff.x / (count - 1);
        var yStep = diff.y / (count - 1);
        for (int i = 0; i < count; i++)
        {
            var x = from.x + xStep * i;
            var y = from.y + yStep * i;
            result[i] = new Vector3(x, y);
        }

        return result;
    }

    /// <summary>
    /// Corners ignore the z extent and keep the center's z; top means larger y.
    /// </summary>
    public static Vector3 TopLeft(this Bounds bounds)
    {
        return bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y);
    }
    
    public static Vector3 TopRight(this Bounds bounds)
    {
        return bounds.center + new Vector3(bounds.extents.x, bounds.extents.y);
    }
    
    public static Vector3 BottomLeft(this Bounds bounds)
    {
        return bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y);
    }
    
    public static Vector3 BottomRight(this Bounds bounds)
    {
        return bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y);
    }
    
    /// <summary>
    /// 生成指数曲线（1级最小值，最高级最大值）
    /// </summary>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    /// <param name="levels"></param>
    /// <param name="exponentialFactor"></param>
    /// <returns></returns>
    public static float[] GenerateExponentialCurve(float minValue, float maxValue, int levels, float exponentialFactor)
    {
        // i/(levels-1) runs from 0 to 1, is raised to the factor, then scaled into the range;
        // levels is expected to be at least 2. Example: min 10, max 50, levels 3, factor 2 gives
        // 10, 20, 50.
        float[] thresholds = new float[levels];
        float range = maxValue - minValue;

        for (int i = 0; i < levels; i++)
        {
            // 使用指数公式生成阈值
            thresholds[i] = Mathf.Pow((float)i / (levels - 1), exponentialFactor) * range + minValue;
        }

        return thresholds;
    }
}
