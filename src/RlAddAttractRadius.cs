/*
 * Grows the target's attraction radius by AddAmount each time Execute runs.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class RlAddAttractRadius : MonoBehaviour
{
    public ActorComponentAttractCollectable Target;

    public float AddAmount;
    public void Execute()
    {
        Target.AddRadius(AddAmount);
    }
}
