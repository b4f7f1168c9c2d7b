/*
 * Runs the top-level battle flow. Start creates the shared systems, the HuangLaoBing player, the
 * camera rig and the UI, switches 2D physics to script-driven stepping, and starts a state machine
 * ticked from Update. Boot goes Title, then ToLobby, then Stage; TransitionTo runs Intermission,
 * then Stage. Each entry into a stage spawns or swaps the stage prefab, initializes its sockets
 * and IStageEventHandlers, applies StageConfig bounds and camera settings, and places the player
 * at the first "Hlb" socket. The query methods read CurrentStage, which SpawnStage keeps current.
 */
using BigMarch.UI;
using DG.Tweening;
using HySystems.Generic.UI;
using System.Collections;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class BattleLogic : MonoBehaviour
    {
        [Header("Prefabs")]
        public HuangLaoBing HuangLaoBingPrefab;
        public GameObject HySystemsPrefab;
        public GameObject CameraRigPrefab;
        public GameObject UiPrefab;
        public GameObject LobbyStagePrefab;

        /// <summary>
        /// Set in Awake; a later instance's Awake overwrites it.
        /// </summary>
        public static BattleLogic Instance { get; private set; }
        public HuangLaoBing HuangLaoBing { get; private set; }

        public StageComponentBase CurrentStage { get; private set; }

        /// <summary>
        /// Unscaled real time, recorded on entering ToLobby.
        /// </summary>
        public float LastToLobbyTime { get; private set; }

        /// <summary>
        /// Centered at x = 0 with its bottom at y = 0: a size of (40, 20) gives center (0, 10),
        /// spanning y 0..20.
        /// </summary>
        public Bounds CurrentStageBound { get; private set; }

        private StateMachine<BattleLogic> _stateMachine;
        /// <summary>
        /// Set by TransitionTo and spawned by the Intermission job.
        /// </summary>
        private GameObject _pendingLoadStagePrefab;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The camera rig is created before CameraManager.Instance is used, since the player and UI
        /// camera are assigned through it. The player stays frozen until the ToLobby job unfreezes
        /// it.
        /// </summary>
        private void Start()
        {
            Instantiate(HySystemsPrefab, transform, false);
            var hlb = Instantiate(HuangLaoBingPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            HuangLaoBing = hlb;
            HuangLaoBing.SetFrozen(true);
            Instantiate(CameraRigPrefab, transform, false);
            CameraManager.Instance.SetHuangLaoBing(hlb);
            Instantiate(UiPrefab, transform, false).GetComponent<Canvas>().worldCamera = CameraManager.Instance.UiCam;

            // Physics2D no longer steps by itself; it advances only when Physics2D.Simulate is
            // called.
            Physics2D.simulationMode = SimulationMode2D.Script;

            // Later hidden by Title.Enter when the title shows, or by the ToLobby job when the
            // title is skipped.
            PureBlackPanel.Instance.ShowPureBlack(true, true);

            // States are registered before the first ChangeState.
            _stateMachine = new StateMachine<BattleLogic>(this);
            _stateMachine.AddState<BattleState_Title>();
            _stateMachine.AddState<BattleState_ToLobby>();
            _stateMachine.AddState<BattleState_Intermission>();
            _stateMachine.AddState<BattleState_Stage>();

            _stateMachine.ChangeState<BattleState_Title>();

            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_BGM_LOBBY);
        }

        private void Update()
        {
            _stateMachine.Tick(WbtTree.GeneralDeltaTime);
        }

        /// <summary>
        /// Stops all BGM, plays the level theme's event if valid, and stores the prefab; the stage
        /// itself is swapped later inside the Intermission coroutine.
        /// </summary>
        public void TransitionTo(RuntimeMapNode mapNode)
        {
            HyAudio.PostEventGlobal(AK.EVENTS.STOP_BGM_ALL);
            var bgmEvent = RunManager.Instance.GetCurrentLevel().ThemeSO.BgmEvent;
            if (bgmEvent.IsValid())
            {
                HyAudio.PostEventGlobal(bgmEvent);
            }
            HyAudio.SetState(AK.STATES.BGM_COMBAT_STAGE_STATE.GROUP, AK.STATES.BGM_COMBAT_STAGE_STATE.STATE.START);
            _pendingLoadStagePrefab = mapNode.StagePrefab;
            _stateMachine.ChangeState<BattleState_Intermission>();
        }

        /// <summary>
        /// Does not remove the previous stage; the Intermission job destroys it first. CurrentStage
        /// is null if the prefab lacks StageComponentBase.
        /// </summary>
        private void SpawnStage(GameObject stagePrefab)
        {
            var stageGo = Instantiate(stagePrefab);
            CurrentStage = stageGo.GetComponent<StageComponentBase>();
        }

        public bool IsStateBattleState()
        {
            return _stateMachine.IsState<BattleState_Stage>();
        }

        public bool IsStateTitleState()
        {
            return _stateMachine.IsState<BattleState_Title>();
        }

        /// <summary>
        /// Needs a non-null CurrentStage; returns false when the stage has no combat component.
        /// </summary>
        public bool IsCombatStateFighting()
        {
            var combat = CurrentStage.GetComponent<StageComponentCombat>();

            if (!combat)
            {
                return false;
            }

            return combat.IsNormalState();
        }

        public bool IsCombatWaitForTeleporting()
        {
            var combat = CurrentStage.GetComponent<StageComponentCombat>();

            if (!combat)
            {
                return false;
            }

            return combat.IsWaitingForTeleportState();
        }

        /// <summary>
        /// Returns null when the current stage has no lobby component.
        /// </summary>
        public StageComponentLobby TryGetLobbyOnCurrentState()
        {
            return CurrentStage.GetComponent<StageComponentLobby>();
        }

        /// <summary>
        /// Spawns the lobby, pauses the game, then waits in Tick for the save system before moving
        /// on.
        /// </summary>
        private class BattleState_Title : State<BattleLogic>
        {
            bool _exceptionShown;

            void LoadData()
            {
                HyCursor.Instance.SetCursorConfine(false);
                HySaveSystem.Instance.LoadCurrentData(true);
            }

            public override void Enter()
            {
                Context.SpawnStage(Context.LobbyStagePrefab);
                MomentController.Instance.GamePause = true;
                // When skipping the title, loading is deferred one frame through a coroutine run
                // on Context.
                if (BootLogic.Instance.SkipTitle)
                {
                    Context.StartCoroutine(DelayLoadData_Co());
                }
                else
                {
                    PureBlackPanel.Instance.ShowPureBlack(false, false);
                    TitlePanel.Instance.Show(LoadData);
                }

                HyAudio.Instance.BgmFactor = 1f;

                HyAudio.SetState(AK.STATES.BGM_LOBBY_STAGE_STATE.GROUP, AK.STATES.BGM_LOBBY_STAGE_STATE.STATE.ALL);
            }

            IEnumerator DelayLoadData_Co()
            {
                yield return null;
                LoadData();
            }

            public override void Exit()
            {

            }

            public override void Tick(float deltaTime)
            {
                if (!HySaveSystem.Instance.IsReady)
                {
                    return;
                }

                // The flag latches, so the notice shows once and the machine then stays in Title.
                if (!HySaveSystem.Instance.IsBootable(out var e) && !_exceptionShown)
                {
                    TitlePanel.Instance.TriggerNotice(e, false);
                    _exceptionShown = true;
                }

                if (_exceptionShown)
                {
                    return;
                }

                // ChangeState returns the new state, so its job starts only after the switch.
                var state = ChangeState<BattleState_ToLobby>();
                if (BootLogic.Instance.SkipTitle)
                {
                    TitlePanel.Instance.SetFinish();
                    state.StartJob();
                }
                else
                {
                    TitlePanel.Instance.FadeOut(null);
                    state.StartJob();
                }
            }
        }

        /// <summary>
        /// Enter records the time; the work itself runs in Job, which Title starts through
        /// StartJob.
        /// </summary>
        private class BattleState_ToLobby : State<BattleLogic>
        {
            public override void Enter()
            {
                HyCursor.Instance.SetCursorConfine(true);
                EventChannelBus.Instance.EventChannelLib.OnTitleToLobby.Trigger();
                Context.LastToLobbyTime = Time.realtimeSinceStartup;
            }

            public override void Exit()
            {

            }

            public override void Tick(float deltaTime)
            {

            }

            /// <summary>
            /// Sockets are initialized before handlers get OnSocketReady. One frame passes before
            /// StageConfig is read. The game is unpaused and the camera switched before a 0.5 s
            /// wait leads into Stage.
            /// </summary>
            IEnumerator Job()
            {
                FriendManager.Instance.Init();
                TavernSystem.Instance.GameStarted();
                var stageComponentBase = Context.CurrentStage;
                HyUiWidgets.Instance.GameStarted();

                var socketManager = stageComponentBase.GetComponent<StageSocketManager>();
                if (socketManager)
                {
                    socketManager.Init();
                }

                var handlerArr = stageComponentBase.GetComponents<IStageEventHandler>();
                foreach (var handler in handlerArr)
                {
                    handler.OnSocketReady();
                }

                yield return null;
                var config = stageComponentBase.GetComponent<StageConfig>();
                var center = new Vector2(0, config.StageBoundSize.y * .5f);
                Context.CurrentStageBound = new Bounds(center, config.StageBoundSize);

                AlraroInkGlobal.Instance.ApplyTargetAmbientColor(config);

                CameraManager.Instance.SetConfiner(config.CameraBoundSize);
                CameraManager.Instance.SetCamPlayNormalOrthoSize(config.CameraSize);
                CameraManager.Instance.ResetMixingTree();

                if (BootLogic.Instance.SkipTitle)
                {
                    PureBlackPanel.Instance.ShowPureBlack(false, false);
                }

                var hlb = Context.HuangLaoBing;
                hlb.Cosplay.Scarf.State = ScarfPhysics.ScarfState.Physics;
                hlb.SetFrozen(false);
                hlb.ChangeStateToDown();

                var spawnPoint = Context.CurrentStage.SocketManager.GetFirstSocket("Hlb");
                if (spawnPoint)
                {
                    hlb.transform.position = spawnPoint.position;
                }
                else
                {
                    Debug.LogError("找不到 hlb spawn point，检查 stage 中的 PointLib 脚本。");
                    // Fallback position when the stage has no "Hlb" socket.
                    hlb.transform.position = new Vector2(0, 10);
                }

                MomentController.Instance.GamePause = false;

                CameraManager.Instance.Layer1_ToPlaying();
                HyUiWidgets.Instance.FadeIn();

                yield return new WaitForSeconds(0.5f);
                ChangeState<BattleState_Stage>();
            }

            public void StartJob()
            {
                Context.StartCoroutine(Job());
            }
        }

        /// <summary>
        /// Enter starts the stage-swap coroutine; TransitionTo must have set the pending prefab.
        /// </summary>
        private class BattleState_Intermission : State<BattleLogic>
        {
            public override void Enter()
            {
                HyCursor.Instance.SetCursorConfine(true);
                EventChannelBus.Lib.OnIntermissionStart.Trigger();
                Context.StartCoroutine(Job());
            }

            public override void Exit()
            {

            }

            public override void Tick(float deltaTime)
            {
                // esc 
                if (HyInputManager.GetPauseKey(GetKeyTypeEnum.Down) && MomentController.Instance.GamePause)
                {
                    MomentController.Instance.GamePause = false;
                    EscPanel.Instance.Show(false);
                    EventChannelBus.Lib.OnPause.Trigger(false);
                }
            }

            /// <summary>
            /// Close-up and transition tween first, then the old stage is destroyed and the new one
            /// spawned and initialized. The player is placed, the reverse tween plays, and Stage is
            /// entered before handlers get OnStageBegin and combat starts.
            /// </summary>
            IEnumerator Job()
            {
                var battleLogic = Context;
                var hlb = Context.HuangLaoBing;
                var hlbTrans = hlb.transform;
                var teleportFriend = FriendManager.Instance.GetFriend(FriendType.MapMan);
                teleportFriend.FriendPawn.ShowBrainWaveEffect = true;
                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_FRIEND_MEDITATION);
                CameraManager.Instance.Layer2_ToCloseUp(teleportFriend.FriendPawn.transform, .7f);

                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_INTERMISSION);
                yield return new WaitForSeconds(.5f);

                // Transition progress rises 0 to 1 over 0.5 s on the Moment time scale.
                var tween = WbtDOTween.Float(WbtTree.ScaleType.Moment, 0, 1, .5f, f =>
                {
                    CameraManager.Instance.Intermission.Progress01 = f;
                });

                yield return tween.WaitForCompletion();


                // ==== phase: clear stage ====
                // destroy
                EventChannelBus.Lib.OnStageDestroy.Trigger(battleLogic.CurrentStage);

                HyAudio.PostEventGlobal(AK.EVENTS.STOP_FRIEND_MEDITATION);
                teleportFriend.FriendPawn.ShowBrainWaveEffect = false;

                if (battleLogic.CurrentStage)
                {
                    var go = battleLogic.CurrentStage.gameObject;
                    // Destroy runs at the end of the frame, so deactivating first takes the old
                    // stage out of play at once.
                    go.SetActive(false);
                    Destroy(go);
                }

                // ==== phase: spawn stage ====
                Context.SpawnStage(Context._pendingLoadStagePrefab);

                // ==== phase: initialize stage ====
                EventChannelBus.Lib.OnStageCreated.Trigger();

                // Waits one frame, then runs the randomizer's coroutine to completion before
                // sockets are set up.
                var randomizer = Context.CurrentStage.GetComponent<IStageRandomizer>();
                if (randomizer != null)
                {
                    yield return null;
                    yield return randomizer.Randomize();
                }

                yield return null;
                var socketManager = Context.CurrentStage.GetComponent<StageSocketManager>();
                if (socketManager)
                {
                    socketManager.Init();
                }

                var stageEventHandlers = Context.CurrentStage.GetComponents<IStageEventHandler>();
                foreach (var handler in stageEventHandlers)
                {
                    handler.OnSocketReady();
                }

                // Runs between the handlers' OnSocketReady and AfterCombatEvent calls.
                CombatEventSystem.Instance.RunEvents();

                foreach (var handler in stageEventHandlers)
                {
                    handler.AfterCombatEvent();
                }

                var config = battleLogic.CurrentStage.GetComponent<StageConfig>();

                AlraroInkGlobal.Instance.ApplyTargetAmbientColor(config);

                var center = new Vector2(0, config.StageBoundSize.y * .5f);
                Context.CurrentStageBound = new Bounds(center, config.StageBoundSize);
                CameraManager.Instance.SetConfiner(config.CameraBoundSize);
                CameraManager.Instance.SetCamPlayNormalOrthoSize(config.CameraSize);

                var spawnPoint = battleLogic.CurrentStage.SocketManager.GetFirstSocket("Hlb");
                if (spawnPoint)
                {
                    hlbTrans.position = spawnPoint.position;
                }
                else
                {
                    Debug.LogError("找不到 hlb spawn point，检查场景中的 PointLib 脚本。");
                    hlbTrans.position = new Vector2(0, 10);
                }

                CameraManager.Instance.Layer2_SetCloseUpTarget(teleportFriend.FriendPawn.transform);
                CameraManager.Instance.Layer2_ToFree(2);
                hlb.ChangeStateToCutSceneFall();
                CameraManager.Instance.ResetPlayNormalCamera();

                JiongSystem.Instance.StageStartBark();

                // Reverse transition, 1 to 0 over 1 s.
                tween = WbtDOTween.Float(WbtTree.ScaleType.Moment, 1, 0, 1, f =>
                {
                    CameraManager.Instance.Intermission.Progress01 = f;
                });

                yield return tween.WaitForCompletion();

                yield return new WaitForSeconds(0.1f);

                hlb.ShowTeleporting = false;
                hlb.ChangeStateToDown();
                // Stage is entered before OnStageBegin and OnCombatStart, so handlers see the
                // battle state as active.
                ChangeState<BattleState_Stage>();

                foreach (var handler in stageEventHandlers)
                {
                    handler.OnStageBegin();
                }

                EventChannelBus.Lib.OnCombatStart.Trigger();
            }
        }

        /// <summary>
        /// Each tick, BGM follows the general time scale and the pause key is handled.
        /// </summary>
        private class BattleState_Stage : State<BattleLogic>
        {
            public override void Enter()
            {
                HyCursor.Instance.SetCursorConfine(true);
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
                HyAudio.Instance.BgmFactor = WbtTree.GeneralScale;

                if (HyInputManager.GetPauseKey(GetKeyTypeEnum.Down))
                {
                    // A press while paused unpauses, re-confines the cursor and returns early.
                    if (MomentController.Instance.GamePause)
                    {
                        MomentController.Instance.GamePause = false;
                        EscPanel.Instance.Show(false);
                        EventChannelBus.Lib.OnPause.Trigger(false);
                        HyCursor.Instance.SetCursorConfine(true);
                        return;
                    }

                    if (MomentController.Instance.IsPauseAble())
                    {
                        MomentController.Instance.GamePause = true;
                        EscPanel.Instance.Show(true);
                        EventChannelBus.Lib.OnPause.Trigger(true);
                    }

                    // Reached on every press that did not unpause, even when IsPauseAble refused
                    // to pause.
                    HyCursor.Instance.SetCursorConfine(false);
                }
            }
        }
    }
}
