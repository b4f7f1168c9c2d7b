/*
 * On entry, raises OnBossHello on the event bus carrying the owner's enemy component and the
 * ShowSekiro flag, then finishes; it works like the boss-bye action but has no fake flag.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionDoTriggerEventBossHello : FsmStateAction
{
    public bool ShowSekiro = true;
    
    private ActorComponentEnemy _acEnemy;

    public override void Reset()
    {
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
        EventChannelBus.Lib.OnBossHello.AddPara("enemy", _acEnemy).AddPara("showSekiro", ShowSekiro).Trigger();
        Finish();
    }
}
