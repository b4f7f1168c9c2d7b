/*
 * A pooled hazard with a timed life. After spawning it warns for WarningTime seconds, then pushes
 * overlapping enemy and Hlb actors upward for ActiveTime seconds, then fades out and despawns.
 * OnSpawn stamps the spawn time, subscribes to the stage event and enters Warning. FixedUpdate
 * advances the state by elapsed time and, while Active, runs the overlap that feeds Apply.
 * ChangeState switches both effects to match each state. OnDespawn unsubscribes and resets to
 * Default, and the stage event forces FadeOut.
 */
using System;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

public class UpFlow : MonoBehaviour, IPoolable
{
    public float ForceForHlb = 8;
    public float ForceForNonHlb = 6;
    public float AttractDurationForNonHlb = 0.25f;
    public float WarningTime = 2;
    public float ActiveTime = 3;
    
    [FormerlySerializedAs("Effect")]
    public EffectController EffectActive;
    public EffectController EffectWarning;
    
    public ActorType[] HitActorType = {ActorType.Enemy, ActorType.Hlb};
    
    private ActorComponentHit _acHit;
    
    public float MinHitIntervalForEachActor = 0.1f;
 
    private float _spawnTime;
    
    private StateEnum _state;

    /// <summary>
    /// Sets the hit component up once: it takes its targets from HitActorType, ignores the owner,
    /// and gets the per-actor minimum hit interval.
    /// </summary>
    private void Awake()
    {
        TryGetComponent(out _acHit);
        _acHit.SetTargetActorType(HitActorType);
        _acHit.SetIgnoreOwnerIfExist(true);
        _acHit.SetMinHitIntervalForEachActor(MinHitIntervalForEachActor);
    }

    private void FixedUpdate()
    {
        switch (_state)
        {
            case StateEnum.Warning:
                // Times count from _spawnTime: with the defaults, Warning ends 2 seconds after
                // spawn and Active ends at 2 + 3 = 5 seconds.
                if (WbtTree.GeneralTimeSinceLoad - _spawnTime > WarningTime)
                {
                    ChangeState(StateEnum.Active);
                }
                break;
            case StateEnum.Active:
                _acHit.Overlap((self, other) =>
                {
                    Apply(other);
                }, true, true);

                if (WbtTree.GeneralTimeSinceLoad - _spawnTime > WarningTime + ActiveTime)
                {
                    ChangeState(StateEnum.FadeOut);
                }
                
                break;
            // Default and FadeOut run no overlap, so a fading flow no longer pushes anything.
            case StateEnum.Default:
            case StateEnum.FadeOut:
                // do nothing
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void Apply(HurtBox other)
    {
        var acMove = other.AcHurt.AcBase.GetComponent<ActorComponentMovement>();
        if (acMove)
        {
            // Unity's integer Random.Range excludes its maximum, so this adds -5 to 4, which turns
            // the default 6 into a value from 1 to 10.
            float realForceForNonHlb = ForceForNonHlb + UnityEngine.Random.Range(-5, 5);
            if (other.AcHurt.AcBase != BattleLogic.Instance.HuangLaoBing.AcBase)
            {
                acMove.SetAttractedVelocity(transform.up * realForceForNonHlb, AttractDurationForNonHlb);
            }
            
            // 加个南手
            var acNanShou = acMove.GetComponent<ActorComponentNanShou>();
            // Applies to any actor with a movement component that also has ActorComponentNanShou,
            // Hlb included.
            if (acNanShou)
            {
                acNanShou.ForceAddNp(1);
            }
        }

        // Hlb skips the movement push above, and gets GetUpFlow with ForceForHlb instead.
        var acHlb = BattleLogic.Instance.HuangLaoBing.AcBase;
        if (other.AcHurt.AcBase == acHlb)
        {
            BattleLogic.Instance.HuangLaoBing.GetUpFlow(transform.up * ForceForHlb);
        }
    }

    public void OnSpawn()
    {
        _spawnTime = WbtTree.GeneralTimeSinceLoad;
        EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnStageSekiroStart);
        ChangeState(StateEnum.Warning);
    }

    public void OnDespawn()
    {
        EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnStageSekiroStart);
        // Resetting to Default hides both effects, and it makes the next OnSpawn's switch to
        // Warning a real change, so the warning effect plays again.
        ChangeState(StateEnum.Default);
    }

    private void OnStageSekiroStart(EventChannelSO obj)
    {
        ChangeState(StateEnum.FadeOut);
    }

    /// <summary>
    /// 状态枚举
    /// </summary>
    private enum StateEnum
    {
        Default, // 默认初始状态
        Warning, // 表示刚生成, 提示死亡区域
        Active, // 在Warning结束后进入. Warning和Active 同时展示
        FadeOut, // 在切换到植物boss模式下, 或者正常时间到了: 播放淡出效果
    }

    private void ChangeState(StateEnum state)
    {
        // A request for the current state is ignored, so effects are not restarted and FadeOut
        // does not despawn twice.
        if (_state == state)
        {
            return;
        }

        _state = state;
        switch (_state)
        {
            case StateEnum.Default:
                // 默认状态
                EffectActive.gameObject.SetActive(false);
                EffectWarning.gameObject.SetActive(false);
                break;
            case StateEnum.Warning:
                // 刚生成
                EffectActive.gameObject.SetActive(false);
                EffectWarning.gameObject.SetActive(true);
                EffectWarning.Play(true);
                break;
            case StateEnum.Active:
                // warning - active
                EffectActive.gameObject.SetActive(true);
                EffectActive.Play(true);
                
                EffectWarning.gameObject.SetActive(true);
                EffectWarning.FadeOut();
                break;
            case StateEnum.FadeOut: // 淡出效果
                EffectActive.FadeOut();
                EffectWarning.FadeOut();
                // Only this state despawns the object; both the timed path and the stage event
                // lead here.
                AlraroPool.Despawn(this.gameObject, 1);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
