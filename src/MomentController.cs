/*
 * Drives game-wide time effects as a state machine: hit stops, slow motion and freezes for hurt,
 * melee hits, ult, executions, boss entrances and exits, and death. Each state writes
 * _generalScale along with camera and presentation settings. Update copies that scale into
 * WbtTree.GeneralScale each frame, then ticks the current state with WbtTree.MomentDeltaTime, so
 * state timers keep running while general time is frozen. The public ChangeTo methods gate entry,
 * mostly by requiring Idle. Most states return to Idle on their own once their timer passes a
 * constant. Game pause and ceremony pause override the scales and stop state ticks.
 */
using System.Runtime.CompilerServices;
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;


public class MomentController : MonoBehaviour
{
    public Transform Helper;

    /// <summary>
    /// Holds the ten states registered in Awake. Update is the only place that ticks it, once per
    /// unpaused frame.
    /// </summary>
    private StateMachine<MomentController> _stateMachine;

    /// <summary>
    /// Assigned in Awake, so Instance returns whichever MomentController woke last.
    /// </summary>
    private static MomentController _instance;
    public static MomentController Instance => _instance;

    /// <summary>
    /// While true, Update forces both scales to 0, mutes input and returns before ticking, so every
    /// state timer stops.
    /// </summary>
    private bool _gamePause;
    public bool GamePause
    {
        get => _gamePause;
        set => _gamePause = value;
    }

    /// <summary>
    /// Durations in the units of WbtTree.MomentDeltaTime; states compare them against timers summed
    /// from that value.
    /// </summary>
    private const float HlbHurtFrozenTime = 0.15f;
    private const float BossHelloFrozenTime = 2.5f;
    private const float BossHelloFrozenTimeFast = 1f;
    private const float BossByeFrozenTime = 1f;
    private const float UltFrozenTime = 0.667f;

    private const float SekiroTime = 1f;
    /// <summary>
    /// Multipliers selected by ExecuteFastLevel 1 and 2; during an execution they scale both the
    /// general and the moment clock.
    /// </summary>
    private const float ExecuteFastMul1 = 1.25f;
    private const float ExecuteFastMul2 = 1.5f;
    
    /// <summary>
    /// Set and cleared only by CeremonyPauseStart and CeremonyPauseEnd. While set, general time is
    /// frozen, moment scale stays 1 and no state is ticked.
    /// </summary>
    private bool _ceremonyPauseStart;

    private void Awake()
    {
        _instance = this;
        _stateMachine = new StateMachine<MomentController>(this);
        _stateMachine.AddState<State_Idle>();
        _stateMachine.AddState<State_Ult>();
        _stateMachine.AddState<State_Execute>();
        _stateMachine.AddState<State_Died>();
        _stateMachine.AddState<State_DiedRestart>();
        _stateMachine.AddState<State_Hurt>();
        _stateMachine.AddState<State_MeleeHit>();
        _stateMachine.AddState<State_Sekiro>();
        _stateMachine.AddState<State_BossHello>();
        _stateMachine.AddState<State_BossBye>();
        
        // The machine starts in Idle only after all ten states are registered.
        _stateMachine.ChangeState<State_Idle>();
        // Both settings persist through PlayerPrefs and are written back only when Save is called.
        // Missing keys read as off and level 0.
        BossHelloFast = PlayerPrefs.GetInt("BossHelloFast", 0) == 1;
        ExecuteFastLevel = PlayerPrefs.GetInt("ExecuteFastLevel", 0);
    }

    public bool BossHelloFast { get; set; }
    public int ExecuteFastLevel { get; set; }

    public void Save()
    {
        PlayerPrefs.SetInt("BossHelloFast", BossHelloFast ? 1 : 0);
        PlayerPrefs.SetInt("ExecuteFastLevel", ExecuteFastLevel);
    }

    /// <summary>
    /// Maps ExecuteFastLevel 0, 1 and 2 to 1, 1.25 and 1.5. Any other level logs an error and falls
    /// back to 1.
    /// </summary>
    private float GetExecuteFastMul()
    {
        float result = 1f;
        switch (ExecuteFastLevel)
        {
            case 0:
                result = 1f;
                break;
            case 1:
                result = ExecuteFastMul1;
                break;
            case 2:
                result = ExecuteFastMul2;
                break;
            default:
                Debug.LogError("impossible: " + result);
                break;
        }
        return result;
    }
    
    /// <summary>
    /// Target general scale written by the states; Update copies it into WbtTree.GeneralScale
    /// unless a pause overrides it. It is 0 until the first Idle tick sets it to 1.
    /// </summary>
    private float _generalScale;
    
    private void Update()
    {
        // This runs before the scale is rewritten below, so audio receives the value from the
        // previous frame.
        HyAudio.SetRTPCGlobal(AK.GAME_PARAMETERS.GENERALTIMESCALE, WbtTree.GeneralScale);
        if (_gamePause)
        {
            WbtTree.GeneralScale = 0f;
            WbtTree.MomentScale = 0f;
            HyInputManager.Instance.Mute = true;
            return;
        }

        // MomentScale stays 1 here, but the early return skips the tick, so moment-timed states
        // still do not advance.
        if (_ceremonyPauseStart)
        {
            WbtTree.GeneralScale = 0f;
            WbtTree.MomentScale = 1f;
            HyInputManager.Instance.Mute = true;
            return;
        }
        // Example: ExecuteFastLevel 2 with Execute's _generalScale of 0.2 gives GeneralScale 0.3
        // and MomentScale 1.5, so the execution runs faster on both clocks.
        if (IsExecuteState() && ExecuteFastLevel > 0)
        {
            float executeFastMul = GetExecuteFastMul();
            WbtTree.GeneralScale = _generalScale * executeFastMul;
            WbtTree.MomentScale = executeFastMul;
        }
        else
        {
            WbtTree.GeneralScale = _generalScale;
            WbtTree.MomentScale = 1f;
        }
        
        // The tick runs after the scale copy, so a scale a state sets during this tick reaches
        // WbtTree on the next frame.
        _stateMachine.Tick(WbtTree.MomentDeltaTime);
        // Input is muted during any freeze or slowdown, including the 0.2 slow motion of Execute,
        // Sekiro and Died.
        HyInputManager.Instance.Mute = WbtTree.GeneralScale < 1f;
    }

    public void ChangeToUltState(System.Action onComplete)
    {
        // Ult starts only from Idle. Otherwise the request is dropped and onComplete never runs.
        if (!_stateMachine.IsState<State_Idle>())
        {
            return;
        }
        _stateMachine.ChangeState<State_Ult>().Setup(onComplete);
    }
    
    public void ChangeToExecuteState(Transform target)
    {
        if (!IsIdleState())
        {
            return;
        }
        // Execute reads target every tick, so the Transform must stay alive until the execution
        // ends.
        _stateMachine.ChangeState<State_Execute>().Setup(target);
    }
    
    /// <summary>
    /// Over() has to run before the switch to Idle, because Exit does not restore the scale or
    /// play the executed effect.
    /// </summary>
    public void EndExecuteState()
    {
        // Does nothing unless Execute is the current state.
        if (_stateMachine.CurrentState is State_Execute state)
        {
            state.Over();
            _stateMachine.ChangeState<State_Idle>();
        }
    }

    /// <summary>
    /// Unlike the other entry points, dying is accepted from any state, including Died itself.
    /// </summary>
    public void ChangeToDied(bool isClearRun)
    {
        _stateMachine.ChangeState<State_Died>().Setup(isClearRun);
    }

    public void ChangeToHurt(HitHurtEventData hitHurtEventData)
    {
        // hitHurtEventData is not read: every hurt freeze is identical, and it starts only from
        // Idle.
        if (!IsIdleState()) return;
        _stateMachine.ChangeState<State_Hurt>();
    }

    public void StateMeleeHit(HurtBox hurtBox, float strength01)
    {
        if (!IsIdleState()) return;
        // Only hits on Enemy, EnemySpell and HlbSpell boxes cause a freeze.
        if (hurtBox.ActorType != ActorType.Enemy 
            && hurtBox.ActorType != ActorType.EnemySpell 
            && hurtBox.ActorType != ActorType.HlbSpell)
        {
            return;
        }
        
        float time = 0;
        // Freeze length depends on surface: Flesh spans 0.06 to 0.1 as strength01 goes from 0 to
        // 1, Metal spans 0.04 to 0.08, and any other surface is a fixed 0.05.
        if (hurtBox.BoxSurfaceType == BoxSurfaceType.Flesh)
        {
            time = Utility.Remap(strength01, 0, 1, 0.06f, 0.1f);
        } else if (hurtBox.BoxSurfaceType == BoxSurfaceType.Metal)
        {
            time = Utility.Remap(strength01, 0, 1, 0.04f, 0.08f);
        }
        else
        {
            time = 0.05f;
        }
        _stateMachine.ChangeState<State_MeleeHit>().Setup(time);
    }

    public void ChangeToSekiro(System.Action onComplete)
    {
        // Sekiro, boss entrance and boss exit may interrupt any state except Died, so they can cut
        // short an execution or another freeze.
        if (_stateMachine.IsState<State_Died>()) return;
        _stateMachine.ChangeState<State_Sekiro>().Setup(onComplete);
    }

    public void ChangeToBossHello(ActorComponentEnemy acEnemy)
    {
        if (_stateMachine.IsState<State_Died>()) return;
        _stateMachine.ChangeState<State_BossHello>().Setup(acEnemy);
    }
    public void ChangeToBossBye(ActorComponentEnemy acEnemy, System.Action onComplete)
    {
        if (_stateMachine.IsState<State_Died>()) return;
        _stateMachine.ChangeState<State_BossBye>().Setup(acEnemy, onComplete);
    }

    public void CeremonyPauseStart()
    {
        _ceremonyPauseStart = true;
    }
    
    public void CeremonyPauseEnd()
    {
        _ceremonyPauseStart = false;
    }

    /// <summary>
    /// Pausing is allowed only in Idle, the same check as IsIdleState.
    /// </summary>
    public bool IsPauseAble()
    {
        return _stateMachine.IsState<State_Idle>();
    }
    
    public bool IsIdleState()
    {
        return _stateMachine.IsState<State_Idle>();
    }
    
    public bool IsExecuteState()
    {
        return _stateMachine.IsState<State_Execute>();
    }

    #region State_Idle
    /// <summary>
    /// Resting state. Each tick resets _generalScale to 1, clearing any scale an earlier state left
    /// behind.
    /// </summary>
    private class State_Idle : State<MomentController>
    {
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            Context._generalScale = 1;
        }
    }
    #endregion
    
    #region State_Ult
    /// <summary>
    /// 豁免任何冻结帧
    /// </summary>
    private class State_Ult : State<MomentController>
    {
        /// <summary>
        /// Invoked from Exit, so it fires whenever Ult is left, whether by timeout or by another
        /// transition.
        /// </summary>
        private System.Action _onComplete;
        
        public void Setup(System.Action onComplete)
        {
            _onComplete = onComplete;
            var hlb = BattleLogic.Instance.HuangLaoBing;
            var pr = hlb.HlbPresentation;
            // The Moment scale type lets this presentation keep animating while _generalScale 0
            // freezes everything on the General scale.
            pr.WbtAnimator.TimeScaleType = WbtTree.ScaleType.Moment;
            Context._generalScale = 0;
            // 聚焦
            var hlbPos = (Vector2) pr.transform.position;
            // Focus, vignette and close-up all aim at this presentation. The close-up lasts
            // UltFrozenTime to match the freeze.
            CameraManager.Instance.FocusStart(hlbPos, Vector2.one);
            CameraManager.Instance.SetVignette(true, 1);
            CameraManager.Instance.SetVignetteCenter((Vector2)hlb.CenterSocket.position);
            CameraManager.Instance.Layer2_ToCloseUp(hlb.CenterSocket, UltFrozenTime, 5.5f);
            _timer = 0;
        }

        public override void Enter()
        {
        }

        /// <summary>
        /// Undoes everything Setup changed, returns the camera to free over 0.2 with InOutSine,
        /// then calls onComplete.
        /// </summary>
        public override void Exit()
        {
            CameraManager.Instance.FocusStop();
            CameraManager.Instance.SetVignette(false, 1);
            Context._generalScale = 1;
            BattleLogic.Instance.HuangLaoBing.HlbPresentation.WbtAnimator.TimeScaleType = WbtTree.ScaleType.General;
            CameraManager.Instance.Layer2_ToFree(0.2f, Ease.InOutSine);
            _onComplete?.Invoke();
        }

        private float _timer;
        public override void Tick(float deltaTime)
        {
            // Reads WbtTree.MomentDeltaTime instead of deltaTime; Update passes the same value.
            // With MomentScale 1, the freeze ends just after 0.667 of moment time.
            _timer += WbtTree.MomentDeltaTime;
            if (_timer > UltFrozenTime)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_Execute
    /// <summary>
    /// 豁免任何冻结帧
    /// </summary>
    private class State_Execute : State<MomentController>
    {
        private System.Action _onComplete;
        private Transform _target;
        /// <summary>
        /// Set by Over so that Exit does not restore the animator and camera a second time.
        /// </summary>
        private bool _isOver;

        public void Setup(Transform target)
        {
            _target = target;
            _isOver = false;
            var hlb = BattleLogic.Instance.HuangLaoBing;
            var pr = hlb.HlbPresentation;
            pr.WbtAnimator.TimeScaleType = WbtTree.ScaleType.Moment;
            // Everything on the General scale runs at 0.2 while this presentation animates on the
            // Moment scale.
            Context._generalScale = 0.2f;
            UpdateHelperPos();
            float fastMul = Context.GetExecuteFastMul();
            // Camera speed follows the fast multiplier: level 0 gives 1, level 2 gives 4, and
            // level 1 lies between.
            float fast = Utility.Remap(fastMul, 1, ExecuteFastMul2, 1, 4);
            CameraManager.Instance.Layer2_ToExecute(Context.Helper, fast);
            CameraManager.Instance.SetVignette(true, 1.33f);
            CameraManager.Instance.SetVignetteCenter(Context.Helper.position);
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_HLBSTARTEXECUTE);
            CameraManager.Instance.StartExecutedEffect(Context.Helper.position);
        }

        /// <summary>
        /// Restores scale 1, the General animator and the free camera, then plays the executed
        /// effect at the helper's final midpoint.
        /// </summary>
        public void Over()
        {
            _isOver = true;
            Context._generalScale = 1;
            BattleLogic.Instance.HuangLaoBing.HlbPresentation.WbtAnimator.TimeScaleType = WbtTree.ScaleType.General;
            UpdateHelperPos();
            CameraManager.Instance.Layer2_ToFree(0.2f, Ease.InOutSine);
            CameraManager.Instance.SetVignette(false, 1.33f);
            CameraManager.Instance.DoExecutedEffect(Context.Helper.position);
        }

        private void UpdateHelperPos()
        {
            var hlbTf = BattleLogic.Instance.HuangLaoBing.transform;
            // Places Helper at the midpoint between target and this actor. For example, target (0,
            // 0) and actor (4, 2) give (2, 1). Assigning the Vector2 sets Helper's z to 0.
            Context.Helper.position = Vector2.Lerp(_target.position, hlbTf.position, 0.5f);
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
            // The vignette is turned off on every exit, even after Over has already done so.
            CameraManager.Instance.SetVignette(false, 1.33f);
            // Without Over, for example when Died interrupts, Exit restores the animator and frees
            // the camera. It leaves _generalScale for the next state and skips the executed
            // effect.
            if (!_isOver)
            {
                BattleLogic.Instance.HuangLaoBing.HlbPresentation.WbtAnimator.TimeScaleType = WbtTree.ScaleType.General;
                CameraManager.Instance.Layer2_ToFree(0.2f, Ease.InOutSine);
            }
        }

        /// <summary>
        /// Execute has no timer; it lasts until EndExecuteState or another transition, and keeps
        /// Helper on the moving midpoint for the camera.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            UpdateHelperPos();
        }
    }
    #endregion
    
    #region Died
    private class State_Died : State<MomentController>
    {
        /// <summary>
        /// Becomes true only after the progress panel reports completion, and gates the Space
        /// restart.
        /// </summary>
        private bool _spaceToRestart;
        private float _timer;
        private bool _isClearRun;

        public override void Enter()
        {
            _timer = 0f;
        }

        /// <summary>
        /// A clear run whose RunSO is a game-clear run shows GameClearedPanel; any other clear run
        /// shows LosePanel with true; a non-clear run shows LosePanel with false. Each panel then
        /// opens the progress panel through ShowProgressPanel.
        /// </summary>
        public void Setup(bool isClearRun)
        {
            var tf = BattleLogic.Instance.HuangLaoBing.transform;
            CameraManager.Instance.Layer2_ToCloseUp(tf, 0.2f, 5f);
            CameraManager.Instance.SetVignette(true, 1);
            CameraManager.Instance.SetVignetteCenter(tf.position);
            HyAudio.PostEventGlobal(AK.EVENTS.STOP_BGM_ALL);
            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_DIED, Context.gameObject);
            // Reset here so a new death never inherits a completed progress panel from an earlier
            // one.
            _spaceToRestart = false;
            _isClearRun = isClearRun;
            if (_isClearRun)
            {
                if (RunManager.Instance.CurrentRun.RunSO.IsGameClearRun)
                {
                    GameClearedPanel.Instance.Show(ShowProgressPanel);
                }
                else
                {
                    LosePanel.Instance.Show(true, ShowProgressPanel);
                }
            }
            else
            {
                LosePanel.Instance.Show(false, ShowProgressPanel);
            }
        }

        private void ShowProgressPanel()
        {
            // 展示成绩结算面板
            ProgressPanel.Instance.Show(_isClearRun, OnProgressPanelComplete);
        }

        private void OnProgressPanelComplete()
        {
            _spaceToRestart = true;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // General time fades from 0.2 at entry to 0 at 10 units of moment time, and stays at 0
            // afterwards.
            Context._generalScale = Utility.ClampRemap(_timer, 0, 10, 0.2f, 0f);
            // Space is ignored until the progress panel has completed.
            if (_spaceToRestart && HyInputManager.GetKeyboardIsPressed(
                    UnityEngine.InputSystem.Key.Space))
            {
                ChangeState<State_DiedRestart>();
            }
        }
    }
    private class State_DiedRestart : State<MomentController>
    {
        private float _timer;

        public override void Enter()
        {
            // The screen goes black first. After 0.5 of moment time, the switch to Idle runs Exit,
            // which saves and then restarts.
            PureBlackPanel.Instance.ShowPureBlack(true, false);
            _timer = 0;
        }

        public override void Exit()
        {
            // Current data is saved before the restart is requested.
            HySaveSystem.Instance.SaveCurrentData();
            // 重启
            BootLogic.Instance.Restart(true, BootLogic.RestartReasonEnum.HlbDie);
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            if (_timer > 0.5f)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_Hurt
    private class State_Hurt : State<MomentController>
    {
        private float _timer;

        /// <summary>
        /// All setup happens in Enter because ChangeToHurt passes no data: sound, Moment animator,
        /// full freeze and camera focus on the presentation.
        /// </summary>
        public override void Enter()
        {
            HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_GET_HURT, Context.gameObject);
            var pr = BattleLogic.Instance.HuangLaoBing.HlbPresentation;
            pr.WbtAnimator.TimeScaleType = WbtTree.ScaleType.Moment;
            Context._generalScale = 0;
            var hlbPos = (Vector2) pr.transform.position;
            CameraManager.Instance.FocusStart(hlbPos, Vector2.one);
            _timer = 0f;
        }

        public override void Exit()
        {
            CameraManager.Instance.FocusStop();
            Context._generalScale = 1;
            BattleLogic.Instance.HuangLaoBing.HlbPresentation.WbtAnimator.TimeScaleType = WbtTree.ScaleType.General;
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // Ends after HlbHurtFrozenTime (0.15) of moment time; Exit then unfreezes and restores
            // the General animator.
            if (_timer > HlbHurtFrozenTime)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_MeleeHit
    public class State_MeleeHit : State<MomentController>
    {
        private float _duration;
        private float _timer;

        /// <summary>
        /// duration comes from StateMeleeHit and lies between 0.04 and 0.1, depending on surface
        /// and strength.
        /// </summary>
        public void Setup(float duration)
        {
            _duration = duration;
            var pr = BattleLogic.Instance.HuangLaoBing.HlbPresentation;
            pr.WbtAnimator.TimeScaleType = WbtTree.ScaleType.Moment;
            Context._generalScale = 0;
            _timer = 0f;
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
            Context._generalScale = 1;
            BattleLogic.Instance.HuangLaoBing.HlbPresentation.WbtAnimator.TimeScaleType = WbtTree.ScaleType.General;
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // The freeze ends once the timer exceeds the duration; Exit then restores scale 1 and
            // the General animator.
            if (_timer > _duration)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_Sekiro
    public class State_Sekiro : State<MomentController>
    {
        private System.Action _onComplete;
        
        public void Setup(System.Action onComplete)
        {
            _onComplete = onComplete;
            // Slow motion at 0.2 rather than a freeze, and the animator's time scale type is left
            // unchanged.
            Context._generalScale = 0.2f;
            CameraManager.Instance.FocusStop();
            var enemy = EnemyManager.Instance.LastDie;
            // Unity's object check is false for a missing or destroyed enemy, so the stored
            // LastDiePos is used instead.
            Vector2 targetPos = enemy
                ? (Vector2)enemy.AcBase.EffectSocket.position
                : EnemyManager.Instance.LastDiePos;
            CameraManager.Instance.Layer2_ToCloseUp(targetPos, 0.2f, 5);
            CameraManager.Instance.SetVignette(true, 1);
            CameraManager.Instance.SetVignetteCenter(targetPos);
            _timer = 0;
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
            Context._generalScale = 1;
            CameraManager.Instance.Layer2_ToFree(0.2f, Ease.InOutSine);
            CameraManager.Instance.SetVignette(false, 1);
            // onComplete runs only after scale, camera and vignette are restored.
            _onComplete?.Invoke();
        }

        private float _timer;
        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // Lasts SekiroTime (1) of moment time.
            if (_timer > SekiroTime)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_BossHello
    private class State_BossHello : State<MomentController>
    {
        private float _timer;
        private ActorComponentEnemy _acEnemy; 

        public void Setup(ActorComponentEnemy acEnemy)
        {
            _acEnemy = acEnemy;
            // BossHelloFast is also passed to the panel alongside the fixed 0.3.
            BossPanel.Instance.BossHello(_acEnemy, 0.3f, Context.BossHelloFast);
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BOSSENTER);
            Context._generalScale = 0f;
            Vector2 targetPos = _acEnemy.AcBase.EffectSocket.position;
            CameraManager.Instance.FocusStart(targetPos, _acEnemy.AcBase.VisualRadius * Vector2.one);
            CameraManager.Instance.Layer2_ToBossEnter(_acEnemy.AcBase.EffectSocket);
            _timer = 0;
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
            // Undoes the camera and the scale. There is no callback, unlike Ult or BossBye.
            CameraManager.Instance.Layer2_ToFree(0.2f, Ease.InCubic);
            CameraManager.Instance.FocusStop();
            Context._generalScale = 1f;
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // Read on every tick, so changing BossHelloFast mid-freeze takes effect at once: 1
            // when fast, otherwise 2.5.
            float frozenTime = Context.BossHelloFast ? BossHelloFrozenTimeFast : BossHelloFrozenTime;
            if (_timer > frozenTime)
            {
                ChangeState<State_Idle>();
            }
        }
    }
    #endregion
    
    #region State_BossBye
    private class State_BossBye : State<MomentController>
    {
        private float _timer;
        private ActorComponentEnemy _acEnemy;
        private System.Action _onComplete;

        public void Setup(ActorComponentEnemy acEnemy, System.Action onComplete)
        {
            _acEnemy = acEnemy;
            _onComplete = onComplete;
            BossPanel.Instance.BossBye(_acEnemy);
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_STAMP_1);
            // Freezes general time and focuses and shakes the camera on the boss.
            Context._generalScale = 0f;
            Vector2 targetPos = _acEnemy.AcBase.EffectSocket.position;
            CameraManager.Instance.FocusStart(targetPos, _acEnemy.AcBase.VisualRadius * Vector2.one);
            CameraManager.Instance.ShakeBig(targetPos);
            _timer = 0f;
        }

        public override void Enter()
        {
        }

        /// <summary>
        /// Exit is empty because unfreezing happens in Tick. Leaving before the timer passes keeps
        /// _generalScale at 0 until the next state sets it.
        /// </summary>
        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.MomentDeltaTime;
            // No state change happens here. Once the timer passes 1, these three steps run again
            // on every tick until something else changes the state.
            if (_timer > BossByeFrozenTime)
            {
                CameraManager.Instance.FocusStop();
                Context._generalScale = 1f;
                _onComplete?.Invoke();
            }
        }
    }
    #endregion
}
