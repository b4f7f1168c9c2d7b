/*
 * Passes SuccessRate to RandomUtil.Check and fires Success when it returns true, or Failure
 * otherwise, so exactly one event fires per Check.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlConditionRandomBranch : MonoBehaviour
{
    /// <summary>
    /// The Range attribute only limits the inspector field to 0..1.
    /// </summary>
    [Range(0, 1f)]
    public float SuccessRate = .5f;

    public UnityEvent Success;

    public UnityEvent Failure;

    public void Check()
    {
        if (RandomUtil.Check(SuccessRate))
        {
            Success.Invoke();
        }
        else
        {
            Failure.Invoke();
        }
    }
}
