/*
 * PlayMaker action that finishes once accumulated WbtTree.GeneralDeltaTime reaches Time; a Time of
 * zero or less finishes on entry.
 */
using HutongGames.PlayMaker;
using ALRARO;

[ActionCategory("Common")]
public class WbtWait : FsmStateAction
{
    public FsmFloat Time;
    private float _elapsedTime;

    public override void OnEnter()
    {
        if (Time.Value <= 0f)
        {
            Finish();
            return;
        }

        _elapsedTime = 0f;
    }

    public override void OnUpdate()
    {
        // The check runs before adding, so finishing comes one update after the threshold is
        // reached.
        if (_elapsedTime >= Time.Value)
        {
            Finish();
            return;
        }

        _elapsedTime += WbtTree.GeneralDeltaTime;
    }
}
