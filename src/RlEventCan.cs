/*
 * Gate for spending a perk: ConditionCheck asks Check listeners for objections, and Execute
 * removes the perk in Can and then raises Next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventCan : MonoBehaviour
{
    [System.NonSerialized]
    public RuntimePerk Can;
    public UnityEvent Check;
    public UnityEvent Next;
    private List<string> _noUseReason;

    /// <summary>
    /// Starts a fresh reason list, lets Check listeners call PreventExecute, and passes only when
    /// none added a reason.
    /// </summary>
    public bool ConditionCheck(out IEnumerable<string> failureReasons)
    {
        _noUseReason = new List<string>();
        Check.Invoke();
        failureReasons = _noUseReason;
        return _noUseReason.Count == 0;
    }

    /// <summary>
    /// Meant to be called from Check listeners, since the list is created by ConditionCheck.
    /// </summary>
    public void PreventExecute(string reason)
    {
        _noUseReason.Add(reason);
    }

    public void Execute()
    {
        PerkSystem.Instance.RemovePerk(Can);
        Next.Invoke();
    }
}
