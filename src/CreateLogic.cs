/*
 * Spawns spell prefabs and/or enemies from configured patterns. Each Run takes the next CreateOnce
 * entry in CreateList, cycling back to the start, and picks a count. One item spawns at once; more
 * items are spawned by a coroutine on the owner in bursts, using a Random, Divided or Swing
 * spread. Every item goes through Create, which spawns the object and passes the owner, a
 * direction and a random speed to ActorComponentCreatable.OnCreate. Override methods replace entry
 * fields until the matching Stop method is called. Like the sequence counter, these overrides are
 * state on this instance and are shared by every caller using it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvroVel;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;
using Object = UnityEngine.Object;

public class CreateLogic : ScriptableObject
{
    [Serializable]
    public class CreateOnce
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("TimeInterval")]
        [Header("每次发射的时间间隔")] 
        public float TimeIntervalPerShot;
        
        [FormerlySerializedAs("Prefab")]
        [Header("实例化")]
        public GameObject SpellPrefab;
        public StaticDataEnemy EnemyData;
        public bool IsEnemyMustKill = true;
        
        [Header("数量")]
        [FormerlySerializedAs("MinCount")]
        public int MinItemCount = 1;
        [FormerlySerializedAs("MaxCount")]
        public int MaxItemCount = 1;
        
        [Header("每次发射最多几个")]
        public int MaxItemCountPerShot = 1;
        [Header("偏移量")]
        public float Offset;
        
        [Header("速度")]
        public float MinSpeed;
        public float MaxSpeed;
        [Header("散射角度 配合 ScatterType 使用")]
        public float ScatterAngle;
        [Header("一圈")]
        public bool ScatterAngleIs360;
        [Header("散步方式")]
        public ScatterTypeEnum ScatterType;
        [Header("尽在 ScatterType 为 Divided，并且 TimeIntervalPerShot >0 时候有作用")]
        public bool ReverseDividedDir;
        
    }

    public enum ScatterTypeEnum
    {
        Random = 0,
        Divided = 1,
        Swing = 2,
    }

    /// <summary>
    /// Run indexes this list and takes the counter modulo its Count, so it needs at least one
    /// entry.
    /// </summary>
    public List<CreateOnce> CreateList = new List<CreateOnce>{new()};
    
    [NonSerialized]
    private int _createSequenceLoopListCounter;
    
    private bool _enableOverrideTimeIntervalPerShot;
    private float _overrideTimeIntervalPerShot;
    private bool _enableOverrideMaxItemCountPerShot;
    private int _overrideMaxItemCountPerShot;
    private bool _enableOverrideVelocityDirection;
    private Vector2 _overrideVelocityDirection;
    private bool _enableOverrideVelocityMagnitude;
    private float _overrideMinVelocityMagnitude;
    private float _overrideMaxVelocityMagnitude;
    private bool _enableOverrideScatterAngle;
    private float _overrideScatterAngle;
    private bool _enableOverrideItemCount;
    private int _overrideItemCount;
    private bool _enableOverrideReverseDividedDir;
    private bool _overrideReverseDividedDir;

    /// <summary>
    /// Optional. Multi-item spawns read position and facing from it for each item, so later bursts
    /// follow it; single spawns use the given pos and dir.
    /// </summary>
    private Transform _muzzle;
    /// <summary>
    /// Create reads the owner from this field rather than from a parameter.
    /// </summary>
    private ActorComponentBase _owner;
    
    public void OverrideTimeMaxItemCountPerShot(int maxItemCountPerShot)
    {
        _enableOverrideMaxItemCountPerShot = true;
        _overrideMaxItemCountPerShot = maxItemCountPerShot;
    }

    public void StopOverrideMaxItemCountPerShot()
    {
        _enableOverrideMaxItemCountPerShot = false;
    }

    public void OverrideTimeIntervalPerShot(float intervalPerShot)
    {
        _enableOverrideTimeIntervalPerShot = true;
        _overrideTimeIntervalPerShot = intervalPerShot;
    }

    public void StopOverrideTimeIntervalPerShot()
    {
        _enableOverrideTimeIntervalPerShot = false;
    }

    public void OverrideVelocityDirection(Vector2 velDirection)
    {
        _enableOverrideVelocityDirection = true;
        // Stored normalized. It replaces the velocity direction only; the spawn rotation still
        // uses the scattered direction.
        _overrideVelocityDirection = velDirection.normalized;
    }
    
    public void StopOverrideVelocityDirection()
    {
        _enableOverrideVelocityDirection = false;
    }

    public void OverrideVelocityMagnitude(float min, float max)
    {
        _enableOverrideVelocityMagnitude = true;
        _overrideMinVelocityMagnitude = min;
        _overrideMaxVelocityMagnitude = max;
    }

    public void StopOverrideVelocityMagnitude()
    {
        _enableOverrideVelocityMagnitude = false;
    }

    public void OverrideScatterAngle(float angle)
    {
        _enableOverrideScatterAngle = true;
        _overrideScatterAngle = angle;
    }
    
    public void StopOverrideScatterAngle()
    {
        _enableOverrideScatterAngle = false;
    }

    public void OverrideItemCount(int count)
    {
        _enableOverrideItemCount = true;
        _overrideItemCount = count;
    }

    public void StopOverrideItemCount()
    {
        _enableOverrideItemCount = false;
    }

    public void OverrideReverseDividedDir(bool b)
    {
        _enableOverrideReverseDividedDir = true;
        _overrideReverseDividedDir = b;
    }

    public void StopOverrideReverseDividedDir()
    {
        _enableOverrideReverseDividedDir = false;
    }
    
    public void SetMuzzle(Transform muzzle)
    {
        _muzzle = muzzle;
    }

    public void ResetCreateSequenceLoopListCounter()
    {
        _createSequenceLoopListCounter = 0;
    }

    public void Run(ActorComponentBase owner, Vector2 pos, Vector2 dir, Action<GameObject> onCreated = null, Action onComplete = null)
    {
        _owner = owner;
        
        // Example: with 3 entries and the counter at 2, entry 2 is used and the counter wraps to
        // 0.
        CreateOnce createOnce = CreateList[_createSequenceLoopListCounter];
        _createSequenceLoopListCounter++;
        _createSequenceLoopListCounter %= CreateList.Count;

        // An overridden count is used as given, with no range.
        int count = _enableOverrideItemCount ? _overrideItemCount : UnityEngine.Random.Range(createOnce.MinItemCount, createOnce.MaxItemCount + 1);
        
        // 单个发射
        if (count == 1)
        {
            CreateSingle(createOnce, pos, dir, onCreated);
            onComplete?.Invoke();
            return;
        }
        
        // 同时发射多个
        owner.StartCoroutine(CreateMultipleWithMuzzle_Co(count, createOnce, _muzzle, pos, dir, onCreated, onComplete));
    }

    private void CreateSingle(CreateOnce createOnce, Vector2 pos, Vector2 dir, Action<GameObject> onCreated)
    {
        ScatterTypeEnum scatterType = createOnce.ScatterType;
        switch (scatterType)
        {
            case ScatterTypeEnum.Random:
            {
                float scatterAngle = _enableOverrideScatterAngle ? _overrideScatterAngle : createOnce.ScatterAngle;
                // Random.Range(-a, a) / 2 falls between -a/2 and a/2. Example: 60 gives up to ±30
                // degrees. A single Divided or Swing item gets no scatter.
                float angle = UnityEngine.Random.Range(-scatterAngle, scatterAngle) / 2f;
                Vector3 newDir =  Quaternion.Euler(0, 0, angle) * dir;
                Create(createOnce, pos, newDir, onCreated);
                break;
            }
            case ScatterTypeEnum.Divided:
                Create(createOnce, pos, dir, onCreated);
                break;
            case ScatterTypeEnum.Swing:
                Create(createOnce, pos, dir, onCreated);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    // 多个物体
    private IEnumerator CreateMultipleWithMuzzle_Co(int count, CreateOnce createOnce, Transform muzzle, Vector2 posNoMuzzle, Vector2 dirNoMuzzle, Action<GameObject> onCreated, Action onComplete)
    {
        // Overrides are read once when the coroutine starts; changing them during a wait does not
        // affect this sequence.
        float scatterAngle = _enableOverrideScatterAngle ? _overrideScatterAngle : createOnce.ScatterAngle;
        float timeIntervalPerShot = _enableOverrideTimeIntervalPerShot? _overrideTimeIntervalPerShot : createOnce.TimeIntervalPerShot;
        int maxItemCountPerShot = _enableOverrideMaxItemCountPerShot ? _overrideMaxItemCountPerShot : createOnce.MaxItemCountPerShot;
        // Example: count 5 with a maximum of 0 spawns all 5 in one burst.
        if (maxItemCountPerShot <= 0)
            maxItemCountPerShot = count;
        // Another Run on this instance can overwrite _owner during a wait, so the saved owner is
        // put back after each wait before Create runs again.
        ActorComponentBase owner = _owner;
        
        ScatterTypeEnum scatterType = createOnce.ScatterType;
        switch (scatterType)
        {
            case ScatterTypeEnum.Random:
            {
                    // In 360 mode ScatterAngle is ignored and the range is -180 to 180.
                    float startAngle = createOnce.ScatterAngleIs360 ? -180 : -scatterAngle / 2;
                    int remainCount = count;

                    while (remainCount > 0)
                    {
                        // Items come in bursts of maxItemCountPerShot with a wait between bursts;
                        // a value of 0 or less spawns them all in one burst.
                        for (int i = 0; i < maxItemCountPerShot; i++)
                        {
                            Vector3 pos = muzzle ? muzzle.position : posNoMuzzle;
                            Vector3 dir = muzzle ? muzzle.right : dirNoMuzzle;

                            // Each item turns by its own random angle between startAngle and
                            // -startAngle.
                            Vector3 randomDir = Quaternion.Euler(0, 0, UnityEngine.Random.Range(startAngle, -startAngle)) * dir;

                            Create(createOnce, pos, randomDir, onCreated);
                
                            // Decrementing and checking here ends a shorter final burst early.
                            if (--remainCount == 0)
                                break;
                        }

                        if (remainCount == 0)
                            break;
                        
                        // Whether a wait happens depends on the entry's own TimeIntervalPerShot;
                        // its length uses the resolved value, which may be overridden.
                        if (createOnce.TimeIntervalPerShot > 0)
                            yield return WbtTree.WaitForSeconds(timeIntervalPerShot, WbtTree.ScaleType.General);
                        _owner = owner;
                    }
                
                break;
            }
            case ScatterTypeEnum.Divided:
            {
                float startAngle = createOnce.ScatterAngleIs360 ? -180 : -scatterAngle / 2;
                bool reverseDivideDir = _enableOverrideReverseDividedDir ? _overrideReverseDividedDir : createOnce.ReverseDividedDir;
                // Reversing moves the start to the opposite edge of the spread.
                startAngle *= reverseDivideDir ? -1 : 1;
                // In 360 mode the circle splits into count gaps, so the first and last items do
                // not overlap; 4 items are 90 degrees apart. Otherwise count - 1 gaps reach both
                // edges; 60 degrees and 4 items give 20-degree steps. Count is never 1 here, so
                // there is no division by zero.
                float angleDiff = createOnce.ScatterAngleIs360 ? 360f / count : scatterAngle / (count - 1);

                int remainCount = count;
                while (remainCount > 0)
                {
                    for (int i = 0; i < maxItemCountPerShot; i++)
                    {
                        Vector3 pos = muzzle ? muzzle.position : posNoMuzzle;
                        Vector3 dir = muzzle ? muzzle.right : dirNoMuzzle;

                        // Offsets count down with remainCount. With 60 degrees and 4 items the
                        // angles are 30, 10, -10, -30; reversed, start and offset are negated,
                        // giving -30, -10, 10, 30.
                        float angle = angleDiff * (remainCount - 1);
                        angle *= reverseDivideDir ? -1 : 1;

                        Vector3 newDir = Quaternion.Euler(0, 0, startAngle + angle) * dir;

                        Create(createOnce, pos, newDir, onCreated);

                        if (--remainCount == 0)
                            break;
                    }

                    if (remainCount == 0)
                        break;
                        
                    if (createOnce.TimeIntervalPerShot > 0)
                        yield return WbtTree.WaitForSeconds(timeIntervalPerShot, WbtTree.ScaleType.General);
                    _owner = owner;
                }
                break;
            }
            case ScatterTypeEnum.Swing:
            {
                float startAngle = createOnce.ScatterAngleIs360 ? -180 : -scatterAngle / 2;
                // Set to false at the start of each sequence, so the first item goes to the 0 to
                // +half side.
                bool reverseDivideDir = false;

                int remainCount = count;
                while (remainCount > 0)
                {
                    for (int i = 0; i < maxItemCountPerShot; i++)
                    {
                        Vector3 pos = muzzle ? muzzle.position : posNoMuzzle;
                        Vector3 dir = muzzle ? muzzle.right : dirNoMuzzle;

                        // Example: ScatterAngle 60 makes the items alternate between 0 to 30 and
                        // -30 to 0 degrees.
                        float angle = reverseDivideDir ? UnityEngine.Random.Range(startAngle, 0f) : UnityEngine.Random.Range(0f, -startAngle);

                        Vector3 newDir = Quaternion.Euler(0, 0, angle) * dir;

                        Create(createOnce, pos, newDir, onCreated);
                        reverseDivideDir = !reverseDivideDir;

                        if (--remainCount == 0)
                            break;
                    }

                    if (remainCount == 0)
                        break;
                        
                    if (createOnce.TimeIntervalPerShot > 0)
                        yield return WbtTree.WaitForSeconds(timeIntervalPerShot, WbtTree.ScaleType.General);
                    _owner = owner;
                }
                break;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        onComplete?.Invoke();
    }

    private void Create(CreateOnce createOnce, Vector2 pos, Vector2 dir, Action<GameObject> onCreated)
    {
        Quaternion quaternion = Utility.XLookRotation2D(dir);
        GameObject go = null;
        if (createOnce.EnemyData)
        {
            // The enemy spawns Offset units along dir from pos.
            ActorComponentEnemy enemy = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.CreateLogic, createOnce.EnemyData, pos + dir * createOnce.Offset, quaternion, createOnce.IsEnemyMustKill);
            if (!enemy)
                return;
            
            // Enemies created here drop no coins and get an ActorComponentCreatable added, so
            // OnCreate below can find one.
            enemy.DropCoin = 0;
            go = enemy.gameObject;
            go.AddComponent<ActorComponentCreatable>().ChangeModelRotationByStartDir = false;
            EventChannelBus.Lib.OnCreateLogicCreateEnemy.Trigger(enemy);
        }

        if (createOnce.SpellPrefab)
        {
            // When both EnemyData and SpellPrefab are set, both spawn, and the spell becomes the
            // object configured below.
            go = AlraroPool.Spawn(createOnce.SpellPrefab, pos + dir * createOnce.Offset, quaternion);
        }
        
        ActorComponentBase ac = go.GetComponent<ActorComponentBase>();

        // The speed is a random float between the minimum and maximum, taken from the override
        // when one is enabled.
        float magnitude = _enableOverrideVelocityMagnitude ? UnityEngine.Random.Range(_overrideMinVelocityMagnitude, _overrideMaxVelocityMagnitude) : UnityEngine.Random.Range(createOnce.MinSpeed, createOnce.MaxSpeed);
        Vector2 velDir = _enableOverrideVelocityDirection ? _overrideVelocityDirection : dir;
        
        // The spawned object must have ActorComponentCreatable; spell prefabs have to carry it
        // themselves.
        go.GetComponent<ActorComponentCreatable>().OnCreate(_owner, velDir, magnitude);
        
        onCreated?.Invoke(go);
    }
}
