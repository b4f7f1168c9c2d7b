/*
 * Adds BuffToBeAdd to the pulled actor StackCount times, optionally with a fixed lifetime, and
 * lets listeners set up each new instance. Undo removes the same number of stacks.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlAddBuff : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> Actor;
    public StaticDataBuff BuffToBeAdd;
    public int StackCount = 1;
    public bool OverrideLifetime;
    public float NewLifetime;
    public UnityEvent SetupBuff;

    public RuntimeBuff BuffToBeSetup
    {
        get;
        private set;
    }

    public void Execute()
    {
        var component = Actor.Pull();
        for (int i = 0; i < StackCount; i++)
        {
            RuntimeBuff runtimeBuff;
            if(OverrideLifetime)
                runtimeBuff = component.AcBuff.AddBuffWithOverrideDuration(this.BuffToBeAdd, NewLifetime);
            else
                runtimeBuff = component.AcBuff.AddBuff(this.BuffToBeAdd);
            // Each new buff is visible through BuffToBeSetup only while SetupBuff runs and is
            // cleared to null after the loop.
            BuffToBeSetup = runtimeBuff;
            SetupBuff.Invoke();
        }
        BuffToBeSetup = null;
    }

    public void Undo()
    {
        var component = Actor.Pull();
        for (int i = 0; i < StackCount; i++)
        {
            component.AcBuff.RemoveBuff(BuffToBeAdd, false);
        }
    }
}
