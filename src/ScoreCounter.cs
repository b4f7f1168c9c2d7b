/*
 * Count is NonSerialized, so serialization keeps only TextKey and Score.
 */
using System;
using ALRARO.VeldaRia;

[Serializable]
public class ScoreCounter
{
    public string TextKey;
    public float Score;
    [NonSerialized]
    public int Count;
}
