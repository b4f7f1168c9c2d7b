/*
 * Pooled emitter that rains projectiles onto its own position. On spawn it picks a launch point
 * above and to one side, solves the angle that hits the emitter at InstanceSpeed under the
 * projectile's gravity, and creates a hit group id. Tick then spawns SpawnCount projectiles at
 * SpawnRate with random jitter, and despawns the emitter afterwards.
 */
using System;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Quaternion = UnityEngine.Quaternion;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class MeteorLauncher : MonoBehaviour, Lean.Pool.IPoolable
{
    private enum TrajectoryType
    {
        High, // 高抛
        Low, // 平抛
    }

    [Header("Launch Area")] public Vector2 Offset = new Vector2(20, 3);

    public float Width = 4;

    public float InstanceSpeed = 20;
    
    [Header("Spawn Behaviour")]
    public BowDataStruct BowData;

    [SerializeField] private TrajectoryType Type;
    public GameObject SpawnPrefab;
    public int SpawnCount;
    public float SpawnRate;

    [Range(0, 360)]
    public float SpawnSpread;

    public AK.Wwise.Event SpawnSfx;

    [Header("Decoy")]
    public GameObject DecoyPrefab;

    private float _elapsedTime;
    private int _spawnedCount;
    private Vector3 _launchPos;
    private float _targetAngle;

    private Guid _hitGroupId;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(_launchPos, 1);
    }

    private void Update()
    {
        var dt = WbtTree.GeneralDeltaTime;
        if (dt > 0)
            Tick(dt);
    }

    // LeanObject生命周期
    // Spawn后 组件Awake 组件OnEnable 组件IPool.OnSpawn
    // Wait一帧
    // Despawn时 组件OnDisable

    public void OnSpawn()
    {
        CalcLaunchParameters();
    }

    public void OnDespawn()
    {
    }

    private void CalcLaunchParameters()
    {
        _elapsedTime = 0;
        _spawnedCount = 0;

        // 计算参数
        var gravity = UnityEngine.Physics2D.gravity.y;
        // Gravity comes from the prefab's movement component if it has one, and arrows use -15;
        // only its size enters the angle and time math.
        if (SpawnPrefab.TryGetComponent(out ActorComponentMovement alraroMovement))
        {
            gravity = alraroMovement.Gravity;
        }

        // 特殊处理弓箭
        if (SpawnPrefab.TryGetComponent(out Arrow arrow))
        {
            gravity = -15f;
        }

        // 计算发射位置
        var bowPos = transform.position;
        var offSign = RandomUtil.Check(0.5f) ? 1 : -1;
        // The side is chosen by coin flip: with Offset (20, 3), the launch point is 20 units left
        // or right of the emitter and 3 above it.
        _launchPos = new Vector3(Offset.x * offSign,
            Offset.y) + bowPos;

        // 计算角度
        var ret = Kinematic.AngleRequiredToHit2D(bowPos - _launchPos, InstanceSpeed, Mathf.Abs(gravity),
            out float a, out float b);
        // With no solution, the method returns before choosing the angle or hit group id, and no
        // decoy is made.
        if (!ret)
        {
            Debug.LogWarning("当前参数没法命中");
            return;
        }

        switch (Type)
        {
            case TrajectoryType.High:
                _targetAngle = b;
                break;
            case TrajectoryType.Low:
                _targetAngle = a;
                break;
        }

        // 设置命中组id
        _hitGroupId = System.Guid.NewGuid();

        if (DecoyPrefab)
        {
            var decoy = Instantiate(DecoyPrefab, transform.position, UnityEngine.Quaternion.identity);

            // Flight time of a symmetric arc, 2·|v·sin(θ)/g|: at 30°, speed 20 and gravity 15 this
            // is 2·0.5·20/15 ≈ 1.33 s, so the decoy lasts about as long as the shots fly.
            var t = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * _targetAngle) * InstanceSpeed / gravity) * 2f;
            Debug.Log($"参考命中时间：{t}s");

            Destroy(decoy, t);
        }
    }

    /// <summary>
    /// Time is added after the check, so the first shot comes once a full interval has passed (0.1
    /// s at SpawnRate 10). One long frame can fire several shots, and the emitter despawns on the
    /// first pass after SpawnCount shots.
    /// </summary>
    private void Tick(float deltaTime)
    {
        // 发射频率 每秒数量
        var interval = 1 / SpawnRate;

        // 累积时间大于发射间隔时，发
        while (_elapsedTime >= interval)
        {
            if (_spawnedCount >= SpawnCount)
            {
                // 生命周期到了
                AlraroPool.Despawn(gameObject);
                return;
            }

            Spawn();
            _spawnedCount++;

            _elapsedTime -= interval;
        }

        _elapsedTime += deltaTime;
    }

    private void Spawn()
    {
        // A difference of two uniform values lies between -1 and 1 and clusters near 0, so with
        // Width 4 shots start within 2 units of the launch point, mostly near the middle; the
        // spread in degrees works the same way.
        var widthOffset = Width / 2 * (UnityEngine.Random.value - UnityEngine.Random.value);

        var spreadOffset = SpawnSpread / 2f * (UnityEngine.Random.value - UnityEngine.Random.value);

        var spawnOffset = _launchPos + new Vector3(widthOffset, 0);
        var spawnRot = Quaternion.Euler(0, 0, _targetAngle + spreadOffset);

        // 发射正交方向速度
        var spawnGo = AlraroPool.Spawn(SpawnPrefab, spawnOffset, spawnRot);
        // Only arrow projectiles get a starting velocity along the rotated x axis, charge limits,
        // the shared hit group id and the sound.
        if (spawnGo.TryGetComponent(out Arrow arrow))
        {
            var alraroMovement = arrow.GetComponent<ActorComponentMovement>();
            alraroMovement.SetVelocity(spawnRot * Vector3.right * InstanceSpeed);

            arrow.MinDamageToSpeed = BowData.MinChargeSpeed;
            arrow.MaxDamageToSpeed = BowData.MaxChargeSpeed;
            
            arrow.HitGroupId = _hitGroupId;
            arrow.Initialize(BattleLogic.Instance.HuangLaoBing, false);
            
            HyAudio.PostEvent(SpawnSfx, gameObject);
        }
    }
}
