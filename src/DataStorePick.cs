/*
 * Loads all StaticDataPick assets once in Awake and serves them through static lookups by type and
 * by Id. Every static member reads the instance set in Awake, so none works before it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStorePick : MonoBehaviour
{
    private static DataStorePick _instance;

    private readonly Dictionary<PickType, List<StaticDataPick>> _picksByType = new();
    private readonly Dictionary<int, StaticDataPick> _pickById = new();

    private const string PICK_PATH = "StaticDataPick";

    public static IEnumerable<StaticDataPick> AllPicks => _instance._pickById.Values;

    private void Awake()
    {
        _instance = this;

        var foods = new List<StaticDataPick>();
        var drops = new List<StaticDataPick>();
        // Only Drop and Food get lists. Other types are indexed by Id alone, and GetPicks returns
        // null for them.
        _picksByType[PickType.Drop] = drops;
        _picksByType[PickType.Food] = foods;

        var picks = Resources.LoadAll<StaticDataPick>(PICK_PATH);
        foreach (var pick in picks)
        {
            switch (pick.Type)
            {
                case PickType.Drop:
                    drops.Add(pick);
                    break;
                case PickType.Food:
                    foods.Add(pick);
                    break;
            }

            // A later asset with the same Id replaces the earlier one.
            _pickById[pick.Id] = pick;
        }
    }

    public static List<StaticDataPick> GetPicks(PickType type)
    {
        if (_instance._picksByType.TryGetValue(type, out var picks))
        {
            return picks;
        }

        Debug.LogError("dic 中找不到: " + type);
        return null;
    }

    public static StaticDataPick GetPick(int id)
    {
        // An unknown id throws KeyNotFoundException.
        return _instance._pickById[id];
    }
}
