/*
 * Passes Possibility to RandomUtil.Check and fires Success when it returns true, and nothing
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlConditionRandomChance : MonoBehaviour
{
    [Range(0, 1f)]
    public float Possibility = .5f;

    public UnityEvent Success;

    public void Check()
    {
        if (RandomUtil.Check(Possibility))
        {
            Success.Invoke();
        }
    }
}
