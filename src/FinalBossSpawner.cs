/*
 * Spawns enemies drawn from a random deck at the spawn point and animator given by the actor's
 * IFindHouse, and keeps a set of them while they live. Awake caches the components, builds the
 * deck and a lookup set from SpawnPoolAlt, and subscribes to the create and death events;
 * OnDestroy unsubscribes. A created enemy is tracked when its data is in the pool and it is not
 * the boss actor itself. When a tracked enemy dies, the PlayMaker behaviour gets "ENEMY DIED" and
 * GetEnemyCount reports how many remain.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class FinalBossSpawner : MonoBehaviour
{
    public ActorComponentBase Actor;
    public CreateLogic SpawnEnemyCreateLogic;
    public PlayMakerFSM SpawnBehaviour;
    public StaticDataEnemy[] SpawnPoolAlt;

    IFindHouse _houseFinder;
    ActorComponentEnemy _acEnemy;
    readonly HashSet<ActorComponentEnemy> _spawnedEnemies = new HashSet<ActorComponentEnemy>();

    RandomSequence<StaticDataEnemy> _spawnDeck;
    /// <summary>
    /// Lookup copy of the pool used to filter events by enemy type; duplicate pool entries count as
    /// one type here.
    /// </summary>
    HashSet<StaticDataEnemy> _spawnSet;

    void Awake()
    {
        _acEnemy = Actor.GetComponent<ActorComponentEnemy>();
        _houseFinder = Actor.GetComponent<IFindHouse>();
        _spawnDeck = new RandomSequence<StaticDataEnemy>(SpawnPoolAlt);
        _spawnSet = new HashSet<StaticDataEnemy>(SpawnPoolAlt);
        EventChannelBus.Instance.EventChannelLib
            .OnCreateLogicCreateEnemy.AddListener(OnCreateLogicCreateEnemy);
        EventChannelBus.Instance.EventChannelLib
            .OnEnemyDied.AddListener(HandleEnemyDied);
    }

    void OnDestroy()
    {
        EventChannelBus.Instance.EventChannelLib
            .OnCreateLogicCreateEnemy.RemoveListener(OnCreateLogicCreateEnemy);
        EventChannelBus.Instance.EventChannelLib
            .OnEnemyDied.RemoveListener(HandleEnemyDied);
    }

    void OnCreateLogicCreateEnemy(EventChannelSO eventChannel)
    {
        var enemyAc = eventChannel.GetFirstParaValue<ActorComponentEnemy>();
        if (enemyAc == _acEnemy) return;
        if (!_spawnSet.Contains(enemyAc.EnemyData)) return;
        _spawnedEnemies.Add(enemyAc);
    }

    void HandleEnemyDied(EventChannelSO eventChannel)
    {
        var enemyAc = eventChannel.GetFirstParaValue<ActorComponentEnemy>();
        if (enemyAc == _acEnemy) return;
        if (!_spawnSet.Contains(enemyAc.EnemyData)) return;
        // A pool-type enemy that died without being recorded at creation sends no event, so each
        // tracked enemy triggers "ENEMY DIED" at most once.
        if (!_spawnedEnemies.Contains(enemyAc)) return;
        _spawnedEnemies.Remove(enemyAc);
        SpawnBehaviour.SendEvent("ENEMY DIED");
    }

    public int GetEnemyCount() => _spawnedEnemies.Count;

    public void SpawnEnemy()
    {
        var enemyData = _spawnDeck.Draw();
        _spawnDeck.Discard(enemyData);
        var spawnPoint = _houseFinder.GetSpawnPoint();
        var animator = _houseFinder.GetAnimator();

        // Overwrites the first CreateList entry with the drawn type before Run, so the CreateLogic
        // needs at least one entry and spawns whatever type was drawn this time.
        SpawnEnemyCreateLogic.CreateList[0].EnemyData = enemyData;
        SpawnEnemyCreateLogic.ResetCreateSequenceLoopListCounter();
        SpawnEnemyCreateLogic.Run(Actor, spawnPoint, Vector2.up);
        animator.SetTrigger("Jump");
    }

    /// <summary>
    /// Logs the pool length next to its distinct count; a smaller distinct count means SpawnPoolAlt
    /// has duplicate entries.
    /// </summary>
    public void TestDuplicated()
    {
        var set = new HashSet<StaticDataEnemy>(SpawnPoolAlt);
        Debug.Log($"池中种类：{SpawnPoolAlt.Length}，不重复数量：{set.Count}");
    }
}
