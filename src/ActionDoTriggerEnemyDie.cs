/*
 * On entry, tells the owner's enemy component to trigger its die logic and finishes; Awake must
 * have found an AcEnemy on the brain.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionDoTriggerEnemyDie : FsmStateAction
{
    private ActorComponentEnemy _acEnemy;

    public override void Reset()
    {
    }

    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acEnemy = brain.AcEnemy;
    }

    public override void OnEnter()
    {
        _acEnemy.TriggerEnemyDie();
        Finish();
    }
}
