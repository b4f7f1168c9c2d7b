/// <summary>
/// Counts play time in whole seconds. Tick emits one event per full second banked in _timer and
/// keeps the fraction, then adds deltaTime, so each event fires one tick after its second
/// completes. The getter and setter read or overwrite the stored total.
/// </summary>
public class StatisticRuntimePlayTime : StatisticRuntime
{
    private float _timer;

    public override void Tick(float deltaTime)
    {
        while (_timer >= 1f)
        {
            StatisticManager.Instance.Event(GetSchema());
            _timer -= 1;
        }

        _timer += deltaTime;
    }

    public static string GetSchema() => "playtime";

    public int GetPlayTime()
    {
        return StatisticManager.Instance.GetValue(GetSchema());
    }

    public void SetPlayTime(int seconds)
    {
        StatisticManager.Instance.SetValue(GetSchema(), seconds);
    }
}
