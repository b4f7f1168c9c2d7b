/*
 * Sets the owner's Spine time scale on entry and reapplies it every frame when EveryFrame is set.
 * By default it restores the scale saved on entry when the state exits.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionSetSpineAnimationTimeScale : FsmStateAction
{
    public FsmFloat TimeScale = 1.0f;
    public bool EveryFrame;
    public bool ResetOnExit = true;
    
    private ActorComponentSpineAnimation _acSpineAnimation;
    private float _originScale;

    public override void Awake()
    {
        if (UnityEngine.Application.isPlaying)
        {
            ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
            _acSpineAnimation = brain.AcSpineAnimation;
        }
    }

    public override void OnEnter()
    {
        // The scale is saved before it changes so OnExit can put it back; with ResetOnExit off,
        // the new scale stays after exit.
        _originScale = _acSpineAnimation.CurrentTimeScale;
        _acSpineAnimation.SetTimeScale(TimeScale.Value);

        if (!EveryFrame)
        {
            Finish();
        }
    }

    public override void OnExit()
    {
        if (ResetOnExit)
        {
            _acSpineAnimation.SetTimeScale(_originScale);
        }
    }

    public override void OnUpdate()
    {
        if (EveryFrame)
        {
            _acSpineAnimation.SetTimeScale(TimeScale.Value);
        }
    }
}
