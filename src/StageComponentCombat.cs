/*
 * Runs a combat stage from spawn to exit. Awake builds a state machine that starts in StateNormal,
 * then adds the wave, adventure and WbChallenge directors as components and configures them from
 * the current map node. AfterCombatEvent starts the directors. StateNormal polls them and
 * EnemyManager, and once all spawning and all enemies are done it moves to StateSlowMotionSekiro;
 * boss events can instead detour through StateSlowMotionSekiroFake and back. The Sekiro state
 * fades nearby platforms, lights camps, places friend pawns and waits on the moment and panel
 * callbacks before StateWaitingForTeleport opens the friend panels. OnSocketReady must run before
 * the stage clears, because the friend types it works out from the node types are read by the
 * clear and teleport states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class StageComponentCombat : MonoBehaviour, IStageEventHandler
{
    /// <summary>
    /// Wwise ids used by the states below; the combat stage state group is switched among these
    /// values as the fight and its end progress.
    /// </summary>
    private const uint AudioEventPlayLastDie = AK.EVENTS.PLAY_LAST_DIE;
    private const uint AudioEventStopBgmAll = AK.EVENTS.STOP_BGM_ALL;
    private const uint AudioEventPlayBgmPeace = AK.EVENTS.PLAY_BGM_PEACE;
    private const uint AudioStateGroupCombatStage = AK.STATES.BGM_COMBAT_STAGE_STATE.GROUP;
    private const uint AudioStateHigh = AK.STATES.BGM_COMBAT_STAGE_STATE.STATE.HIGH;
    private const uint AudioStateNormal = AK.STATES.BGM_COMBAT_STAGE_STATE.STATE.NORMAL;
    /// <summary>
    /// Named Final but bound to the SILENT state; StateSlowMotionSekiro picks it when the current
    /// level is finished.
    /// </summary>
    private const uint AudioStateFinal = AK.STATES.BGM_COMBAT_STAGE_STATE.STATE.SILENT;
    private const uint AudioStateStageClear = AK.STATES.BGM_COMBAT_STAGE_STATE.STATE.END;

    /// <summary>
    /// Added as a component in Awake and started only in AfterCombatEvent; StateNormal needs all
    /// three directors to report SpawnComplete.
    /// </summary>
    private WaveDirector _waveDirector;

    private AdventureDirector _adventureDirector;

    private WbChallengeDirector _wbChallengeDirector;

    public WaveDirector WaveDirector => _waveDirector;
    
    public AdventureDirector AdventureDirector => _adventureDirector;
    
    public WbChallengeDirector WbChallengeDirector => this._wbChallengeDirector;
    
    #region State

    /// <summary>
    /// Created in Awake and ticked from Update; the nested state classes reach this component and
    /// its private fields through Context.
    /// </summary>
    private StateMachine<StageComponentCombat> _stateMachine;
    
    #endregion

    #region 平台隐藏参数

    /// <summary>
    /// Half-size of the box around the main camp socket whose one-way platforms fade out at stage
    /// clear; the default 50 by 50 gives a 100 by 100 box.
    /// </summary>
    public Vector2 HidePlatformExtent = new Vector2(50f, 50f); // 隐藏的平台范围
    
    #endregion

    #region Post Combat

    /// <summary>
    /// Cached from the map node in Awake and mapped to friend types by InitFriend; the states read
    /// these cached values instead of querying the map again.
    /// </summary>
    private MapMainNodeType _mapMainNodeType;
    private MapSideNodeType _mapSideNodeType;
    private FriendType _mainFriendType;
    private FriendType _sideFriendType;

    #endregion
    
    private void Awake()
    {
        this._stateMachine = new StateMachine<StageComponentCombat>(this);
        this._stateMachine.AddState<StateNormal>();
        this._stateMachine.AddState<StateSlowMotionSekiro>();
        this._stateMachine.AddState<StateSlowMotionSekiroFake>();
        this._stateMachine.AddState<StateWaitingForTeleport>();
        // The machine starts in StateNormal, whose Tick reads all three directors, so they must be
        // created later in this same Awake, before the first Update.
        this._stateMachine.ChangeState<StateNormal>();
        
        RuntimeMapNode mapNode = RunManager.Instance.GetCurrentMapNode();

        this._mapMainNodeType = mapNode.MainNodeType;
        this._mapSideNodeType = mapNode.SideNodeType;

        #region Setup Director

        this._waveDirector = this.gameObject.AddComponent<WaveDirector>();
        this._waveDirector.WaveTribePool = mapNode.WaveTribesPool;
        this._waveDirector.GuestTribePool = mapNode.GuestTribePool;
        // The flag tells the wave director whether this node carries a WbChallenge hero.
        this._waveDirector.Setup(mapNode.WbChallengeHero != null);

        this._adventureDirector = this.gameObject.AddComponent<AdventureDirector>();
        this._adventureDirector.DifficultyLevel = mapNode.AdventureDifficultyLevel;
        this._adventureDirector.Adv = mapNode.AdvSo;
        this._adventureDirector.Setup();
        
        this._wbChallengeDirector = this.gameObject.AddComponent<WbChallengeDirector>();
        // The challenge director is handed the wave director, so the wave director has to be
        // created first.
        this._wbChallengeDirector.SetWaveDirector(this._waveDirector);
        // A missing hero fails Unity's object truth test and leaves the challenge tribe null.
        this._wbChallengeDirector.WbChallengeTribe = mapNode.WbChallengeHero ? mapNode.WbChallengeHero.Tribe : null;
        this._wbChallengeDirector.Setup();

        // The color flag is true only when the node has an adventure that is not a boss adventure;
        // boss adventures and nodes without an adventure use false.
        if (mapNode.AdvSo && !mapNode.AdvSo.IsBossAdventure)
        {
            CameraManager.Instance.ChangeColor(true);
        }
        else
        {
            CameraManager.Instance.ChangeColor(false);
        }
        
        #endregion
    }

    private void Update()
    {
        this._stateMachine?.Tick(Time.deltaTime);
    }

    public void OnStageBegin() { }
    
    public void OnTerrainGenerate()
    {
        RuntimeMapNode mapNode = RunManager.Instance.GetCurrentMapNode();

        // The background is optional; when no child implements IStageBg, the step index is simply
        // not applied.
        var bg = GetComponentInChildren<IStageBg>();
        bg?.Setup(mapNode.StepIndex);
    }

    public void OnSocketReady()
    {
        // InitFriend must run first because SetCampFar reads the main friend type that InitFriend
        // sets.
        this.InitFriend();
        this.SetCampFar();
    }

    public void OnHlbHaveControl() { }

    public void AfterCombatEvent()
    { 
        // All three directors start spawning together, and only once the combat event has
        // happened.
        this._waveDirector.StartWork();
        this._adventureDirector.StartWork();
        this._wbChallengeDirector.StartWork();
    }

    private void InitFriend()
    {
        // Main node types without a case, such as Gold and Boss, keep FriendType.Null, which later
        // skips the main camps, pawns and panels.
        this._mainFriendType = FriendType.Null;
        switch (this._mapMainNodeType)
        {
            case MapMainNodeType.Tavern:
                this._mainFriendType = FriendType.TavernMan;
                break;
            case MapMainNodeType.Item:
                this._mainFriendType = FriendType.ItemMan;
                break;
            case MapMainNodeType.Drug:
                this._mainFriendType = FriendType.DrugMan;
                break;
            case MapMainNodeType.Tree:
                this._mainFriendType = FriendType.TreeMan;
                break;
        }

        // StrangeAdventure, Null and WbChallenge give no side friend; any side node type not
        // listed here throws ArgumentOutOfRangeException.
        this._sideFriendType = FriendType.Null;
        switch (this._mapSideNodeType)
        {
            case MapSideNodeType.Chef:
                this._sideFriendType = FriendType.ChefMan;
                break;
            case MapSideNodeType.Donation:
                this._sideFriendType = FriendType.DonationMan;
                break;
            case MapSideNodeType.Element:
                this._sideFriendType = FriendType.ElementMan;
                break;
            case MapSideNodeType.Exchange:
                this._sideFriendType = FriendType.ExchangeMan;
                break;
            case MapSideNodeType.StrangeAdventure:
                this._sideFriendType = FriendType.Null;
                break;
            case MapSideNodeType.MarketStall:
                this._sideFriendType = FriendType.MarketStallMan;
                break;
            case MapSideNodeType.CanStall:
                this._sideFriendType = FriendType.CanStallMan;
                break;
            case MapSideNodeType.Null:
                break;
            case MapSideNodeType.WbChallenge:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    private void SetCampFar()
    {
        // Only the main friend gets a far camp here; the side friend's camp appears only at stage
        // clear.
        if (this._mainFriendType != FriendType.Null)
        {
            var combat = this.GetComponent<StageComponentBase>();
            // The far camp takes the main socket's position but is parented under the parallax
            // far-camp parent.
            var mainCampPoint = combat.SocketManager.GetFirstSocket("Friend_Main");
            Friend friend = FriendManager.Instance.GetFriend(this._mainFriendType);
            friend.TurnOnCampFar(mainCampPoint.position, combat.ParallaxScrolling.FriendFarCampParent, true, false);
        }
    }

    #region State
    
    /// <summary>
    /// Active fight state: listens for hurt and boss events and decides when the stage counts as
    /// cleared.
    /// </summary>
    class StateNormal : State<StageComponentCombat>
    {
        private bool _complete;

        public override void Enter()
        {
            // Reset on every entry, so that after a fake boss death completion is polled again.
            this._complete = false;
            
            EventChannelBus.Lib.OnEnemyGotHurt.AddListener(OnEnemyGotHurt);
            EventChannelBus.Lib.OnBossHello.AddListener(OnBossHello);
            EventChannelBus.Lib.OnBossBye.AddListener(OnBossBye);

            // Data is saved on both entry and exit, so a save also happens around each fake boss
            // death.
            HySaveSystem.Instance.SaveCurrentData();
        }

        public override void Exit()
        {
            EventChannelBus.Lib.OnEnemyGotHurt.RemoveListener(OnEnemyGotHurt);
            EventChannelBus.Lib.OnBossHello.RemoveListener(OnBossHello);
            EventChannelBus.Lib.OnBossBye.RemoveListener(OnBossBye);

            HySaveSystem.Instance.SaveCurrentData();
        }

        public override void Tick(float deltaTime)
        {
            // Once complete, polling stops; on a Boss node no state change follows from here, so
            // leaving depends on OnBossBye.
            if (this._complete) return;
            
            bool flag1 = Context._waveDirector.SpawnComplete() && Context._adventureDirector.SpawnComplete() && Context._wbChallengeDirector.SpawnComplete();
            bool flag2 = EnemyManager.Instance.AllDone();
            this._complete = flag1 && flag2;
            // Boss nodes skip the automatic move; their clear arrives through the boss bye event
            // instead.
            if (this._complete && Context._mapMainNodeType != MapMainNodeType.Boss)
            {
                this.ChangeState<StateSlowMotionSekiro>();
            }
        }

        private void OnEnemyGotHurt(EventChannelSO eventChannelSO)
        {
            // Every hit re-evaluates the music: HIGH while at least one guest tribe enemy is
            // alive, otherwise NORMAL.
            var stageClearState = EnemyManager.Instance.GetCurrentCount(EnemyManager.WhoCreateTypeEnum.GuestTribe) >= 1 ? AudioStateHigh : AudioStateNormal;
            
            HyAudio.SetState(AudioStateGroupCombatStage, stageClearState);
        }
        
        private void OnBossHello(EventChannelSO obj)
        {
            var enemy = obj.GetParaValueByKey<ActorComponentEnemy>("enemy");
            var showSekiro = obj.GetParaValueByKey<bool>("showSekiro");

            if (showSekiro)
            {
                // Without showSekiro, the boss greeting plays no moment.
                MomentController.Instance.ChangeToBossHello(enemy);
            }
        }
        
        private void OnBossBye(EventChannelSO obj)
        {
            Debug.Log("OnBossBye");
            
            var enemy = obj.GetParaValueByKey<ActorComponentEnemy>("enemy");
            var fakeBye = obj.GetParaValueByKey<bool>("fakeBye");
            var showSekiro = obj.GetParaValueByKey<bool>("showSekiro");

            if (showSekiro)
            {
                // The state change waits for the bye moment's callback: fakeBye leads to the fake
                // slow motion, which later returns to StateNormal; otherwise it leads to the real
                // stage clear.
                MomentController.Instance.ChangeToBossBye(enemy, () =>
                {
                    if (fakeBye)
                    {
                        this.ChangeState<StateSlowMotionSekiroFake>();
                        return;
                    }
                    
                    this.ChangeState<StateSlowMotionSekiro>();
                });
            }
            else
            {
                // Without a moment, the machine is asked for StateNormal directly.
                this.ChangeState<StateNormal>();
            }
        }
    }
    
    /// <summary>
    /// Stage clear sequence: plays the last-die cue, sets the clear music, raises
    /// OnStageSekiroStart, then runs the camp, friend and panel setup in a coroutine.
    /// </summary>
    class StateSlowMotionSekiro : State<StageComponentCombat>
    {
        public override void Enter()
        {
            HyAudio.PostEvent(AudioEventPlayLastDie, Context.gameObject);
            
            // A finished current level picks the Final state; any other clear uses the stage-clear
            // state.
            var stageClearState = RunManager.Instance.CurrentRun.GetCurrentLevel().IsFinish() ? AudioStateFinal : AudioStateStageClear;
            
            HyAudio.SetState(AudioStateGroupCombatStage, stageClearState);
            
            // StageComponentUpFlow listens for this event and stops its timed spawns.
            EventChannelBus.Lib.OnStageSekiroStart.Trigger();
            
            Context.StartCoroutine(Job_Co());
        }

        private IEnumerator Job_Co()
        {
            // 撤离
            StageComponentBase combat = Context.GetComponent<StageComponentBase>();
            var mainCampPoint = combat.SocketManager.GetFirstSocket("Friend_Main");
            
            // 0. 收平台
            IEnumerable<Platform> campPlatforms = FindCampPlatforms(mainCampPoint.position);
            // Platforms around the main camp fade out before any camp is lit.
            foreach (var campPlatform in campPlatforms)
            {
                campPlatform.FadeOutAndDisable();
            }

            // 黄金叹息不生成营地红灯
            // 首领节点不生成营地红灯
            if (Context._mapMainNodeType != MapMainNodeType.Gold && Context._mapMainNodeType != MapMainNodeType.Boss
                && Context._mainFriendType != FriendType.Null)
            {
                Friend _friend = FriendManager.Instance.GetFriend(Context._mainFriendType);
                _friend.TurnOnCampNear(mainCampPoint.position, true, true);
                _friend.TurnOffFriendCampFar(true);
            }
            
            // The side socket is looked up even when there is no side friend.
            var sideCampPoint = combat.SocketManager.GetFirstSocket("Friend_Side");
            if (Context._sideFriendType != FriendType.Null)
            {
                var friend = FriendManager.Instance.GetFriend(Context._sideFriendType);
                friend.TurnOnCampNear(sideCampPoint.position, true, true);
            }

            // Pawns are placed before the moment starts, so they are already standing while it
            // plays.
            this.FriendOut();

            var complete = false;

            // The moment reports its end only through this callback; the flag lets the coroutine
            // wait for it with WaitUntil.
            MomentController.Instance.ChangeToSekiro(() =>
            {
                complete = true;
            });

            yield return new WaitUntil(() => complete);

            // Only the panel's callback moves the machine to StateWaitingForTeleport, which then
            // opens the friend panels.
            SekiroPanel.Instance.Show(() =>
            {
                this.ChangeState<StateWaitingForTeleport>();
            });
        }

        private IEnumerable<Platform> FindCampPlatforms(Vector3 mainCampPoint)
        {
            int layer = LayerMask.GetMask("OneWayPlatform");
            // OverlapBoxAll takes a full size, so the stored half-size is doubled.
            var hideBoxAreaExtent = Context.HidePlatformExtent * 2;
            var colliders = Physics2D.OverlapBoxAll(mainCampPoint, hideBoxAreaExtent, 0f, layer);

            // Colliders without a Platform yield null, which Unity's object truth test filters
            // out; the query is lazy and runs when the caller enumerates it.
            var platforms = colliders.Select(collider => collider.GetComponent<Platform>());
            return platforms.Where(platform => platform);
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            
        }
        
        private void FriendOut()
        {
            StageComponentBase combat = Context.GetComponent<StageComponentBase>();
            var teleportPoint = combat.SocketManager.GetFirstSocket("Friend_Teleport");
            var mainCampPoint = combat.SocketManager.GetFirstSocket("Friend_Main");
            var sideCampPoint = combat.SocketManager.GetFirstSocket("Friend_Side");
            
            // When the last level is finished, only the portal pawn appears; otherwise the map
            // merchant appears at the teleport socket, followed by the node's main and side pawns.
            if (RunManager.Instance.CurrentRun.IsInLastLevel() && RunManager.Instance.GetCurrentLevel().IsFinish())
            {
                // 传送门
                Friend portalFriend  = FriendManager.Instance.GetFriend(FriendType.Portal);
                portalFriend.TurnOnFriendPawn(teleportPoint.position, teleportPoint.rotation, true, true);
                portalFriend.SetPawnFaceHlb();
            }
            else
            {
                // 地图商人
                Friend mapFriend  = FriendManager.Instance.GetFriend(FriendType.MapMan);
                mapFriend.TurnOnFriendPawn(teleportPoint.position, teleportPoint.rotation, true, true);
                mapFriend.SetPawnFaceHlb();
                
                // A Gold node puts an enemy at the main camp in place of a main friend.
                if (Context._mapMainNodeType == MapMainNodeType.Gold)
                {
                    // 金库王
                    EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other,
                        DataStoreEnemy.GetEnemy(StaticDataPkEnemy.EnemyTypeEnemy_005), mainCampPoint.position, Quaternion.identity, false);
                }
                else if (Context._mainFriendType != FriendType.Null)
                {
                    // 主路商人
                    Friend mainFriend  = FriendManager.Instance.GetFriend(Context._mainFriendType);
                    mainFriend.TurnOnFriendPawn(mainCampPoint.position, mainCampPoint.rotation, true, true);
                    mainFriend.SetPawnFaceHlb();
                }

                // 活动商人
                if (Context._mapSideNodeType != MapSideNodeType.Null)
                {
                    // StrangeAdventure and WbChallenge nodes pass FriendType.Null here; the pawn
                    // is placed only when the returned friend passes the truth test.
                    Friend sideFriend = FriendManager.Instance.GetFriend(Context._sideFriendType);
                    if (sideFriend)
                    {
                        sideFriend.TurnOnFriendPawn(sideCampPoint.position, sideCampPoint.rotation, true, true);
                        sideFriend.SetPawnFaceHlb();
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// Fake boss death: the same last-die cue and stage-clear music, but no platform, friend or
    /// OnStageSekiroStart handling; after the moment and the panel it returns to StateNormal.
    /// </summary>
    class StateSlowMotionSekiroFake : State<StageComponentCombat>
    {
        public override void Enter()
        {
            HyAudio.PostEvent(AudioEventPlayLastDie, Context.gameObject);
            HyAudio.SetState(AudioStateGroupCombatStage, AudioStateStageClear);
            
            Context.StartCoroutine(Job_Co());
        }

        private IEnumerator Job_Co()
        {
            var complete = false;

            MomentController.Instance.ChangeToSekiro(() =>
            {
                complete = true;
            });

            yield return new WaitUntil(() => complete);

            SekiroPanel.Instance.Show(() =>
            {
                this.ChangeState<StateNormal>();
            });
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    /// <summary>
    /// Final state: opens the panels for the pawns that FriendOut placed and, at the end of the
    /// run, swaps the music.
    /// </summary>
    class StateWaitingForTeleport : State<StageComponentCombat>
    {
        public override void Enter()
        {
            var runtimeRun = RunManager.Instance.CurrentRun;
            var runTimeLevel = RunManager.Instance.CurrentRun.GetCurrentLevel();
            // Mirrors FriendOut's branches so that each placed pawn gets its panel; Gold and Boss
            // nodes open no main friend panel.
            if (runtimeRun.IsInLastLevel() && runTimeLevel.IsFinish())
            {
                FriendManager.Instance.GetFriend(FriendType.Portal).TurnOnFriendPanel();
            }
            else
            {
                FriendManager.Instance.GetFriend(FriendType.MapMan).TurnOnFriendPanel();
                // 黄金叹息不生成主树商人
                // 首领节点不生成主树商人
                if (Context._mapMainNodeType != MapMainNodeType.Gold 
                    && Context._mapMainNodeType != MapMainNodeType.Boss 
                    && Context._mainFriendType != FriendType.Null)
                {
                    FriendManager.Instance.GetFriend(Context._mainFriendType).TurnOnFriendPanel();
                }
                
                if (Context._mapSideNodeType != MapSideNodeType.Null)
                {
                    var sideFriend = FriendManager.Instance.GetFriend(Context._sideFriendType);
                    if (sideFriend)
                    {
                        sideFriend.TurnOnFriendPanel();
                    }
                }
            }
            
            // 播放世界平静环境音和飞机鸣笛
            if (runTimeLevel.IsFinish() && runtimeRun.IsInLastLevel())
            {
                
                // Both events are posted globally rather than on this object: every BGM stops
                // before the peace track starts.
                HyAudio.PostEventGlobal(AudioEventStopBgmAll);
                HyAudio.PostEventGlobal(AudioEventPlayBgmPeace);

            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    #endregion

    public bool IsNormalState()
    {
        // True while the fight is running, including after a fake clear has returned to it.
        return this._stateMachine.IsState<StateNormal>();
    }

    public bool IsWaitingForTeleportState()
    {
        // True only after the clear sequence's panel has closed.
        return this._stateMachine.IsState<StateWaitingForTeleport>();
    }
}
