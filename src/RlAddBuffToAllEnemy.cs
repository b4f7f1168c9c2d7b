/*
 * Applies BuffToBeAdd to every enemy within Radius of the hero's centre, optionally overriding its
 * lifetime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO;
using ALRARO.VeldaRia;

public class RlAddBuffToAllEnemy : MonoBehaviour
{
    public StaticDataBuff BuffToBeAdd;
    public float Radius = 30;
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
        var center = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        List<ActorComponentBase> results = new List<ActorComponentBase>();
        // A fresh list is filled on each call, so enemies from an earlier call are not reused.
        ActorUtil.OverlapActorBase(center, Radius, ActorType.Enemy, results);
        for (int i = 0; i < results.Count; i++)
        {
            var component = results[i];
            RuntimeBuff runtimeBuff;
            if (OverrideLifetime)
                runtimeBuff = component.AcBuff.AddBuffWithOverrideDuration(this.BuffToBeAdd, NewLifetime);
            else
                runtimeBuff = component.AcBuff.AddBuff(this.BuffToBeAdd);
            // As in RlAddBuff, listeners read BuffToBeSetup during SetupBuff; it is cleared
            // afterwards and stays null when no enemy is in range.
            BuffToBeSetup = runtimeBuff;
            SetupBuff.Invoke();
        }
        BuffToBeSetup = null;
    }
}
