/*
 * Drives the lobby gate's open and close visuals and sound. The vortex alpha fades toward 1 while
 * open and toward 0 while closed, and its sprite and light color come from the chosen run or from
 * defaults. OpenTheDoor stores the run, refreshes the vortex, plays the jump animation, starts the
 * open sounds and raises the gate-open event. The door is marked open by AnimationEvent_HouseStomp
 * or by SetDoorOpen. CloseTheDoor clears the open state, stops the loop sound and raises the close
 * event.
 */
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.Assets;

public class LobbyGate : MonoBehaviour
{
    public Sprite DefaultVortexSprite;

    public Color DefaultVortexColor;

    public AlraroRenderDataSetter[] VortexSetters;

    public ParticleSystem LightPs;

    private Animator _animator;
    
    private bool _doorOpen;
    
    private float _currentAlpha;
    
    private HyRun _runSO;
    
    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnDestroy()
    {
        // Stops the loop sound on destroy, so it ends even if the door is never closed.
        HyAudio.PostEvent(AK.EVENTS.STOP_LOBBYGATEOPEN_LOOP, gameObject);
    }

    private void Start()
    {
        foreach (var setter in VortexSetters)
        {
            // The vortex starts fully transparent.
            setter.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, 0));
        }
    }

    private void Update()
    {
        // A step of 2 per second makes a full fade in or out take 0.5 s.
        _currentAlpha = Mathf.MoveTowards(_currentAlpha, _doorOpen ? 1 : 0, WbtTree.GeneralDeltaTime * 2);
        foreach (var setter in VortexSetters)
        {
            setter.SetRuntimeMultiplier("_TintColor", new Color(1, 1, 1, _currentAlpha));
        }
    }

    private void RefreshVortex()
    {
        // A null or destroyed run falls back to the default sprite and color.
        var spr = _runSO ? _runSO.LobbyGateVortexSprite : DefaultVortexSprite;
        var color = _runSO ? _runSO.LobbyGateVortexLightColor : DefaultVortexColor;

        foreach (var setter in VortexSetters)
        {
            ((SpriteRenderer)setter.Renderer).sprite = spr;
        }

        // Reading material gives this renderer its own material instance, so the tint affects only
        // this particle system.
        LightPs.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", color);
    }

    public void SetDoorOpen()
    {
        RefreshVortex();
        _doorOpen = true;
    }

    public void AnimationEvent_HouseStomp()
    {
        _animator.SetBool("Open", true);
        // Sets the open state along with the animator, so the vortex starts fading in from this
        // point.
        _doorOpen = true;

        LightPs.Play();
    }

    public void OpenTheDoor(HyRun runSO)
    {
        _animator.SetTrigger("Jump");
        _runSO = runSO;
        RefreshVortex();
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_LOBBYGATEOPEN, gameObject);
        HyAudio.PostEvent(AK.EVENTS.PLAY_LOBBYGATEOPEN_LOOP, gameObject);
        
        EventChannelBus.Lib.OnGateOpen.Trigger();
    }

    public void CloseTheDoor()
    {
        _animator.SetBool("Open", false);
        _doorOpen = false;
        HyAudio.PostEvent(AK.EVENTS.PLAY_LOBBYGATECLOSE, gameObject);
        HyAudio.PostEvent(AK.EVENTS.STOP_LOBBYGATEOPEN_LOOP, gameObject);
        
        EventChannelBus.Lib.OnGateClose.Trigger();
    }
}
