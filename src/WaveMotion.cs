/*
 * Sets local position every FixedUpdate to sines of shared time on x and y, with frequencies in
 * degrees per second. Frequency 360 is one cycle per second, and Phase offsets only the x axis.
 * Local z is always reset to 0.
 */
using UnityEngine;
using ALRARO;

// 让物体自由波动
public class WaveMotion : MonoBehaviour
{
    public float Phase = 180.0f;               //初始相位
    public float AmplitudeVertical = 5.0f;     //垂直摆动幅度
    public float AmplitudeHorizontal = 1.0f;   //水平摆动幅度
    public float FrequencyVertical = 360.0f;   //垂直摆动频率
    public float FrequencyHorizontal = 720.0f; //水平摆动频率

    private void FixedUpdate()
    {
        Transform t = transform;
        var y = AmplitudeVertical *
                Mathf.Sin(FrequencyVertical * Mathf.Deg2Rad * WbtTree.GeneralTimeSinceLoad);
        var x = AmplitudeHorizontal *
                Mathf.Sin(FrequencyHorizontal * Mathf.Deg2Rad * WbtTree.GeneralTimeSinceLoad + Phase * Mathf.Deg2Rad);

        t.localPosition = x * Vector3.right + y * Vector3.up;
    }
}
