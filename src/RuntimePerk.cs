/*
 * Plain data holder pairing a perk's static data with its GameObject and integer lifetime.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RuntimePerk
{
    public int LifeTime;
    public GameObject Object;
    public StaticDataPerk StaticData;
}
