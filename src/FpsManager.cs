/*
 * Averages the per-frame FPS over each UpdateInterval and publishes it as formatted text, then
 * resets the accumulators for the next interval.
 */
using UnityEngine;

public class FpsManager : MonoBehaviour
{
    [Tooltip("多久刷新一次 FPS（秒）")]
    public float UpdateInterval = 0.5f;

    // FPS 被计算出来后存储在字符串中。
    // 将其放在这里以避免垃圾回收开销。
    private string _fpsText;
    public string FPSText => _fpsText;

    private float _accum;    // FPS 在间隔内的累积总和
    private int _frames;     // 在间隔内渲染的帧数
    private float _timeLeft; // 当前间隔剩余时间


    private void Start()
    {
        _timeLeft = UpdateInterval;
    }

    private void Update()
    {
        _timeLeft -= Time.deltaTime;
        // Each frame adds timeScale / deltaTime: at timeScale 1 and a 0.02 s frame that is 50.
        // Dividing by the frame count gives the average; at timeScale 0, each frame adds 0.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        if (_timeLeft <= 0.0)
        {
            float fps = _accum / _frames;
            string text = string.Format("{0:F2} FPS", fps);
            _fpsText = text;

            _timeLeft = UpdateInterval;
            _accum = 0.0f;
            _frames = 0;
        }
    }
}
