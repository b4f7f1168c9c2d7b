/*
 * Uses a buff to block GP gain on HuangLaoBing. Adding the buff sets StopAddGp and starts a
 * countdown of Time seconds, and the flag is cleared either when the countdown ends during ticks
 * or when the buff is removed, whichever comes first. The flag lives on HuangLaoBing, not on the
 * buff's own subject.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlBuffStopHlbAddGp : MonoBehaviour, IBuffAddHandler, IBuffRemoveHandler, IBuffTickHandler
{
    public float Time = 3f;
    private float _timer;

    public void OnBuffAdd(RuntimeBuff instance)
    {
        _timer = Time;
        BattleLogic.Instance.HuangLaoBing.StopAddGp = true;
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        BattleLogic.Instance.HuangLaoBing.StopAddGp = false;
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        _timer -= deltaTime;
        // Once the timer has expired, every later tick sets the flag to false again until the buff
        // is removed.
        if (_timer <= 0)
        {
            BattleLogic.Instance.HuangLaoBing.StopAddGp = false;
        }
    }
}
