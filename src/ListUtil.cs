/*
 * Extension helpers: take and remove the last list element, and average a list of Vector3 points.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListUtil
{
    public static T PopLast<T>(this IList<T> list)
    {
        T ret = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        return ret;
    }

    public static Vector3 CenterOfMass(this IList<Vector3> list)
    {
        // With an empty list the sum is divided by zero, which gives NaN components.
        return list.Aggregate(Vector3.zero, (vector, total) => vector + total) / list.Count;
    }
}
