using System;
using UnityEngine;

/// <summary>
/// Serializable pairing of a prefab reference with an integer count.
/// </summary>
[Serializable]
public struct PrefabWithCount
{
    public GameObject Prefab;
    public int Count;
}
