/*
 * Asset holding one difficulty row per step. FormerlySerializedAs lets data saved under the old
 * field name keep loading into AllStep.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class StepDifficultyConfigGroup : ScriptableObject
{
    [FormerlySerializedAs("AllRow")] public StepDifficultyConfig[] AllStep;
}

[System.Serializable]
public class StepDifficultyConfig
{
    public int WaveTribeCount;

    public int GuestTribeCount;

    /// <summary>
    /// Inspector sliders keep both lock probabilities and the native ratio between 0 and 1.
    /// </summary>
    [Range(0f, 1f)]
    public float OneLockProb;

    [Range(0f, 1f)]
    public float TwoLockProb;

    [Range(0f, 1f)]
    public float NativeRatio01 = 1f;

    public int MaxWaveTribeTypeCount = 2;

    public int MaxGuestTribeTypeCount = 1;

    public int TotalCoin = 10;

    public int BingCount = 1;
}
