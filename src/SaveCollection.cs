/*
 * Converts between string-keyed dictionaries and a serializable array of key/value entries.
 * ToDictionary returns an empty dictionary for null data, and a later entry with the same key
 * overwrites an earlier one. ToSaveData returns null for null input and drops pairs whose value is
 * null; for value types no pair is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SaveCollection<T>
{
    public SaveEntry<T>[] Entries;
}

public static class SaveCollectionUtil
{
    public static Dictionary<string, T> ToDictionary<T>(this SaveCollection<T> data)
    {
        var result = new Dictionary<string, T>();
        if (data == null)
        {
            Debug.LogWarning("no data");
            return result;
        }

        foreach (var entry in data.Entries)
        {
            result[entry.Key] = entry.Value;
        }

        return result;
    }

    public static SaveCollection<TValue> ToSaveData<TValue>(
        this IEnumerable<KeyValuePair<string, TValue>> dictionary)
    {
        if (dictionary == null)
        {
            Debug.LogWarning("no data");
            return null;
        }

        return new SaveCollection<TValue>
        {
            Entries = dictionary
                .Where(pair => pair.Value != null)
                .Select(pair => new SaveEntry<TValue>() { Key = pair.Key, Value = pair.Value })
                .ToArray(),
        };
    }
}
