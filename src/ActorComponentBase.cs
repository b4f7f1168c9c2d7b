/*
 * Holds per-actor state that other actor components read. This includes a local time scale rebuilt
 * each physics step from buffs and perks, an effect socket and visual radius, and the local
 * rotation of the "Model" child, built from two flip flags and a Z angle. Other code scales its
 * timing through LocalDeltaTime and LocalFixedDeltaTime. When the stage is destroyed the actor
 * removes itself, detaching from the pool first if it is a spawned pooled object.
 */
using _01_ALRARO.Scripts.Common.Lib;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;
using ALRARO;

[DisallowMultipleComponent]
public class ActorComponentBase : MonoBehaviour
{
    public enum GroundStateForHlbStomp
    {
        Null,
        OnGround,
        OnAir,
    }

    public ActorType ActorType;
    [FormerlySerializedAs("KillOnStageDestroyed")] public bool DestroyOnStageDestroyed = true;

    [Header("Sockets:")]
    public Transform EffectSocket;
    public float VisualRadius = 2;

    /// <summary>
    /// Starts at 1 so that local delta times equal the general ones before the first FixedUpdate
    /// runs.
    /// </summary>
    private float _localTimeScale = 1;

    private ActorComponentBuff _acBuff;
    private Transform _model;
    private ActorComponentMovement _acMovement;
    public GroundStateForHlbStomp CurrentGroundState;
    private bool _modelFlipX;
    private bool _modelFlipY;
    private float _modelAngleZ;
    /// <summary>
    /// Added on top of the buff-derived scale every step, and kept until SetExtraLocalTimeScale
    /// changes it.
    /// </summary>
    private float _extraLocalTimeScale;

    public float LocalTimeScale => _localTimeScale;
    public float LocalDeltaTime => _localTimeScale * WbtTree.GeneralDeltaTime;
    public float LocalFixedDeltaTime => _localTimeScale * WbtTree.GeneralFixedDeltaTime;

    public ActorComponentBuff AcBuff => _acBuff;
    public Transform Model => _model;


    void Awake()
    {
        _acBuff = GetComponent<ActorComponentBuff>();
        _acMovement = GetComponent<ActorComponentMovement>();

        // Falling back to the actor's own transform lets callers read EffectSocket.position
        // without checking it first.
        if (!EffectSocket)
        {
            EffectSocket = transform;
        }

        // transform.Find searches direct children by name, and RefreshModelLocalRotation writes to
        // this every frame, so the actor is expected to have a child named "Model".
        _model = transform.Find("Model");
        // The listener is added in Awake and removed in OnDestroy, so it stays registered for the
        // object's whole lifetime, including while it is inactive.
        EventChannelBus.Lib.OnStageDestroy.AddListener(OnStageDestroy);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnStageDestroy.RemoveListener(OnStageDestroy);
    }

    private void OnStageDestroy(EventChannelSO eventChannelSO)
    {
        if (DestroyOnStageDestroyed)
        {
            // A pooled object that is currently spawned and active is detached from the pool
            // first; in every case the object is then destroyed.
            if (AlraroPool.IsPoolObj(gameObject) && AlraroPool.IsPoolSpawnedActiveGo(gameObject))
            {
                AlraroPool.Detach(gameObject);
            }

            Destroy(gameObject);
        }
    }

    private void Update()
    {
        RefreshModelLocalRotation();
    }

    void FixedUpdate()
    {
        // The scale is rebuilt from 1 each step, so an effect stops as soon as its buff is gone.
        // The slow buff alone gives 0.75, and with the 快速且死亡 perk plus buff it gives 0.5. The 癫
        // perk plus buff then multiplies the result by 0.7, for example 0.75 × 0.7 = 0.525.
        // Paralysis on a non-ignoring enemy overrides all of these with 0.
        var localTimeScale = 1.0f;
        if (_acBuff)
        {
            //减速计算
            if (_acBuff.HasBuff(StaticDataPkBuff.性能下降_减速))
            {
                localTimeScale = 0.75f;
                if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.快速且死亡) && _acBuff.HasBuff(StaticDataPkBuff.快速且死亡))
                {
                    localTimeScale = 0.5f;
                }
            }

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.癫) && _acBuff.HasBuff(StaticDataPkBuff.性能下降_癫))
            {
                localTimeScale *= 0.7f;
            }
            var acEnemy = GetComponent<ActorComponentEnemy>();
            if (acEnemy && acEnemy.IgnoreParalysed == false && _acBuff.HasBuff(StaticDataPkBuff.Paralysed))
            {
                localTimeScale = 0;
            }
        }

        // The extra scale is added last, so even a paralysed actor with an extra of 0.2 ends up
        // running at 0.2.
        _localTimeScale = localTimeScale + _extraLocalTimeScale;
    }

    public void SetExtraLocalTimeScale(float extra)
    {
        _extraLocalTimeScale = extra;
    }


    public void SetupVisualRadius()
    {
        var visualComponents = GetComponentsInChildren<SpriteRenderer>();
        if (visualComponents.Length == 0)
        {
            return;
        }

        var totalBounds = visualComponents[0].bounds;
        foreach (var visualComponent in visualComponents)
        {
            totalBounds.Encapsulate(visualComponent.bounds);
        }

        // Uses the smaller half-extent of all sprite bounds combined, minus 0.25. For example,
        // combined bounds 3 wide and 2 tall give extents 1.5 and 1, so VisualRadius becomes 0.75.
        // With no sprites, the previous value is kept.
        VisualRadius = Mathf.Min(totalBounds.extents.x, totalBounds.extents.y) - 0.25f;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(EffectSocket ? EffectSocket.position : transform.position, VisualRadius);
    }

    /// <summary>
    /// Returns whether the stored flag changed; the rotation is reapplied either way.
    /// </summary>
    public bool SetModelLocalFlipX(bool flipX)
    {
        var isChanged = false;
        if (_modelFlipX != flipX)
        {
            _modelFlipX = flipX;
            isChanged = true;
        }

        RefreshModelLocalRotation();
        return isChanged;
    }

    /// <summary>
    /// Only compares against the stored flag, without storing or refreshing anything, so a caller
    /// can learn whether SetModelLocalFlipY would report a change.
    /// </summary>
    public bool ShouldFlipY(bool flipY)
    {
        var isChanged = false;
        if (_modelFlipY != flipY)
        {
            isChanged = true;
        }

        return isChanged;
    }

    public bool SetModelLocalFlipY(bool flipY)
    {
        var isChanged = false;
        if (_modelFlipY != flipY)
        {
            _modelFlipY = flipY;
            isChanged = true;
        }

        RefreshModelLocalRotation();
        return isChanged;
    }

    public void SetModelLocalAngleZ(float angleZ)
    {
        _modelAngleZ = angleZ;
        RefreshModelLocalRotation();
    }

    public float GetModelLocalFlipY()
    {
        // Reads the X of the model's world-space right axis, not the stored flip flag.
        return _model.right.x;
    }

    private void RefreshModelLocalRotation()
    {
        // Each flip is a 180° turn, about X for flipX and about Y for flipY. Quaternion.Euler
        // combines them with the Z angle, applying Z first, then X, then Y.
        var flipX = _modelFlipX ? 180 : 0;
        var flipY = _modelFlipY ? 180 : 0;
        var localRotation = Quaternion.Euler(flipX, flipY, _modelAngleZ);
        _model.localRotation = localRotation;
    }
}
