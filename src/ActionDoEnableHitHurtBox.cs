/*
 * On entry, switches all of the owner's hurt and hit boxes on or off according to Enable, then
 * finishes.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionDoEnableHitHurtBox : FsmStateAction
{
    public bool Enable;

    private ActorComponentHurt _acHurt;
    private ActorComponentHit _acHit;

    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acHurt = brain.AcHurt;
        _acHit = brain.AcHit;
    }

    public override void OnEnter()
    {
        // Either component may be absent; Unity's object check skips a missing or destroyed one
        // instead of calling into it.
        if (_acHurt)
        {
            _acHurt.EnableAllBoxes(Enable);
        }

        if (_acHit)
        {
            _acHit.EnableAllBoxes(Enable);
        }
        
        Finish();
    }
}
