using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Placeholder ultimate: its check always passes, activation only barks that there is no ultimate,
/// and it never runs, aims or ignores hurt.
/// </summary>
public class RlSkill_Null : RuntimeLogicSkill
{
    protected override void OnAcquire(){}

    protected override void OnWashOff(){}

    public override bool OnConditionCheck()
    {
        return true;
    }

    public override void Activate()
    {
        BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_no_ult");
    }

    public override void Tick(float deltaTime)
    {
    }

    public override bool CanAim()
    {
        return true;
    }

    public override bool IsRunning()
    {
        return false;
    }

    public override void GetStun()
    {
    }

    public override bool IgnoreHurt()
    {
        return false;
    }
}
