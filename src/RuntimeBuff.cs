/*
 * Plain data holder for one buff instance: stack count, timing, static data, subject and spawned
 * objects, with TimeScale starting at 1.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RuntimeBuff
{
    public int StackCount;
    public float LifeTime;
    public float ElapsedTime;

    public StaticDataBuff StaticData;
    public ActorComponentBuff Subject;
    public GameObject Object;
    public VfxObject Vfx;
    public ComponentIndex ComponentIndex;

    public float TimeScale = 1f;
}
