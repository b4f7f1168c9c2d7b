/*
 * On entry, raises OnBossBye on the shared event bus with the owner's enemy component and the
 * IsFake and ShowSekiro flags as named parameters, then finishes.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionDoTriggerEventBossBye : FsmStateAction
{
    public bool IsFake;
    public bool ShowSekiro = true;
    
    private ActorComponentEnemy _acEnemy;

    public override void Reset()
    {
        IsFake = false;
        ShowSekiro = true;
    }

    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acEnemy = brain.AcEnemy;
    }

    public override void OnEnter()
    {
        // Parameters are chained onto the channel before Trigger sends them.
        EventChannelBus.Lib.OnBossBye.AddPara("enemy", _acEnemy).AddPara("fakeBye", IsFake).AddPara("showSekiro", ShowSekiro).Trigger();
        Finish();
    }
}
