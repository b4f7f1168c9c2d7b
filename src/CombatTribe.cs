/*
 * Data asset describing an enemy group: the enemy type, a socket acquirement, whether it must be
 * killed, and an ordered list of steps, each giving a count and a black fire ratio in 0 to 1. The
 * default has five steps totalling 18, with ratios of 0.25 and 0.5 in the last two.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class CombatTribe : ScriptableObject
{
    [System.Serializable]
    public class Step
    {
        public int Count;

        [Range(0f, 1f)]
        public float BlackFireRatio;

        public Step(int count, float blackFireRatio)
        {
            Count = count;
            BlackFireRatio = blackFireRatio;
        }
    }

    public StaticDataEnemy Enemy;
    public SocketAcquirement SocketAcquirement;

    public bool MustKill = true;

    public List<Step> StepInfo = new List<Step>()
    {
        new Step(3, 0f),
        new Step(3, 0f),
        new Step(4, 0.0f),
        new Step(4, 0.25f),
        new Step(4, 0.5f),
    };
}
