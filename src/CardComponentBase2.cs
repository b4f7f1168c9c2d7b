/*
 * Drives a UI card's look and feedback through a state machine of eight nested states, each
 * reaching the card through Context. Awake registers the states and enters Default, and Update
 * ticks the current state each frame. The public Set methods switch state, then hand completion
 * callbacks to the new state's Setup. Default is the only state that forwards clicks and keeps the
 * button interactable; it also handles hover scale, colour and the background breathing. The
 * pointer handlers only set a hover flag, which Default's Tick reads, while the animation states
 * run tweens or coroutines on the card and report back through the events and the callbacks.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using ALRARO;

[HideMonoScript]
[DisallowMultipleComponent]
public class CardComponentBase2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    #region Event
    /// <summary>
    /// Each event is raised from inside a nested state: OnDefault on every entry to Default,
    /// OnComplete on entry to Complete, and the others at the start or end of their animations.
    /// </summary>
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
    /// <summary>
    /// Raised only from OnPointerClick, and only while the card is in Default.
    /// </summary>
    public event Action<CardComponentBase2> OnClicked;
    #endregion Event

    #region Component
    [Header("Components")]
    public Image Bg;
    public Image Black;
    public GameObject FireGo;
    /// <summary>
    /// Set by the pointer handlers and read only by StateDefault.Tick, which turns changes in it
    /// into hover events.
    /// </summary>
    private bool _hovering;
    public CanvasGroup StampLabel;
    public CanvasGroup PlaceHolderCanvasGroup;
    public CanvasGroup CardCanvasGroup;
    public Button Button;
    public GameObject Toolbar;
    #endregion Component

    #region Bg Control
    /// <summary>
    /// Multiplies the breath value, which runs from -1 to 1, so the Bg scale moves between 0.984
    /// and 1.016.
    /// </summary>
    private const float BgBreathAmplitude = 0.016f;
    /// <summary>
    /// Default resting colour; FadeOut, Shake, Charge and Chew reset Bg to it, and Complete and
    /// non-hovered Default ease toward it.
    /// </summary>
    public Color DefaultColor = new Color(1f, 1f, 1f, 0.7f);
    public Color HoverColor = new Color(1f, 1f, 1f, 0.6f);
    /// <summary>
    /// Target scale while hovered in Default, and the scale Stamp jumps to before settling back to
    /// 1.
    /// </summary>
    private const float HoverScale = 1.1f;
    #endregion Bg Control

    #region Runtime

    /// <summary>
    /// Created in Awake, so any Set method or IsComplete called before Awake has run hits a null
    /// field.
    /// </summary>
    private StateMachine<CardComponentBase2> _stateMachine;

    #endregion Runtime

    #region LifeCycle

    /// <summary>
    /// All eight states are added before the first switch, so every ChangeState and IsState call
    /// made later finds its state.
    /// </summary>
    private void Awake()
    {
        _stateMachine = new StateMachine<CardComponentBase2>(this);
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
        // Kills tweens whose target is this component, which includes the breath tween because it
        // uses SetTarget(Context).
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
        // The tick passes WbtTree.MomentDeltaTime rather than Time.deltaTime.
        _stateMachine.Tick(WbtTree.MomentDeltaTime);
    }

    #endregion LifeCycle

    #region IPointer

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
        // Clicks during any animation state are dropped here, and Default's Exit also makes the
        // Button non-interactable.
        if (_stateMachine.IsState<StateDefault>())
        {
            OnClicked?.Invoke(this);
        }
    }

    #endregion IPointer

    #region Public Interface

    /// <summary>
    /// Starts the card enlarged; Default's Tick then moves the scale 30% of the way to 1 on each
    /// tick, so 1.5 becomes 1.35 and then 1.245.
    /// </summary>
    public void SetScaleIn()
    {
        transform.localScale = Vector3.one * 1.5f;
        _stateMachine.ChangeState<StateDefault>();
    }

    /// <summary>
    /// With scaleAnim set, Complete's Tick shrinks the card from 1.5 back to 1 in the same
    /// 30%-per-tick way.
    /// </summary>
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

    /// <summary>
    /// Passing true to Setup selects the light stamp; SetStampHeavy passes false.
    /// </summary>
    public void SetStampLight(Action onStampComplete)
    {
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

    /// <summary>
    /// The disappear flag picks the 0.2 s fade path in StateFadeOut.Setup; false picks the delayed
    /// 1 s fade.
    /// </summary>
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

    #endregion Public Interface

    #region StateDefault
    /// <summary>
    /// The idle, clickable state: it re-enables the card's controls, raises hover events on change
    /// and eases scale and colour toward hover or rest targets.
    /// </summary>
    private class StateDefault : State<CardComponentBase2>
    {
        private Tweener _breathTween;
        /// <summary>
        /// Written by the breath tween each update, and read by Tick to scale Bg.
        /// </summary>
        private float _breathFloat;

        private bool _cacheIsHover;

        public override void Enter()
        {
            Context.Button.interactable = true;

            Context.Toolbar.SetActive(true);
            Context.Black.gameObject.SetActive(false);
            Context.StampLabel.gameObject.SetActive(false);
            Context.FireGo.SetActive(true);

            // The cache is reset to false, so if the pointer is already over the card on entry,
            // the first Tick raises OnHoverEnter.
            _cacheIsHover = false;

            // Loops -1 to 1 and back, 0.2 s each way, after a random 0–0.2 s delay, so cards
            // entering Default together do not breathe in step.
            _breathTween = WbtDOTween.Float(WbtTree.ScaleType.Moment, -1f, 1f, 0.2f, f => _breathFloat = f)
                .SetEase(Ease.InOutQuad)
                .SetLoops(-1, LoopType.Yoyo)
                .SetDelay(UnityEngine.Random.Range(0f, 0.2f))
                .SetTarget(Context);

            Context.OnDefault?.Invoke();
        }

        public override void Exit()
        {
            Context.Button.interactable = false; // 动画过程不能被点击
            Context.Toolbar.SetActive(false);
            // Kill(false) stops the loop without jumping to its end; the Bg keeps whatever breath
            // scale it last had.
            _breathTween.Kill(false);
        }

        public override void Tick(float deltaTime)
        {
            // Edge detection on the hover flag: events fire only when it flips, not on every frame
            // while hovered.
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

            // Targets are chosen per tick, and each lerp below uses a fixed 0.3 factor that
            // ignores deltaTime, so the easing speed follows the frame rate. For example, hovered
            // scale goes 1 → 1.03 → 1.051.
            float targetScale = 1f;
            Color targetColor = Context.DefaultColor;

            if (Context._hovering)
            {
                targetScale = HoverScale;
                targetColor = Context.HoverColor;
            }

            // 放大
            Context.transform.localScale = Vector3.Lerp(
                Context.transform.localScale,
                Vector3.one * targetScale,
                0.3f
            );
            // 变色
            Context.Bg.color = Color.Lerp(
                Context.Bg.color,
                targetColor,
                0.3f
            );

            // 呼吸
            Vector3 bgScale = Vector3.one * (1f + _breathFloat * BgBreathAmplitude);
            // Only the Bg child breathes; the card's own transform follows the hover lerp above.
            Context.Bg.transform.localScale = bgScale;
        }
    }
    #endregion StateDefault

    #region StateFadeOut
    /// <summary>
    /// Fades the card out while fading its placeholder in, then calls the callback given to Setup.
    /// </summary>
    private class StateFadeOut : State<CardComponentBase2>
    {
        private bool _fastDisappear;
        private Action _onFadeOutComplete;
        public override void Enter()
        {
            Context.StampLabel.gameObject.SetActive(false);
            Context.FireGo.SetActive(false);

            // 把背景设置为华丽的外观，后续渐变消失的placeholder就是和呈现的外观一致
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
        /// The fade tweens start here, not in Enter, so switching to this state without Setup only
        /// resets the look and raises OnFadeOut.
        /// </summary>
        public void Setup(bool fastDisappear, Action onFadeOutComplete)
        {
            _fastDisappear = fastDisappear;
            _onFadeOutComplete = onFadeOutComplete;

            // Fast path: card alpha to 0 and placeholder alpha to 1, both over 0.2 s with no
            // delay.
            if (_fastDisappear)
            {
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.CardCanvasGroup, 0f, 0.2f)
                    .OnComplete(() =>
                    {
                        _onFadeOutComplete?.Invoke();
                    });
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.PlaceHolderCanvasGroup, 1f, 0.2f);
            }
            else
            {
                // Slow path: both fades wait 0.5 s and then run for 1 s. The callback is tied to
                // the card fade, so it fires about 1.5 s after Setup.
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.CardCanvasGroup, 0f, 1f)
                    .SetDelay(0.5f)
                    .OnComplete(() =>
                    {
                        _onFadeOutComplete?.Invoke();
                    });
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.PlaceHolderCanvasGroup, 1f, 1f)
                    .SetDelay(0.5f);
            }
        }
    }
    #endregion StateFadeOut

    #region StateZip
    /// <summary>
    /// Collapses the card's height to zero and reports back through Setup's callback; Enter, Exit
    /// and Tick do nothing.
    /// </summary>
    private class StateZip : State<CardComponentBase2>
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

        public void Setup(Action onZipComplete)
        {
            _onZipComplete = onZipComplete;
            // 下面这一行的目的是让card的layout不会二次布局内部，被地图的布局改成怪样子。
            Context.transform.localScale = Vector3.one;

            // Scales only Y to 0 over 0.2 s, leaving X and Z at 1.
            var tween = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, new Vector3(1, 0, 1), 0.2f);
            // Marks the parent layout dirty on every tween update so the layout tracks the
            // shrinking card. The parent must be a RectTransform, or the cast throws.
            tween.OnUpdate(() => LayoutRebuilder.MarkLayoutForRebuild((RectTransform)Context.transform.parent));
            tween.OnComplete(() => _onZipComplete?.Invoke());
        }
    }
    #endregion StateZip

    #region StateStamp
    /// <summary>
    /// Plays a light or heavy stamp-down animation, chosen by Setup's flag, then raises
    /// OnStampComplete and the Setup callback.
    /// </summary>
    private class StateStamp : State<CardComponentBase2>
    {
        private Action _onStampComplete;

        public override void Enter()
        {
            Context.FireGo.SetActive(false);
        }

        /// <summary>
        /// lightOrHeavy true means light: 0.2 s label animation from scale 1.2 and a 0.067 s press.
        /// Heavy uses 0.5 s from scale 2.0 and a 0.034 s press, and adds the purchase sound and a
        /// camera punch.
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
                Context.StartCoroutine(Co(0.5f, 2.0f, 0.034f));
            }
        }

        public override void Exit() { }

        public override void Tick(float deltaTime) { }

        /// <summary>
        /// The first block runs the card punch, label fade-in and shrink, and black flash together,
        /// and waits only on the black fade. Both of that fade and the label animations last
        /// stampAnimDuration.
        /// </summary>
        IEnumerator Co(float stampAnimDuration, float stampStartScale, float bounceAnimDuration)
        {
            Tweener tween;
            {
                // CardComponent全局变形
                Context.transform.localScale = Vector3.one * HoverScale;
                WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one, 0.15f);
                // 标签设置为刚开始的状态
                Context.StampLabel.gameObject.SetActive(true);
                Context.StampLabel.transform.localScale = Vector3.one * stampStartScale;
                // 开启动画：标签淡入且变小
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.StampLabel, 1f, stampAnimDuration).SetEase(Ease.InCubic);
                WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.StampLabel.transform, Vector3.one, stampAnimDuration).SetEase(Ease.InCubic);
                // 黑底设置为刚开始的状态
                Context.Black.gameObject.SetActive(true);
                // 开启动画：黑底闪烁
                tween = WbtDOTween.DOFade(WbtTree.ScaleType.Moment, Context.Black, 0.35f, stampAnimDuration).SetEase(Ease.Linear);
                yield return tween.WaitForCompletion();  // 等待动画完成
            }

            {
                // 蓝盖扣下响
                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_STAMP);
                // 位移
                tween = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 0.9f, bounceAnimDuration);
                // The press to 0.9 must finish before the card springs back and completion is
                // reported.
                yield return tween.WaitForCompletion();  // 等待动画完成

                WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one, 0.1f);
                // Completion fires as the 0.1 s return to scale 1 starts, not after it ends; the
                // event is raised before the Setup callback.
                Context.OnStampComplete?.Invoke();
                _onStampComplete?.Invoke();
            }
        }
    }
    #endregion StateStamp

    #region StateShake
    /// <summary>
    /// Shakes the card's scale once and then calls the callback stored by Setup.
    /// </summary>
    private class StateShake : State<CardComponentBase2>
    {
        private Action _onShakeComplete;

        public override void Enter()
        {
            Context.Bg.color = Context.DefaultColor;
            // The coroutine runs on the card component, so it does not stop when the state machine
            // leaves this state.
            Context.StartCoroutine(Co());
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }

        IEnumerator Co()
        {
            // Shake strength 0.2 on each axis over 0.5 s. The callback is read only after the
            // tween completes, so a value stored by Setup after ChangeState returns is in place by
            // then.
            Tweener tween = WbtDOTween.DOShakeScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 0.2f, 0.5f);
            yield return tween.WaitForCompletion();
            _onShakeComplete?.Invoke();
        }

        public void Setup(Action onShakeComplete)
        {
            _onShakeComplete = onShakeComplete;
        }
    }
    #endregion StateShake

    #region StateCharge
    /// <summary>
    /// Grows the card to 1.3 and reports charge start and completion.
    /// </summary>
    private class StateCharge : State<CardComponentBase2>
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

        IEnumerator Co()
        {
            Context.OnChargeStart?.Invoke();

            // Scales to 1.3 over 0.3 s and leaves the card there; a later state has to bring the
            // scale back.
            Tweener tween = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector3.one * 1.3f, 0.3f);
            yield return tween.WaitForCompletion();
            Context.OnChargeComplete?.Invoke();
            // The OnChargeComplete event fires before the Setup callback.
            _onChargeComplete?.Invoke();
        }

        public void Setup(Action onChargeComplete)
        {
            _onChargeComplete = onChargeComplete;
        }
    }
    #endregion StateCharge

    #region StateChew
    /// <summary>
    /// Squash-and-stretch bite with sound and camera punch, then completion.
    /// </summary>
    private class StateChew : State<CardComponentBase2>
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

        /// <summary>
        /// Runs three steps of 0.14 s, 0.07 s and 0.14 s, about 0.35 s in all. Sound and camera
        /// punch land at the end of the squash, between the first two steps.
        /// </summary>
        IEnumerator Co()
        {
            Vector2 squash = new Vector2(0.8f, 1.2f);
            Vector2 stretch = new Vector2(1.2f, 0.8f);

            Tweener tweener = WbtDOTween
                        .DOScale(WbtTree.ScaleType.Moment, Context.transform, squash, 0.14f)
                        .SetEase(Ease.OutCubic);
            yield return tweener.WaitForCompletion();
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_CHEW);
            CameraManager.Instance.PunchFriendUiCeremony(Context.transform.position, true);

            tweener = WbtDOTween
                        .DOScale(WbtTree.ScaleType.Moment, Context.transform, stretch, 0.07f)
                        .SetEase(Ease.OutCubic);
            yield return tweener.WaitForCompletion();

            tweener = WbtDOTween
                        .DOScale(WbtTree.ScaleType.Moment, Context.transform, Vector2.one, 0.14f)
                        .SetEase(Ease.InCubic);
            yield return tweener.WaitForCompletion();

            // Here the Setup callback runs before the OnChewComplete event, the reverse of Stamp
            // and Charge.
            _onChewComplete?.Invoke();
            Context.OnChewComplete?.Invoke();
        }

        public void Setup(Action onChewComplete)
        {
            _onChewComplete = onChewComplete;
        }
    }
    #endregion StateChew

    #region StateComplete

    /// <summary>
    /// Resting finished state: it hides the fire and keeps easing the card to scale 1 and the
    /// default colour, with no hover response and no click forwarding.
    /// </summary>
    private class StateComplete : State<CardComponentBase2>
    {
        public override void Enter()
        {
            Context.FireGo.SetActive(false);
            Context.OnComplete?.Invoke();
        }

        public override void Exit()
        {
        }

        /// <summary>
        /// Uses the same 30%-per-tick lerp as Default, so a card set to 1.5 by SetComplete(true)
        /// settles toward 1.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            // 放大
            Context.transform.localScale = Vector3.Lerp(
                Context.transform.localScale,
                Vector3.one,
                0.3f
            );
            // 变色
            Context.Bg.color = Color.Lerp(
                Context.Bg.color,
                Context.DefaultColor,
                0.3f
            );
        }
    }
    #endregion StateComplete
}
