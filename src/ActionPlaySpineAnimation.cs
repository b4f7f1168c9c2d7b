/*
 * Plays a named animation on a track of the owner's Spine component. With FinishImmediately set it
 * finishes at once. Otherwise it holds a lock on the track and listens for Spine events through
 * the track entry. Each frame it forwards the last event, finishes when a non-looping animation
 * completes (then sending OnSpineComplete), or finishes after Duration seconds when Duration is
 * positive. OnExit releases the lock and unsubscribes.
 */
using System;
using HutongGames.PlayMaker;
using Spine;
using ALRARO;
using Event = Spine.Event;

public class ActionPlaySpineAnimation : FsmStateAction
{
    [ActionSection("Playback Parameters")] 
    public FsmInt Track;
    public FsmString AnimationName;
    public float StartTime;
    
    /// <summary>
    /// Values at or below zero, such as the default -1, mean no time limit.
    /// </summary>
    [HideIf(nameof(HideIfFinishImmediately))]
    public float Duration = -1;
    
    public bool FinishImmediately = true;
    public bool IsLoop;
    public bool IsReverse;
    
    [HideIf(nameof(HideIfFinishImmediately))]
    public bool UseSpineEventName;
    
    [ActionSection("Event")]
    [HideIf(nameof(HideIfFinishImmediately))]
    public FsmEventTarget Target = FsmEventTarget.Self;

    [HideIf(nameof(HideIfFinishImmediatelyOrUseSpineEventName))]
    public FsmEvent OnSpineEvent;
    
    [HideIf(nameof(HideIfFinishImmediately))]
    public FsmEvent OnSpineComplete;
    
    private float _elapsedTime;
    private string _spineEventName;
    private ActorComponentSpineAnimation _acSpineAnimation;
    private TrackEntry _trackEntry;

    public bool HideIfFinishImmediately()
    {
        return FinishImmediately;
    }

    public bool HideIfFinishImmediatelyOrUseSpineEventName()
    {
        return FinishImmediately || UseSpineEventName;
    }

    public override string AutoName()
    {
        string wait = FinishImmediately ? "" : ". Wait";
        return $"[Track{Track.Value}] Play \"{AnimationName.Value}\"{wait}";
    }

    public override void Reset()
    {
        Target.target = FsmEventTarget.EventTarget.GameObject;
    }

    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }

        ActorComponentBrain brain = Fsm.Owner.GetComponent<ActorComponentBrain>();
        _acSpineAnimation = brain.AcSpineAnimation;
        // Moves the animation object to a random z between 0 and 1 once at start.
        UnityEngine.Vector3 pos = _acSpineAnimation.transform.position;
        pos.z = UnityEngine.Random.Range(0, 1f);
        _acSpineAnimation.transform.position = pos;
    }

    public override void OnEnter()
    {
        _trackEntry = _acSpineAnimation.PlayAnimation(Track.Value, AnimationName.Value, IsLoop, IsReverse, StartTime);

        // With a null entry the action finishes at once, and OnExit then skips the release because
        // no lock was taken.
        if (_trackEntry == null)
        {
            Finish();
            return;
        }
        
        if (FinishImmediately)
        {
            Finish();
            return;
        }
        
        // The lock and the event subscription are taken only in waiting mode, which matches the
        // conditions OnExit checks before undoing them.
        _acSpineAnimation.AcquireLock(Track.Value);
        _trackEntry.Event += OnEvent;
        _elapsedTime = 0;
        _spineEventName = null;
    }

    public override void OnExit()
    {
        if (FinishImmediately || _trackEntry == null)
        {
            return;
        }
        
        _acSpineAnimation.ReleaseLock(Track.Value);
        _trackEntry.Event -= OnEvent;
    }

    public override void OnUpdate()
    {
        // Finish is called before OnSpineComplete is sent; a looping animation never ends this
        // way.
        if (_trackEntry.IsComplete && !IsLoop)
        {
            Finish();
            Fsm.Event(Target, OnSpineComplete);
            return;
        }

        if (Duration > 0)
        {
            _elapsedTime += WbtTree.GeneralDeltaTime;
            if (_elapsedTime > Duration)
            {
                Finish();
                return;
            }
        }

        // Only the latest Spine event since the last frame is forwarded; several events in one
        // frame collapse to the last.
        if (_spineEventName != null)
        {
            if (UseSpineEventName)
            {
                Fsm.Event(Target, _spineEventName);
            }
            else
            {
                Fsm.Event(Target, OnSpineEvent);
            }

            _spineEventName = null;
        }
    }

    private void OnEvent(TrackEntry trackEntry, Event evt)
    {
        _spineEventName = evt.Data.Name;
    }
}
