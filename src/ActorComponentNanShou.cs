/*
 * Tracks an NP gauge that fills from hurt events and, once it reaches the actor's max HP, puts the
 * actor into a timed NanShou state. Hurt and HP-component callbacks feed NanShouLogic, which
 * scales damage plus extra NP by HP, damage-type, combo and damage-dealt multipliers before AddNp.
 * Update pins the gauge while the state lasts and otherwise drains it after a pause.
 * BecomeExecutedTarget freezes the actor, and GetExecuted then applies the hit, clears the gauge
 * and spends one lock.
 */
using System;
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActorComponentNanShou : MonoBehaviour
{
    /// <summary>
    /// NP drained per second once the decay delay has passed, chosen in Update by enemy kind; a
    /// boss loses 200 per second, so 1000 NP takes 5 s to empty.
    /// </summary>
    const float NpLostSpeedForNormal = 1200f;
    const float NpLostSpeedForBoss = 200f;
    const float NpLostSpeedForWbHero = 500f;
    /// <summary>
    /// Seconds the NanShou state lasts, counted from its last start; AddNp can restart it.
    /// </summary>
    const float NanShouDuration = 2.5f;
    /// <summary>
    /// Seconds after the last NP gain before draining begins; also the window that
    /// GetMultiplierFromCombo measures against.
    /// </summary>
    const float _npDecreaseDelayAfterHurt = 1.5f;

    public bool EnableNanShou = true;

    #region 外部获取
    public ActorComponentEnemy AcEnemy => _acEnemy;
    public ActorComponentHp AcHp => _acHp;
    public ActorComponentBase AcBase => _acBase;
    public bool IsNanShou => _isNanShou;
    public bool GoingToBeExecuted => _goingToBeExecuted;
    public int CurrentLockCount => _currentLockCount;

    /// <summary>
    /// Only stored here and announced through OnNanShouChanged; nothing in this class reads it.
    /// </summary>
    public bool CanBeExecuted { get; private set; } = true;

    public int CurrentNp { get => _currentNp; set => _currentNp = value; }
    #endregion

    public event Action OnNanShouChanged;
    public event Action OnNpAdd;
    public event Action OnBecomeExecutedTarget;
    public event Action OnGetExecuted;

    #region private

    ActorComponentBase _acBase;

    ActorComponentHurt _acHurt;
    ActorComponentHit _acHit;
    ActorComponentHp _acHp;
    ActorComponentEnemy _acEnemy;
    ActorComponentPlayMaker _acPlaymaker;
    ActorComponentMovement _acMovement;
    ActorComponentPresentation _acPresentation;

    float _lastNpAddTime = 0f;
    int _currentNp = 0;
    
    float _lastNanShouStartTime = 0f;
    bool _isNanShou = false;

    float _lastGetExecutedTime = 0f;
    #endregion
    /// <summary>
    /// Needs ActorComponentHurt and ActorComponentHp on the same object, since it subscribes to
    /// them without null checks; OnDestroy removes the same handlers.
    /// </summary>
    void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();

        _acMovement = GetComponent<ActorComponentMovement>();

        _acHit = GetComponent<ActorComponentHit>();
        
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;

        _acHp = GetComponent<ActorComponentHp>();
        _acHp.OnBeforeRunOff += OnBeforeRunOff;
        _acHp.OnRunOffHpAlive += OnRunOffAlive;
        _acHp.OnRunOffHpDead += OnRunOffHpDead;
        _acHp.OnBeforeGotDamage += OnBeforeGotDamage;
        _acHp.OnGotDamageAlive += OnGotDamageAlive;
        _acHp.OnGotDamageDead += OnGotDamageDead;

        _acPlaymaker = GetComponent<ActorComponentPlayMaker>();

        _acPresentation = GetComponent<ActorComponentPresentation>();

        _acEnemy = GetComponent<ActorComponentEnemy>();
    }

    void OnDestroy()
    {
        _acHurt.OnGetHurt -= OnGetHurt;

        _acHp.OnBeforeRunOff -= OnBeforeRunOff;
        _acHp.OnRunOffHpAlive -= OnRunOffAlive;
        _acHp.OnRunOffHpDead -= OnRunOffHpDead;
        _acHp.OnBeforeGotDamage -= OnBeforeGotDamage;
        _acHp.OnGotDamageAlive -= OnGotDamageAlive;
        _acHp.OnGotDamageDead -= OnGotDamageDead;
    }

    void Update()
    {
        if (_isNanShou)
        {
            // The gauge stays pinned at max HP for the whole state, so no drain can lower it.
            _currentNp = _acHp.MaxHp;
            if (WbtTree.GeneralTimeSinceLoad - _lastNanShouStartTime > NanShouDuration)
            {
                _isNanShou = false;
                OnNanShouChanged?.Invoke();
            }
        }
        else
        {
            // Draining waits until 1.5 s have passed since the last NP gain, so each gain restarts
            // the pause.
            if (WbtTree.GeneralTimeSinceLoad - _lastNpAddTime > _npDecreaseDelayAfterHurt)
            {
                float NpLostSpeed;
                // Actors without enemy data drain at the normal rate; the boss flag wins over the
                // hero flag.
                if (_acEnemy.EnemyData)
                {
                    if (_acEnemy.EnemyData.IsBoss)
                    {
                        NpLostSpeed = NpLostSpeedForBoss;
                    }
                    else if (_acEnemy.EnemyData.IsWbHero)
                    {
                        NpLostSpeed = NpLostSpeedForWbHero;
                    }
                    else
                    {
                        NpLostSpeed = NpLostSpeedForNormal;
                    }
                }
                else
                {
                    NpLostSpeed = NpLostSpeedForNormal;
                }
                // MoveTowards never passes zero, and the int cast drops the fraction: at 60 fps a
                // boss loses 200 × 0.0167 ≈ 3.33, so 100 becomes 96.67 and then 96.
                var newNp = Mathf.MoveTowards(_currentNp, 0f, WbtTree.GeneralDeltaTime * NpLostSpeed);
                _currentNp = (int)newNp;
            }
        }

        // Refreshed every frame, so a SetLock change reaches the HP component on the next Update.
        _acHp.LockHpByExecution = _currentLockCount > 0;
    }

    int _currentLockCount;
    /// <summary>
    /// With the mechanic disabled, any requested lock count is discarded and set to zero.
    /// </summary>
    public void SetLock(int lockCount)
    {
        if (!EnableNanShou)
        {
            _currentLockCount = 0;
            return;
        }
        
        _currentLockCount = lockCount;
    }
    void OnGetHurt(HitHurtEventData eventData)
    {
        NanShouLogic(eventData);
    }

    /// <summary>
    /// Also called with another actor's hurt data, as ActorComponentNpSpell does for its owner.
    /// </summary>
    public void NanShouLogic(HitHurtEventData eventData)
    {
        if(eventData == null)
        {
            Debug.LogError("难受 Logic 运行失败 eventData 为 null");
            return;
        }

        if (!EnableNanShou)
            return;

        // A zero-HP actor gains nothing and keeps its current gauge.
        if (_acHp.CurrentHp == 0)
            return;
        //伤害
        bool dealDamage = true;
        // Without a receiver the hit counts as dealing damage; a receiver that takes no damage
        // halves the NP gain below.
        if (eventData.Receiver)
            dealDamage = eventData.Receiver.ReceiveDamage;

        //防止被处决后瞬间又增加了气槽
        if (WbtTree.GeneralTimeSinceLoad - _lastGetExecutedTime < 0.5f)
        {
            // Within 0.5 s after GetExecuted stamped _lastGetExecutedTime, a hit clears the gauge
            // and state instead of adding to it, including any hurt raised by GetExecuted's own
            // ManuallyGetHurt.
            _currentNp = 0;
            _isNanShou = false;
            OnNanShouChanged?.Invoke();
            return;
        }

        //血量过低致命一击
        if (_acHp.CurrentHp <= 0)
        {
            // Zero HP already returned above, so only a negative HP resets the gauge here.
            _currentNp = 0;
            _isNanShou = false;
            OnNanShouChanged?.Invoke();
            return;
        }

        //倍率计算
        float multiplierFromHp = GetMultiplierFromCurrentHp();
        float multiplierFromDamageType = GetMultiplierFromDamageType(eventData.DamageType);
        float multiplierFromCombo = GetMultiplierFromCombo();
        float multiplierFromDamage = dealDamage ? 1f : .5f;

        // Example: 100 damage, no extra NP, half HP (1.1), WeaponPrimary (0.8), combo factor 1 and
        // a no-damage receiver (0.5) give 100 × 0.44 = 44 NP; the int cast below truncates.
        float finalMul = multiplierFromHp * multiplierFromDamageType * multiplierFromCombo * multiplierFromDamage;

        int npAdd = eventData.Damage + eventData.ExtraNp;
        npAdd = (int)(npAdd * finalMul);

        AddNp(npAdd);
    }
    
    //可以无伤害增加气槽
    public void ForceAddNp(int npAdd)
    {
        AddNp(npAdd);
    }

    /// <summary>
    /// Any amount is added, even a negative one. Reaching max HP clamps the gauge and starts the
    /// 2.5 s state; because the gauge sits at max during the state, each further gain restarts it.
    /// Every call fires OnNpAdd and restarts the drain pause and the combo window.
    /// </summary>
    void AddNp(int npAdd)
    {
        _currentNp += npAdd;

        //处决
        if (_currentNp >= _acHp.MaxHp)
        {
            _isNanShou = true;
            _currentNp = _acHp.MaxHp;
            _lastNanShouStartTime = WbtTree.GeneralTimeSinceLoad;

            OnNanShouChanged?.Invoke();
        }
        OnNpAdd?.Invoke();
        _lastNpAddTime = WbtTree.GeneralTimeSinceLoad;
    }

    float GetMultiplierFromCurrentHp()
    {
        // Lerp clamps the ratio, so empty HP gives 1.2, full HP gives 1.0 and half HP gives 1.1.
        return Mathf.Lerp(1.2f, 1f, _acHp.HpRatio01);
    }
    float GetMultiplierFromDamageType(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Default: return 1f;
            case DamageType.Lightning: return 1f; //闪电
            case DamageType.Poison: return 1f; //毒药
            case DamageType.Sword: return 1f; //菜刀
            case DamageType.Foot: return 1f; //脚
            case DamageType.Duzi: return 1f; //肚子
            case DamageType.Forehead: return 1f; //脑门
            case DamageType.Radish: return 1f; //萝卜
            case DamageType.WeaponPrimary: return .8f; //主武器
            case DamageType.WeaponSecondary: return 1f; //副武器
            case DamageType.HlbBody: return 1.2f;
            case DamageType.HlbHat: return 2f;
        }

        // Any DamageType value not listed above throws, aborting NanShouLogic for that hit.
        throw new ArgumentOutOfRangeException();
    }
    float GetMultiplierFromCombo()
    {
        // Passes the time since the last NP gain as a fraction of the 1.5 s window, with source
        // range 0 to 1 and target values 1.8 to 1.
        return Utility.ClampRemap((WbtTree.GeneralTimeSinceLoad - _lastNpAddTime) / _npDecreaseDelayAfterHurt, 0f, 1f,
            1.8f, 1f);
    }
    //----------------------------处理其他逻辑-----------------------------------------
    private void OnBeforeRunOff(HitHurtEventData eventdata)
    {

    }

    /// <summary>
    /// Hurts that only reduce run-off HP while alive also feed the gauge, through the same path as
    /// OnGetHurt.
    /// </summary>
    private void OnRunOffAlive(HitHurtEventData eventData)
    {
        NanShouLogic(eventData);
    }

    private void OnRunOffHpDead(HitHurtEventData eventdata)
    {
    }

    private void OnBeforeGotDamage(HitHurtEventData eventData)
    {

    }

    /// <summary>
    /// Each surviving damage on a locked actor spawns the Locked effect at the effect socket.
    /// </summary>
    private void OnGotDamageAlive(HitHurtEventData eventData)
    {
        //被处决了，不播放受击特效
        if (_goingToBeExecuted)
            return;

        //播放被锁效果
        if (_currentLockCount > 0)
        {
            VfxManager.SpawnEffect(VfxManager.PtrLib.Locked, _acBase.EffectSocket.position, Quaternion.identity, _acBase.EffectSocket);
        }
    }

    private void OnGotDamageDead(HitHurtEventData eventData)
    {
    }

    bool _goingToBeExecuted;
    /// <summary>
    /// Freezes movement under the "nanshou" key, which GetExecuted releases with the same key; the
    /// flag is set after the event, so its handlers still see _goingToBeExecuted as false.
    /// </summary>
    public void BecomeExecutedTarget()
    {
        //手动冰封
        _acMovement.AcquireFrozen("nanshou");

        OnBecomeExecutedTarget?.Invoke();

        _goingToBeExecuted = true;
    }
    public void GetExecuted(HitHurtEventData data)
    {
        // Stamped before the manual hurt so the 0.5 s guard in NanShouLogic already covers that
        // hit and any hit right after it.
        _lastGetExecutedTime = WbtTree.GeneralTimeSinceLoad;

        _acHurt.ManuallyGetHurt(data);

        _acMovement.ReleaseFrozen("nanshou");

        _isNanShou = false;
        _currentNp = 0;

        // Each execution spends one lock; ActorComponentPlayMaker reads the lowered count in its
        // OnGetExecuted handler, which runs after this block.
        if (_currentLockCount > 0)
        {
            _currentLockCount--;
            VfxManager.SpawnEffect(VfxManager.PtrLib.LockBreak, _acBase.EffectSocket.position, Quaternion.identity, _acBase.EffectSocket);
            HyAudio.PostEvent(AK.EVENTS.PLAY_LOCKBREAK, gameObject);
        }

        OnNanShouChanged?.Invoke();
        OnGetExecuted?.Invoke();

        // Cleared last, so OnGotDamageAlive skips its lock effect for any damage raised during the
        // steps above.
        _goingToBeExecuted = false;
    }
    
    public void SetCanBeExecuted(bool b)
    {
        CanBeExecuted = b;
        // Raised so OnNanShouChanged listeners can refresh after the flag changes.
        OnNanShouChanged?.Invoke();
    }
}
