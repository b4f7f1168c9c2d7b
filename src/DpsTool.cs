/*
 * Measures damage dealt to enemies over a fixed window. Init subscribes to the damage and run-off
 * event channels, and StartTest arms or cancels a test. Tick, called with the frame time, moves
 * the state from a 3 second countdown to a 10 second measuring window and then back to idle. Only
 * events that arrive while Running add to the total, and GetText renders the current state as a
 * label.
 */
using System.Diagnostics;
using ALRARO.VeldaRia;
using Debug = UnityEngine.Debug;

/// <summary>
/// 用于测伤害的工具
/// </summary>
public class DpsTool
{
    /// 准备时间
    private const float PREPARE_TIME = 3;
    /// 运行时间
    private const float RUNNING_TIME = 10;

    private enum DpsToolState
    {
        Idle,
        Prepare,
        Running
    }

    private DpsToolState _state;
    private int _damageTotal;
    private float _elapsedTime;
    public bool IsReady { get; private set; }


    /// 初始化
    public void Init()
    {
        EventChannelBus.Lib.OnEnemyGotDamage.AddListener(HandleEvent);
        EventChannelBus.Lib.OnEnemyRunOff.AddListener(HandleEvent);

        IsReady = true;
    }


    /// 销毁
    public void Dispose()
    {
        EventChannelBus.Lib.OnEnemyGotDamage.RemoveListener(HandleEvent);
        EventChannelBus.Lib.OnEnemyRunOff.RemoveListener(HandleEvent);
    }

    /// <summary>
    /// Both channels land here and are read as HitHurtEventData. Events outside the Running window
    /// are ignored, so damage during the countdown is never counted.
    /// </summary>
    private void HandleEvent(EventChannelSO eventChannel)
    {
        if (_state != DpsToolState.Running)
        {
            return;
        }

        HitHurtEventData data = eventChannel.GetFirstParaValue<HitHurtEventData>();
        _damageTotal += data.Damage;
    }


    public void Tick(float deltaTime)
    {
        switch (_state)
        {
            case DpsToolState.Prepare:
                if (_elapsedTime < PREPARE_TIME)
                {
                    _elapsedTime += deltaTime;
                    break;
                }

                // The tick that crosses the threshold switches state without adding its deltaTime,
                // and the overshoot is kept: 3.02 elapsed starts Running at 0.02. Resetting the
                // total here discards anything left from an earlier test.
                _state = DpsToolState.Running;
                _damageTotal = 0;
                _elapsedTime -= PREPARE_TIME;
                break;

            case DpsToolState.Running:
                if (_elapsedTime < RUNNING_TIME)
                {
                    _elapsedTime += deltaTime;
                    break;
                }

                _state = DpsToolState.Idle;
                // The total is divided by 100 and printed with one decimal, so a total of 12300
                // prints as 123.0.
                UnityEngine.Debug.LogWarning($"[DPS] {RUNNING_TIME}s 内对敌伤害量为 {(_damageTotal / 100f):F1}");
                break;

            case DpsToolState.Idle:
                // do nothing
                break;
        }


    }


    public string GetText()
    {
        // Custom formats round. At 0.4s into Prepare the label shows "3", and at 2.4s into Running
        // it shows "08".
        return _state switch
        {
            DpsToolState.Idle => $"测试 DPS",
            DpsToolState.Prepare => $"测试即将开始：{(PREPARE_TIME - _elapsedTime):0}",
            DpsToolState.Running => $"剩余时间：{(RUNNING_TIME - _elapsedTime):00}",
            _ => null
        };
    }


    /// <summary>
    /// Acts as a toggle. From Idle it starts the countdown at zero elapsed, from Prepare it
    /// cancels, and from Running it stops and clears the total without logging a result.
    /// </summary>
    public void StartTest()
    {
        switch (_state)
        {
            case DpsToolState.Idle:
                _state = DpsToolState.Prepare;
                _elapsedTime = 0f;
                break;

            case DpsToolState.Prepare:
                _state = DpsToolState.Idle;
                break;

            case DpsToolState.Running:
                _state = DpsToolState.Idle;
                _damageTotal = 0;
                break;
        }
    }
}
