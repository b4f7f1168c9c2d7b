/*
 * A UI card that runs its visuals through a state machine and reports each stage through C# events
 * and per-call callbacks. Awake registers eight states and starts in the default state, and Update
 * ticks the active state every frame. The public Set methods switch state and then pass the
 * caller's completion callback to that state's Setup. Pointer handlers only flip a hover flag,
 * which the default state turns into scale, colour and hover events. Most states are tween or
 * coroutine sequences that end by invoking the stored callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ALRARO;

[DisallowMultipleComponent]
public class CardComponentBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// The breath value swings between -1 and 1, so the background scale moves between 0.984 and
    /// 1.016.
    /// </summary>
    private const float BgBreathAmplitude = 0.016f;
    /// <summary>
    /// Target scale while hovered in the default state, and the size a stamp snaps to before it
    /// shrinks back to 1.
    /// </summary>
    private const float HoverScale = 1.1f;

    [Header("Components")] public Image Bg;
    public Image Black;
    public GameObject FireGo;

    /// <summary>
    /// Set only by the pointer enter and exit handlers, whatever the state. Only the default state
    /// reads it.
    /// </summary>
    private bool _hovering;
    public CanvasGroup StampLabel;
    public CanvasGroup PlaceHolderCanvasGroup;
    public CanvasGroup CardCanvasGroup;

    #region State

    private StateMachine<CardComponentBase> _stateMachine;

    private void Awake()
    {
        // Every state a Set method switches to must be registered here. The card begins in the
        // default state, so clicks and hover react from its first frame.
        _stateMachine = new StateMachine<CardComponentBase>(this);
        _stateMachine.AddState<StateDefault>();
        _stateMachine.AddState<StateFadeOut>();
        _stateMachine.AddState<StateZip>();
        _stateMachine.AddState<StateStamp>();
        _stateMachine.AddState<StateShake>();
        _stateMachine.AddState<StateCharge>();
        _stateMachine.AddState<StateChew>();
        _stateMachine.AddState<StateComplete>();
        _stateMachine.ChangeState<StateDefault>();
    }

    private void OnDestroy()
    {
        // Kills every tween whose target is this component, which includes the default state's
        // breathing loop.
        DOTween.Kill(this);
        OnChargeStart = null;
        OnChargeComplete = null;
        OnStampHeavyStart = null;
        OnStampLightStart = null;
        OnStampComplete = null;
        OnChewComplete = null;
        OnHoverEnter = null;
        OnHoverExit = null;
        OnFadeOut = null;
        OnClicked = null;
    }

    private void Update()
    {
        // Ticks the active state on the same moment time scale that the tweens use.
        _stateMachine.Tick(WbtTree.MomentDeltaTime);
    }

    #region Callbacks

    public event Action OnDefault;
    public event Action OnComplete;
    public event Action OnChargeStart;
    public event Action OnChargeComplete;
    public event Action OnStampHeavyStart;
    public event Action OnStampLightStart;
    public event Action OnStampComplete;
    public event Action OnChewComplete;
    public event Action OnHoverEnter;
    public event Action OnHoverExit;
    public event Action OnFadeOut;
    public event Action<CardComponentBase> OnClicked;

    #endregion

    private class StateDefault : State<CardComponentBase>
    {
        private Tweener _breathTween;
        private float _breathFloat;
        private bool _cacheIsHover;

        public override void Enter()
        {
            Context.Black.gameObject.SetActive(false);
            Context.StampLabel.gameObject.SetActive(false);
            Context.FireGo.SetActive(true);
            _cacheIsHover = false;
            // A looping yoyo tween from -1 to 1 over 0.2 s, with a random start delay of up to 0.2
            // s so that several cards don't breathe in step. It only stores the value, and Tick
            // applies it to the background.
            _breathTween = WbtDOTween.Float(WbtTree.ScaleType.Moment, -1, 1, 0.2f, f =>
                {
                    _breathFloat = f;
                })
                .SetEase(Ease.InOutQuad)
                .SetLoops(-1, LoopType.Yoyo)
                .SetDelay(UnityEngine.Random.Range(0f, 0.2f))
                .SetTarget(Context);

            Context.OnDefault?.Invoke();
        }

        public override void Exit()
        {
            // Stops the endless breathing loop so that it does not keep writing _breathFloat after
            // the state is left.
            _breathTween.Kill();
        }

        public override void Tick(float deltaTime)
        {
            // Edge detection: hover events fire only when the flag changes. Enter resets the cache
            // to false, so re-entering this state while the pointer is over the card raises
            // OnHoverEnter on the first tick.
            if (_cacheIsHover != Context._hovering)
            {
                _cacheIsHover = Context._hovering;
                if (_cacheIsHover)
                {
                    Context.OnHoverEnter?.Invoke();
                }
                else
                {
                    Context.OnHoverExit?.Invoke();
                }
            }

            float tScale = 1;
            Color tc = Context.DefaultColor;
            if (Context._hovering)
            {
                tScale = HoverScale;
                tc = Context.HoverColor;
            }

            // Moves 30% of the remaining distance each frame rather than using a timed tween. For
            // example, going from 1 toward 1.1 gives 1.03 after one tick and 1.051 after the next.
            Context.transform.localScale = Vector3.Lerp(Context.transform.localScale, Vector3.one * tScale, 0.3f);
            Context.Bg.color = Color.Lerp(Context.Bg.color, tc, 0.3f);


            // Applied to the background only, so breathing never fights the lerp on the card's own
            // transform.
            Vector3 targetScale = Vector3.one * (1 + _breathFloat * BgBreathAmplitude);
            Context.Bg.transform.localScale = targetScale;
        }
    }

    private class StateFadeOut : State<CardComponentBase>
    {
        private bool _fastDisappear;
        private Action _onFadeOutComplete;

        public override void Enter()
        {
            Context.StampLabel.gameObject.SetActive(false);
            Context.FireGo.SetActive(false);
            // Snaps off any hover or breathing leftovers so that the fade starts from a neutral
            // card.
            Context.transform.localScale = Vector3.one;
            Context.Bg.color = Context.DefaultColor;
            Context.OnFadeOut?.Invoke();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }

        /// <summary>
        /// The card fades out while the placeholder fades in. The fast path takes 0.2 s. The slow
        /// path waits 0.5 s and then runs for 1 s. The callback is tied only to the card's fade.
        /// </summary>
        public void Setup(bool fastDisappear, Action onFadeOutComplete)
        {
            _fastDisappear = fastDisappear;
            _onFadeOutComplete = onFadeOutComplete;

            if (_fastDisappear)
            {
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.CardCanvasGroup, 0, 0.2f).OnComplete(() => { _onFadeOutComplete?.Invoke(); });
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.PlaceHolderCanvasGroup, 1, 0.2f);
            }
            else
            {
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.CardCanvasGroup, 0, 1f).SetDelay(0.5f).OnComplete(() => { _onFadeOutComplete?.Invoke(); });
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.PlaceHolderCanvasGroup, 1, 1f).SetDelay(0.5f);
            }
        }
    }

    private class StateZip : State<CardComponentBase>
    {
        private Action _onZipComplete;

        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }

        /// <summary>
        /// Collapses the card's height to 0 over 0.2 s from a reset scale of 1.
        /// </summary>
        public void Setup(Action onZipComplete)
        {
            _onZipComplete = onZipComplete;
            Context.transform.localScale = Vector3.one;

            Tweener tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, new Vector3(1, 0, 1), 0.2f);
            tw.OnUpdate(() =>
            {
                // Flags the parent layout on every tween update so that sibling cards close the
                // gap smoothly. This requires the parent to be a RectTransform.
                LayoutRebuilder.MarkLayoutForRebuild((RectTransform)(Context.transform.parent));
            });
            tw.OnComplete(() => { _onZipComplete?.Invoke(); });
        }
    }

    private class StateStamp : State<CardComponentBase>
    {
        private Action _onStampComplete;

        public override void Enter()
        {
            Context.FireGo.SetActive(false);
        }

        /// <summary>
        /// A true argument gives the light stamp: 0.2 s, a label that starts at 1.2 times size, and
        /// a 0.067 s squash. A false argument gives the heavy stamp: 0.5 s, a label at 2 times
        /// size, and a 0.034 s squash, plus a purchase sound and a camera punch.
        /// </summary>
        public void Setup(bool lightOrHeavy, Action onStampComplete)
        {
            _onStampComplete = onStampComplete;
            if (lightOrHeavy)
            {
                Context.OnStampLightStart?.Invoke();
                Context.StartCoroutine(Co(0.2f, 1.2f, 0.067f));
            }
            else
            {
                Context.OnStampHeavyStart?.Invoke();
                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_PURCHASE);
                CameraManager.Instance.PunchFriendUiCeremony(Context.transform.position, false);

                Context.StartCoroutine(Co(0.5f, 2f, 0.034f));
            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }

        /// <summary>
        /// The stamp label fades in and shrinks to size while a black overlay fades to 0.35 alpha.
        /// All three run for stampAnimDuration, and the sequence waits on the overlay. The card
        /// then squashes to 0.9 and starts a 0.1 s return to 1 without waiting for it, and both
        /// notifications fire straight away.
        /// </summary>
        private IEnumerator Co(float stampAnimDuration, float stampStartScale, float bounceAnimDuration)
        {
            Context.transform.localScale = Vector3.one * HoverScale;
            WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one, 0.15f);

            Context.StampLabel.gameObject.SetActive(true);
            Context.StampLabel.transform.localScale = Vector3.one * stampStartScale;
            WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.StampLabel, 1, stampAnimDuration).SetEase(Ease.InCubic);
            WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.StampLabel.transform, Vector3.one, stampAnimDuration).SetEase(Ease.InCubic);

            Context.Black.gameObject.SetActive(true);
            Tweener tw = WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.Black, 0.35f, stampAnimDuration).SetEase(Ease.Linear);
            yield return tw.WaitForCompletion();

            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_STAMP);

            tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 0.9f, bounceAnimDuration);
            yield return tw.WaitForCompletion();
            WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one, 0.1f);

            // The public event fires before the per-call callback.
            Context.OnStampComplete?.Invoke();
            _onStampComplete?.Invoke();
        }
    }

    private class StateShake : State<CardComponentBase>
    {
        private Action _onShakeComplete;

        public override void Enter()
        {
            Context.Bg.color = Context.DefaultColor;

            Context.StartCoroutine(Co());
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }


        private IEnumerator Co()
        {
            // Shake of strength 0.2 lasting 0.5 s.
            Tweener tw = WbtDOTween.DOShakeScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 0.2f, 0.5f);
            yield return tw.WaitForCompletion();

            // Read only after the shake has finished, so a callback assigned in Setup after the
            // state switch is still picked up.
            _onShakeComplete?.Invoke();
        }

        public void Setup(Action onShakeComplete)
        {
            _onShakeComplete = onShakeComplete;
        }
    }

    private class StateCharge : State<CardComponentBase>
    {
        private Action _onChargeComplete;

        public override void Enter()
        {
            Context.Bg.color = Context.DefaultColor;

            Context.StartCoroutine(Co());
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }


        private IEnumerator Co()
        {
            // Grows the card to 1.3 times over 0.3 s. OnChargeComplete fires before the caller's
            // callback. The callback field is read after the tween has finished.
            Context.OnChargeStart?.Invoke();
            Tweener tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 1.3f, 0.3f);
            yield return tw.WaitForCompletion();
            Context.OnChargeComplete?.Invoke();
            _onChargeComplete?.Invoke();
        }

        public void Setup(Action onChargeComplete)
        {
            _onChargeComplete = onChargeComplete;
        }
    }

    private class StateChew : State<CardComponentBase>
    {
        private Action _onChewComplete;

        public override void Enter()
        {
            Context.Bg.color = Context.DefaultColor;

            Context.StartCoroutine(Co());
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }


        private IEnumerator Co()
        {
            CameraManager.Instance.SlowlyAddFriendUiCeremony(Context.transform.position);
            // Squash and stretch: the card is first tall and narrow (0.8 by 1.2), then wide and
            // flat (1.2 by 0.8), and then returns to 1. Sound and camera punch are timed to the
            // moment it flattens.
            Vector2 startScale = new(0.8f, 1.2f);
            Vector2 jumpScale = new(1.2f, 0.8f);
            Tweener tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, startScale, 0.15f)
                .SetEase(Ease.OutCubic);
            yield return tw.WaitForCompletion();

            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_CHEW);
            CameraManager.Instance.PunchFriendUiCeremony(Context.transform.position, lightOrHeavy: true);
            tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, jumpScale, 0.07f)
                .SetEase(Ease.OutCubic);
            yield return tw.WaitForCompletion();

            tw = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector2.one, 0.14f)
                .SetEase(Ease.InCubic);
            yield return tw.WaitForCompletion();

            // Unlike the charge and stamp states, the caller's callback here runs before the
            // public event.
            _onChewComplete?.Invoke();
            Context.OnChewComplete?.Invoke();
        }

        public void Setup(Action onChewComplete)
        {
            _onChewComplete = onChewComplete;
        }
    }

    private class StateComplete : State<CardComponentBase>
    {
        public override void Enter()
        {
            Context.FireGo.SetActive(false);
            Context.OnComplete?.Invoke();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Eases any leftover scale or hover colour back to neutral, for example the 1.5 start
            // that SetComplete sets.
            Context.transform.localScale = Vector3.Lerp(Context.transform.localScale, Vector3.one, 0.3f);
            Context.Bg.color = Color.Lerp(Context.Bg.color, Context.DefaultColor, 0.3f);
        }
    }

    #endregion

    public void SetScaleIn()
    {
        // Starts the card enlarged, and the default state's per-frame lerp shrinks it toward 1, or
        // toward 1.1 if the card is hovered.
        transform.localScale = Vector3.one * 1.5f;
        _stateMachine.ChangeState<StateDefault>();
    }

    public void SetComplete(bool scaleAnim)
    {
        if (scaleAnim)
        {
            transform.localScale = Vector3.one * 1.5f;
        }

        _stateMachine.ChangeState<StateComplete>();
    }

    public void SetDefault()
    {
        _stateMachine.ChangeState<StateDefault>();
    }

    public void SetStampLight(Action onStampComplete)
    {
        // ChangeState returns the state instance, so Setup runs on the state that has just become
        // active.
        _stateMachine.ChangeState<StateStamp>().Setup(true, onStampComplete);
    }

    public void SetStampHeavy(Action onStampComplete)
    {
        _stateMachine.ChangeState<StateStamp>().Setup(false, onStampComplete);
    }

    public void SetCharge(Action onChargeComplete)
    {
        _stateMachine.ChangeState<StateCharge>().Setup(onChargeComplete);
    }

    public void SetChew(Action onChewComplete)
    {
        _stateMachine.ChangeState<StateChew>().Setup(onChewComplete);
    }

    public bool IsComplete()
    {
        return _stateMachine.IsState<StateComplete>();
    }

    public void SetFadeOut(bool disappear, Action onFadeOutComplete)
    {
        _stateMachine.ChangeState<StateFadeOut>().Setup(disappear, onFadeOutComplete);
    }

    public void SetZip(Action onZipComplete)
    {
        _stateMachine.ChangeState<StateZip>().Setup(onZipComplete);
    }

    public void SetShake(Action onShakeComplete)
    {
        _stateMachine.ChangeState<StateShake>().Setup(onShakeComplete);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _hovering = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _hovering = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored during animations and after completion, and only a card in the
        // default state reports them.
        if (_stateMachine.IsState<StateDefault>())
        {
            OnClicked?.Invoke(this);
        }
    }


    /// <summary>
    /// Alpha 0.7 normally and 0.6 when hovered, so the background dims slightly under the pointer.
    /// </summary>
    public Color DefaultColor = new(1, 1, 1, 0.7f);

    public Color HoverColor = new(1, 1, 1, 0.6f);
}
