/*
 * Handles pick drops. When a tribe-created enemy dies, it drops that hero's pick, a token pick and
 * sometimes a container for a random tavern perk. It also queues picks and rains them down from
 * above the camera once a sekiro stage starts. SpawnPick holds the spawn steps: take a pooled
 * prefab, attach the pick's runtime logic, and launch it upward. Event subscriptions are made in
 * Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class PickSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the component that woke most recently is the one reached through it.
    /// </summary>
    public static PickSystem Instance;
    
    [Header("Spawn Parameters")]
    public GameObject PickPrefab;
    public float UpSpeed = 10;

    private float _elapsedTime;
    private readonly List<Vector3> _spawnPositions = new List<Vector3>();
    /// <summary>
    /// Collects map-node spawn entries from every combat start; emptied only after the sekiro spawn
    /// coroutine has used them.
    /// </summary>
    private List<PickSpawnWrapper> _stagePickSpawnWrappers;
    /// <summary>
    /// Filled by AddExtraPickSpawn; these are spawned before the stage entries and then cleared.
    /// </summary>
    private List<PickSpawnWrapper> _extraPickSpawnWrappers;
    
    private void Awake()
    {
        Instance = this;
        _stagePickSpawnWrappers = new List<PickSpawnWrapper>();
        _extraPickSpawnWrappers = new List<PickSpawnWrapper>();
    }

    private void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        Dispose();
    }

    private void Init()
    {
        _spawnPositions.Clear();
        
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
        EventChannelBus.Lib.OnCombatStart.AddListener(OnCombatStart);
        EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnStageSekiroStart);
    }

    /// <summary>
    /// Removes the same three handlers that Init added, so the bus no longer calls into a destroyed
    /// component.
    /// </summary>
    private void Dispose()
    {
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
        EventChannelBus.Lib.OnCombatStart.RemoveListener(OnCombatStart);
        EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnStageSekiroStart);
    }

    private void OnEnemyDied(EventChannelSO eventChannelSO)
    {
        var enemyComponent = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();
        // Only enemies whose WhoCreateType is WbTribe produce drops; every other death is ignored.
        if (enemyComponent.WhoCreateType != EnemyManager.WhoCreateTypeEnum.WbTribe)
        {
            return;
        }

        var enemyData = enemyComponent.EnemyData;

        // Finds the hero whose Tribe's Enemy is this enemy's data; LINQ First throws if no hero
        // matches, so every WbTribe enemy needs such a hero.
        var beTribed = DataStoreHero.AllHero.First(v =>
            v.Tribe && v.Tribe.Enemy == enemyData);
        
        // 掉落英雄专属 Pick
        SpawnPick(beTribed.Pick, enemyComponent.AcBase.EffectSocket.position);
        
        SpawnPick(DataStorePick.GetPick(StaticDataPkPick.Token), enemyComponent.AcBase.EffectSocket.position);

        
        // When this result is truthy, perks in the "Ult" exclusive group are filtered out below.
        var hasUlt = PerkSystem.Instance.GetExclusivePerk("Ult");
        
        // Keeps tavern perks the player lacks that belong to this hero. Ordering by Random.value
        // picks one at random, and FirstOrDefault gives null when none qualify, which skips the
        // container drop.
        var theTavern = DataStorePerk.AllPerks
            .Where(perk => perk.Type == PerkType.Tavern)
            .Where(perk => !PerkSystem.Instance.HasPerk(perk))
            .Where(perk => perk.BelongsToHero == beTribed)
            .Where(perk=>!hasUlt||perk.ExclusiveGroupKey!="Ult")
            .OrderBy(perk => Random.value).FirstOrDefault();


        // 掉落酒馆 Perk 的容器
        if (theTavern)
        {
            var container = DataStorePick.GetPick(StaticDataPkPick.Perk);
            var pickItem = SpawnPick(container, enemyComponent.AcBase.EffectSocket.position);
            // The perk container's runtime logic must carry RlAcquirePerk; it is given a fresh
            // input holding the chosen perk, and the perk's icon is shown on the pick.
            var rl = pickItem.RuntimeLogic.GetComponent<RlAcquirePerk>();
            rl.Perk = new FlowInput2<StaticDataPerk>();
            rl.Perk.SetValueDirectly(theTavern);
            pickItem.IconControl.sprite = theTavern.Icon;
        }
    }

    public PickItem SpawnPick(StaticDataPick pick, Vector3 position)
    {
        return SpawnPick(pick, position, UpSpeed);
    }

    /// <summary>
    /// Overrides only the vertical launch velocity; the pick has no horizontal speed at spawn.
    /// </summary>
    public PickItem SpawnPick(StaticDataPick pick, Vector3 position, float overrideSpeed)
    {
        var pickObject = AlraroPool.Spawn(PickPrefab, position, Quaternion.identity);
        var pickItem = pickObject.GetComponent<PickItem>();
        pickItem.Pick = pick;
        pickItem.Refresh();
        
        // Movement
        var movement = pickObject.GetComponent<ActorComponentMovement>();
        movement.SetVelocity(new Vector2(0, overrideSpeed));
        

        // The logic prefab is cloned as a child of the pick. Any RuntimeLogic the item already
        // holds is destroyed before the new one is assigned, so the item ends up with one logic
        // instance, and Init runs only after the swap.
        var logicArchetype = Instantiate(pick.RuntimeLogic, pickObject.transform);
        if (pickItem.RuntimeLogic)
        {
            Destroy(pickItem.RuntimeLogic);
        }

        pickItem.RuntimeLogic = logicArchetype;
        pickItem.Init();

        var col = pickItem.GetComponent<ActorComponentCollectable>();
        col.Attractable = pick.Attractable;

        return pickItem;
    }
    
    private void OnCombatStart(EventChannelSO obj)
    {
        var runtimeMapNode = RunManager.Instance.GetCurrentMapNode();
        // Appends rather than replaces, so several combat starts before a sekiro start all add
        // their entries.
        _stagePickSpawnWrappers.AddRange(runtimeMapNode.PickSpawnWrappers);
    }

    private void OnStageSekiroStart(EventChannelSO eventChannelSO)
    {
        StartCoroutine(SpawnPickOnSekiro());
    }

    public void AddExtraPickSpawn(StaticDataPick pickData, int count)
    {
        var wrapper = new PickSpawnWrapper();
        wrapper.PickData = pickData;
        wrapper.Count = count;
        _extraPickSpawnWrappers.Add(wrapper);
    }

    private IEnumerator SpawnPickOnSekiro()
    {
        // Each list is copied with ToArray before spawning, so the coroutine walks a fixed array
        // while the list itself is cleared after its batch finishes.
        yield return SpawnPick(_extraPickSpawnWrappers.ToArray());
        _extraPickSpawnWrappers.Clear();
        
        yield return SpawnPick(_stagePickSpawnWrappers.ToArray());
        _stagePickSpawnWrappers.Clear();
    }

    /// <summary>
    /// Spawns one pick every 0.1 s on the General time scale; for example, entries with Count 3 and
    /// 2 give five picks over about half a second. A Count of zero or less spawns nothing.
    /// </summary>
    private IEnumerator SpawnPick(PickSpawnWrapper[] wrapperList)
    {
        foreach (var wrapper in wrapperList)
        {
            for (var i = 0; i < wrapper.Count; i++)
            {
                SpawnPick(wrapper.PickData, SpawnInSkyPoint());
                yield return WbtTree.WaitForSeconds(0.1f, WbtTree.ScaleType.General);
            }
        }
    }

    public Vector2 SpawnInSkyPoint()
    {
        // Starts 3 units above the camera's top centre, then adds a random offset from
        // RandomPointInRectangle with (5, 3).
        return CameraManager.Instance.GetCurrentTopCenterPos()
               + Vector2.up * 3
               + (Vector2) RandomUtil.RandomPointInRectangle(new Vector3(5f, 3f));
    }
}

/// <summary>
/// A serializable pair of pick and count, used both for map-node spawn entries and for extra
/// spawns.
/// </summary>
[Serializable]
public class PickSpawnWrapper
{
    public StaticDataPick PickData;
    public int Count;
}
