using UnityEngine;

/// <summary>
/// Marker property attribute with no members, placed on serialized fields such as
/// ReorderPrefabVariant's child list.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute { }
