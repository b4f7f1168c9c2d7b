/*
 * Prepares a single spawn task for a challenge tribe and runs it once enough wave-tribe enemies
 * have died. The required count is ceil(a third) of WaveDirector's total task count. Call order:
 * SetWaveDirector, then Setup after WaveDirector.Setup so that AllTaskCount is filled, then
 * StartWork. SpawnComplete is true when there is no tribe or the task has run.
 */
using System;
using System.Collections;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;

public class WbChallengeDirector : MonoBehaviour
{
    /// <summary>
    /// Example: 20 wave tasks need ceil(6.66) = 7 wave-tribe kills.
    /// </summary>
    private const float WB_CHALLENGE_KILL_RATIO = 0.333f;

    private SpawnTask _wbHeroChallengeSpawnTask;
    private bool _wbHeroChallengeTaskExist;
    private bool _wbHeroChallengeComplete;

    [NonSerialized] public CombatTribe WbChallengeTribe;

    private int _wbChallengeCounter;
    private int _coinPerUnitFoWbChallenge;

    private WaveDirector _waveDirector;

    public bool SpawnComplete()
    {
        return !_wbHeroChallengeTaskExist || _wbHeroChallengeComplete;
    }

    private void Awake()
    {
        // Stays subscribed until destroyed; deaths count only after Setup makes the counter
        // positive, including those before StartWork.
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
    }

    private void OnEnemyDied(EventChannelSO eventChannelSO)
    {
        var ce = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();

        // Only wave-tribe deaths count, and the counter stops at 0.
        if (ce.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WaveTribe && _wbChallengeCounter > 0)
        {
            _wbChallengeCounter--;
        }
    }

    void StartWbChallenge()
    {
        if (_wbHeroChallengeSpawnTask != null)
        {
            Debug.Log("开始生成 wb challenge");
            StartCoroutine(WbChallengeJob());
        }
        else
        {
            Debug.LogWarning("这个 stage 里没有 wb challenge");
        }
    }

    public void Setup()
    {
        var wbLikeTaskCount = _waveDirector.AllTaskCount;

        if (WbChallengeTribe)
        {
            // Only the first task of the tribe's list is used, built with difficulty 0 and no
            // extra enemy percentage.
            _wbHeroChallengeSpawnTask = SpawnTask.TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum.WbTribe, WbChallengeTribe, 0, false, 0)[0];
            _wbHeroChallengeTaskExist = true;
            _wbChallengeCounter       = Mathf.CeilToInt(wbLikeTaskCount * WB_CHALLENGE_KILL_RATIO);
            Debug.Log($">>> wb challenge tribe 确定出现 {WbChallengeTribe}。击杀多少个敌人之后 {_wbChallengeCounter}");
        }
    }

    IEnumerator WbChallengeJob()
    {
        // WaitUntil re-checks the counter once per frame.
        yield return new WaitUntil(() => _wbChallengeCounter <= 0);
        _wbHeroChallengeSpawnTask.Run(false, false);
        _wbHeroChallengeComplete = true;
    }

    public void SetWaveDirector(WaveDirector waveDirector)
    {
        _waveDirector = waveDirector;
    }

    public void StartWork()
    {
        StartWbChallenge();
    }
}
