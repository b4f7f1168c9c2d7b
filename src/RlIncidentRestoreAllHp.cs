/*
 * As a subject command, ignores the actor given to Init and sets the HLB's current and target
 * recovery HP to its maximum.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlIncidentRestoreAllHp : MonoBehaviour, ISubjectCommand
{
    public void Init(ActorComponentBase actor)
    {
    }

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        hlb.SetCurrentHp(hlb.AcHp.MaxHp);
        hlb.SetTargetRecoveryHp(hlb.AcHp.MaxHp);
    }
}
