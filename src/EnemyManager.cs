/*
 * Spawns enemies and tracks which of them must be killed, with one list per creator type.
 * CreateEnemy instantiates the prefab, records the creator and registers must-kill enemies. It
 * also sets HP from the current run's tier and heat scaling, then announces the spawn. The
 * enemy-died event removes an enemy from its list and records it as the last death. AllDone and
 * GetCurrentCount drop destroyed references before counting, and a bypass flag suppresses spawning
 * until the next intermission starts.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class EnemyManager : MonoBehaviour
{
    public enum WhoCreateTypeEnum
    {
        NotSet,
        WaveTribe,
        GuestTribe,
        WbTribe,
        BossAdventureTribe,
        StrangeAdventureTribe,
        CreateLogic, //通过test或者boss逻辑创建的话就是这个
        Other,
    }


    #region Field

    [SerializeField]
    [ReadOnly]
    private ActorComponentEnemy _lastDie;

    private static EnemyManager _instance;

    private Vector2 lastDiePos;

    /// <summary>
    /// Holds a list for each creator type except NotSet.
    /// </summary>
    private Dictionary<WhoCreateTypeEnum, List<ActorComponentEnemy>> _mustKillDic;

    /// <summary>
    /// While set, CreateEnemy spawns nothing and returns null. OnIntermissionStart clears it.
    /// </summary>
    private bool _bypass;

    #endregion

    #region Property

    public static EnemyManager Instance
    {
        get { return _instance; }
    }

    public ActorComponentEnemy LastDie
    {
        get { return _lastDie; }
    }

    public Vector2 LastDiePos => lastDiePos;

    #endregion

    private void Awake()
    {
        _instance = this;
        _mustKillDic = new()
        {
            {
                WhoCreateTypeEnum.WaveTribe, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.GuestTribe, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.WbTribe, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.BossAdventureTribe, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.StrangeAdventureTribe, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.CreateLogic, new List<ActorComponentEnemy>()
            },
            {
                WhoCreateTypeEnum.Other, new List<ActorComponentEnemy>()
            }
        };

        // Listeners are added in Awake and removed in OnDestroy, so they keep firing while the
        // component is disabled.
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
        EventChannelBus.Lib.OnIntermissionStart.AddListener(OnIntermissionStart);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
        EventChannelBus.Lib.OnIntermissionStart.RemoveListener(OnIntermissionStart);
    }

    public ActorComponentEnemy CreateEnemy(WhoCreateTypeEnum whoCreate, StaticDataEnemy enemyData, Vector2 pos, Quaternion rot, bool mustKill)
    {
        if (_bypass)
        {
            return null;
        }

        ActorComponentEnemy enemy = Instantiate(enemyData.Prefab, pos, rot);
        enemy.EnemyData = enemyData;
        enemy.WhoCreateType = whoCreate;
        if (mustKill)
        {
            // Only must-kill enemies are tracked. A must-kill request with NotSet throws, because
            // that key has no list.
            _mustKillDic[whoCreate].Add(enemy);
        }

        RuntimeRun run = RunManager.Instance.CurrentRun;
        // Without a current run the tier stays 0.
        int hpTier = 0;
        if (run != null)
        {
            int levelIndex = run.CurrentLevelIndex;
            hpTier = run.RunSO.AllWrapper[levelIndex].HpTier;
        }

        int hp = enemyData.GetMaxHp(hpTier);
        if (HeatSystem.Instance.Running)
        {
            // HP is scaled by 1 plus the percent, and the result is cast to int.
            hp = (int)(hp * (1.0f + HeatSystem.Instance.GetEnemyHpAddPercentLevel()));
        }

        enemy.GetComponent<ActorComponentHp>().InitHp(hp);

        EventChannelBus.Lib.OnEnemySpawn.Trigger(enemy);
        return enemy;
    }

    private void OnEnemyDied(EventChannelSO eventChannelSO)
    {
        ActorComponentEnemy componentEnemy = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();
        // An enemy whose creator type was never set is skipped with a warning.
        if (componentEnemy.WhoCreateType == WhoCreateTypeEnum.NotSet)
        {
            Debug.LogWarning("这个敌人没有设置 WhoCreateType " + componentEnemy.name);
            return;
        }

        List<ActorComponentEnemy> whoCreateList = _mustKillDic[componentEnemy.WhoCreateType];
        int index = whoCreateList.IndexOf(componentEnemy);
        // Enemies that are not in a must-kill list leave LastDie and LastDiePos unchanged.
        if (index >= 0)
        {
            whoCreateList.RemoveAt(index);
            _lastDie = componentEnemy;
            lastDiePos = _lastDie.AcBase.EffectSocket.position;
        }
    }

    public int GetCurrentCount(WhoCreateTypeEnum whoCreateType)
    {
        List<ActorComponentEnemy> list = _mustKillDic[whoCreateType];
        CleanMissing(list);
        return list.Count;
    }


    /// <summary>
    /// Returns true only when every list is empty after cleanup.
    /// </summary>
    public bool AllDone()
    {
        foreach (KeyValuePair<WhoCreateTypeEnum, List<ActorComponentEnemy>> pair in _mustKillDic)
        {
            List<ActorComponentEnemy> list = pair.Value;
            CleanMissing(list);
            if (list.Count != 0)
            {
                return false;
            }
        }

        return true;
    }

    private void CleanMissing(List<ActorComponentEnemy> list)
    {
        // Iterates backwards so RemoveAt does not shift items not yet visited. Unity's null check
        // also catches destroyed enemies that were never reported dead.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!list[i])
            {
                list.RemoveAt(i);
            }
        }
    }

    public void EnableBypassTillNextCombat()
    {
        _bypass = true;
    }

    private void OnIntermissionStart(EventChannelSO obj)
    {
        _bypass = false;
    }
}
