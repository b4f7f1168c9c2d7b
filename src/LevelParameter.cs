/*
 * Serializable holder for one description string that still loads data saved as Text.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class LevelParameter
{
    [FormerlySerializedAs("Text")]
    public string Description;
}
