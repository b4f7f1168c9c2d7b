/*
 * Overwrites the remaining lifetime of one pulled runtime buff instance with a pulled value.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetBuffInstanceLifeTime : MonoBehaviour
{
    public FlowInput2<RuntimeBuff> BuffInstance;
    public FlowInput2<float> LifeTime;
    
    public void Execute()
    {
        BuffInstance.Pull().LifeTime = LifeTime.Pull();
    }
}
