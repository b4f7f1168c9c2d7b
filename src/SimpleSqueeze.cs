/*
 * Gives an object a squash-and-stretch pulse by driving its X and Y scale in opposite directions
 * from one cosine wave.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class SimpleSqueeze : MonoBehaviour
{
    public float Min = 0.8f;
    public float Max = 1.2f;
    public float Speed = 30;

    private float _timer;

    private void OnEnable()
    {
        // A random start time keeps copies of this effect out of step.
        _timer = Random.Range(0, Mathf.PI);
    }

    private void Update()
    {
        _timer += WbtTree.GeneralDeltaTime;

        var value = Mathf.Cos(Speed * _timer);
        
        // With defaults, a cosine of 1 gives X 1.2 and Y 0.8, and a cosine of 0 gives 1 on both
        // axes.
        var valueX = Utility.Remap(value, -1f, 1f, Min, Max);
        var valueY = Utility.Remap(value, -1f, 1f, Max, Min);
        
        transform.localScale = new Vector3(valueX, valueY, 1);
    }
}
