/*
 * Drives a friend's speech bubble and pop-up panel with a four-state machine ticked by
 * WbtTree.GeneralDeltaTime. Wait idles the bubble at a low alpha. ShowBubble raises and brightens
 * it. ShowPanel also fades the panel in and enables its raycasts once the fade ends. FadeOut
 * reverses both and returns to Wait after the tweens' length. Callers such as FriendChecker move
 * between states through the To...State methods. IHyPanel components on the same object are
 * notified before the panel shows and when content is refreshed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ALRARO;
using ALRARO.VeldaRia;
using Utility = EvroVel.Tool.Utility;

public class FriendPanel : MonoBehaviour
{
    #region 常量

    /// <summary>
    /// Seconds for the panel alpha to reach 1 in ShowPanelState; completing this fade turns
    /// raycasts on.
    /// </summary>
    public const float FadeInTime_Panel = 0.3f;
    private const float TweenTime_Bubble = 0.2f;
    /// <summary>
    /// Anchored-position units the bubble rises above its start Y while shown.
    /// </summary>
    private const float BubbleVerticalMove = 10;
    /// <summary>
    /// The idle bubble alpha is chosen by whether BattleLogic reports the lobby, and it is used by
    /// both Wait and FadeOut.
    /// </summary>
    private const float BubbleIdleAlphaInLobby = 0.3f;
    private const float BubbleIdleAlphaInStage = 0.7f;

    #endregion
    #region 私有字段

    /// <summary>
    /// Passed with this transform to CameraManager.SetCamNearPara when FriendChecker targets this
    /// panel.
    /// </summary>
    public float UpOffsetForCamera = 4f;

    
    /// <summary>
    /// Rest Y captured once in Awake; Wait and FadeOut move the bubble back here.
    /// </summary>
    private float _bubbleStartPosY;
    public CanvasGroup BubbleCg;
    private RectTransform _bubbleRt;
    public CanvasGroup PanelCg;
    
    public GameObject PanelBlack;
    public UnityEvent OnBeforeShow;

    /// <summary>
    /// FriendChecker reads this flag to filter targets, and RefreshContent sets it back to true.
    /// </summary>
    private bool _interactive = true;
    /// <summary>
    /// While this is true, ToFadeOutState does nothing, so the bubble or panel stays up.
    /// </summary>
    private bool _ignoreFadeOut;

    private StateMachine<FriendPanel> _stateMachine;

    private IHyPanel[] _panelEventHandlers;

    #endregion
    #region MonoBehaviour 生命周期

    void Awake()
    {
        // BubbleCg must sit on a RectTransform, or this cast throws.
        _bubbleRt = (RectTransform)BubbleCg.transform;
        _bubbleStartPosY = _bubbleRt.anchoredPosition.y;
        var panelEventHandlers = GetComponents<IHyPanel>() ?? System.Linq.Enumerable.Empty<IHyPanel>();
        // Handlers are cached once, so IHyPanel components added later are never notified.
        _panelEventHandlers = System.Linq.Enumerable.ToArray<IHyPanel>(panelEventHandlers);
        _stateMachine = new StateMachine<FriendPanel>(this);
        _stateMachine.AddState<ShowBubbleState>();
        _stateMachine.AddState<ShowPanelState>();
        _stateMachine.AddState<FadeOutState>();
        _stateMachine.AddState<WaitState>();
        // Entering Wait right away applies the idle layout and scale.
        _stateMachine.ChangeState<WaitState>();
    }

    void Update()
    {
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);
    }
    #endregion
    #region 公共方法

    public bool IsInteractive()
    {
        return _interactive;
    }

    public void ToShowBubbleState()
    {
        _stateMachine.ChangeState<ShowBubbleState>();
    }

    public void ToShowPanelState()
    {
        _stateMachine.ChangeState<ShowPanelState>();
    }

    public void ToWaitState()
    {
        _stateMachine.ChangeState<WaitState>();
    }

    public void ToFadeOutState()
    {
        // No fade while inactive. A repeated call during FadeOut is ignored so its tweens and
        // timer don't restart.
        if (!gameObject.activeInHierarchy) return;
        if (_stateMachine.IsState<FadeOutState>()) return;
        if (_ignoreFadeOut) return;
        _stateMachine.ChangeState<FadeOutState>();
    }

    public void SetIgnoreHide(bool ignore)
    {
        _ignoreFadeOut = ignore;
    }

    public void TurnOn()
    {
        gameObject.SetActive(true);
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }

    public void SetInteractive(bool b)
    {
        _interactive = b;
    }

    private void SetPanelInteractable(bool interactable)
    {
        PanelCg.blocksRaycasts = interactable;
    }

    public bool IsPanelInteractable()
    {
        return PanelCg.blocksRaycasts;
    }

    public void RefreshContent()
    {
        _interactive = true;
        // The panel object is enabled while handlers refresh, then hidden again, so they work on
        // an active hierarchy.
        PanelCg.gameObject.SetActive(true);
        foreach (var handler in _panelEventHandlers)
        {
            handler.RefreshContent();
        }

        PanelCg.gameObject.SetActive(false);
    }

    private void BeforeShowPanel()
    {
        foreach (var handler in _panelEventHandlers)
        {
            handler.BeforeShowPanel();
        }
        OnBeforeShow.Invoke();
        // 下一帧需要取消当前移动来源面板（来源为 dialogMono 的移动）的速度，否则对话面板淡入效果发生时，hlb 会追加移动
        StartCoroutine(StopHlbInNextFrame());
    }

    private IEnumerator StopHlbInNextFrame()
    {
        // Waits one frame, then zeroes the main character's velocity through its controller.
        yield return null;
        BattleLogic.Instance.HuangLaoBing.Controller.InstantlyChangeVelocity(Vector2.zero);
    }

    public void Temp()
    {
        PanelCg.gameObject.AddComponent<Canvas>();
        PanelCg.gameObject.AddComponent<LODGroup>();
        BubbleCg.gameObject.AddComponent<Canvas>();
        BubbleCg.gameObject.AddComponent<LODGroup>();
    }

    #endregion
    #region 私有方法



    private class ShowBubbleState : State<FriendPanel>
    {
        private Tween _bubbleCgTween;
        private Tween _bubblePosTween;

        public override void Enter()
        {
            // When coming from Wait, its Exit already set alpha to 1, so only the rise is visible.
            _bubbleCgTween = Context.BubbleCg.DOFade(1f, TweenTime_Bubble).SetEase(Ease.Linear);
            _bubblePosTween = Context._bubbleRt.DOAnchorPosY(
                Context._bubbleStartPosY + BubbleVerticalMove,
                TweenTime_Bubble
            );
        }

        public override void Exit()
        {
            _bubbleCgTween.Kill();
            _bubblePosTween?.Kill();
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    private class ShowPanelState : State<FriendPanel>
    {
        private Tween _bubbleCgTween;
        private Tween _panelCgTween;
        private Tween _bubblePosTween;
        
        public override void Enter()
        {
            // Handlers, OnBeforeShow and the next-frame stop all run before any tween starts.
            Context.BeforeShowPanel();

            _bubbleCgTween = Context.BubbleCg.DOFade(1f, TweenTime_Bubble).SetEase(Ease.Linear);
            _bubblePosTween = Context._bubbleRt.DOAnchorPosY(Context._bubbleStartPosY + BubbleVerticalMove,TweenTime_Bubble);
            // The panel is activated before fading so it is visible during the fade, while
            // raycasts stay off until OnComplete.
            Context.PanelCg.gameObject.SetActive(true);
            _panelCgTween = Context.PanelCg.DOFade(1f, FadeInTime_Panel).SetEase(Ease.Linear).OnComplete(() =>
            {
                Context.SetPanelInteractable(true);
            });
        }

        public override void Exit()
        {
            _bubbleCgTween?.Kill();
            _bubblePosTween?.Kill();
            // Killing the panel tween also skips OnComplete, so a panel left before its fade
            // finishes stays non-interactive.
            _panelCgTween?.Kill();
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    private class FadeOutState : State<FriendPanel>
    {
        private Tween _bubbleCgTween;
        private Tween _bubblePosTween;
        private Tween _panelCgTween;
        private float _timer;

        public override void Enter()
        {
            // Raycasts go off at once, so the panel cannot be clicked while it fades.
            Context.SetPanelInteractable(false);
            var targetAlpha = BattleLogic.Instance.TryGetLobbyOnCurrentState() ? BubbleIdleAlphaInLobby : BubbleIdleAlphaInStage;
            _bubbleCgTween = Context.BubbleCg.DOFade(targetAlpha, TweenTime_Bubble).SetEase(Ease.Linear);
            _bubblePosTween = Context._bubbleRt.DOAnchorPosY(
                Context._bubbleStartPosY,
                TweenTime_Bubble
            );
            // The state lasts as long as its longest tween: 0.2 s for the bubble alone, or
            // max(0.2, 0.3) = 0.3 s when the panel was open.
            _timer = TweenTime_Bubble;
            if (Context.PanelCg.gameObject.activeSelf)
            {
                _panelCgTween = Context.PanelCg.DOFade(0f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Wait.Enter also deactivates the panel, so it ends hidden even if Exit kills
                    // this callback first.
                    Context.PanelCg.gameObject.SetActive(false);
                });
                _timer = Mathf.Max(TweenTime_Bubble, 0.3f);
            }
        }

        public override void Exit()
        {
            _bubbleCgTween?.Kill();
            _bubblePosTween?.Kill();
            _panelCgTween?.Kill();
        }

        public override void Tick(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                ChangeState<WaitState>();
            }
        }
    }

    private class WaitState : State<FriendPanel>
    {
        public override void Enter()
        {
            // Resets panel alpha, and puts the bubble at x 0 and its stored rest Y.
            Context.PanelCg.alpha = 0;
            Context._bubbleRt.anchoredPosition = new Vector2(0, Context._bubbleStartPosY);

            Context.SetPanelInteractable(false);

            Context.PanelCg.gameObject.SetActive(false);
            Context.BubbleCg.gameObject.SetActive(true);
            // 气泡图标缩放：大厅状态下缩小至 60%
            var iconScale = BattleLogic.Instance.TryGetLobbyOnCurrentState() ? 0.6f : 1f;
            // The scale is re-evaluated each time Wait is entered: 0.6 in the lobby, 1 elsewhere.
            Context.BubbleCg.transform.localScale = Vector3.one * iconScale;
        }

        public override void Exit()
        {
            // Every other state starts with the bubble at full alpha.
            Context.BubbleCg.alpha = 1f;
        }

        public override void Tick(float deltaTime)
        {
            var bubbleIdleAlpha = BattleLogic.Instance.TryGetLobbyOnCurrentState() ? BubbleIdleAlphaInLobby : BubbleIdleAlphaInStage;
            // If the checker has any current panel, not just this one, idle bubbles fade toward 0.
            // Otherwise they move toward the idle alpha at 2 per second; for example, 0 to 0.7
            // takes 0.35 s.
            var hideBubble = BattleLogic.Instance.HuangLaoBing.FriendChecker.CurrentFriendPanel;
            Context.BubbleCg.alpha =
                Mathf.MoveTowards(
                    Context.BubbleCg.alpha,
                    hideBubble ? 0f : bubbleIdleAlpha,
                    2f * WbtTree.GeneralDeltaTime);
        }
    }

    #endregion
}
