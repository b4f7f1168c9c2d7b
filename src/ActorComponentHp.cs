/*
 * Tracks an actor's HP plus a separate Saiyan point pool that absorbs damage before HP. OnGetHurt
 * handles hurt events from the sibling hurt component: it snapshots the values, raises
 * OnBeforeGotDamage, and subtracts damage only when the receiving box accepts it. It then reports
 * alive or dead through separate events, clamping HP at 0. HpRunOff is a parallel path for damage
 * that skips the ReceiveDamage test. InitHp must set the maximum, since it starts at -1.
 */
using System;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

[DisallowMultipleComponent]
public class ActorComponentHp : MonoBehaviour
{
    /// <summary>
    /// Either lock makes ApplyDamage return without change, but the alive, dead and run-off events
    /// still fire.
    /// </summary>
    public bool LockHpByExecution;
    public bool LockHpByDaLeiHou;
    private int _maxSaiyanPoint;
    public event HurtEvent OnBeforeGotDamage;
    public event HurtEvent OnGotDamageAlive;
    public event HurtEvent OnGotDamageDead;
    public event HurtEvent OnNoDamageHurt;
    public event HurtEvent OnBeforeRunOff;
    public event HurtEvent OnRunOffHpAlive;
    public event HurtEvent OnRunOffHpDead;
    private int _maxHp = -1;
    private int _currentSaiyanPoint;
    private int _currentHp;
    public int CurrentSaiyanPoint => _currentSaiyanPoint;
    public int MaxHp => _maxHp;
    public int CurrentHp => _currentHp;
    public float HpRatio01 => (float) _currentHp / _maxHp;
    public bool HasSaiyan => _maxSaiyanPoint > 0;
    public float SaiyanPointRatio => (float) _currentSaiyanPoint / _maxSaiyanPoint;
    private ActorComponentHurt _acHurt;
    private ActorComponentBase _acBase;
    public ActorComponentBase AcBase => _acBase;
    void Awake()
    {
        // Runs before InitHp normally has been called, so InitHp later resets both values.
        _currentHp = _maxHp;
        _currentSaiyanPoint = _maxSaiyanPoint;
        _acBase = GetComponent<ActorComponentBase>();
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
    }

    void OnDestroy()
    {
        _acHurt.OnGetHurt -= OnGetHurt;
        OnBeforeGotDamage = null;
        OnGotDamageAlive = null;
        OnGotDamageDead = null;
        OnNoDamageHurt = null;
        OnBeforeRunOff = null;
        OnRunOffHpAlive = null;
        OnRunOffHpDead = null;
    }
    /// <summary>
    /// Snapshot taken at the start of every OnGetHurt, before listeners or damage run. HpRunOff
    /// does not update it.
    /// </summary>
    public struct LastParaWrapper
    {
        public int SaiyanPointBeforeApplyDamage;

        public int HpPointBeforeApplyDamage;

        public float Time;
    }

    public LastParaWrapper LastPara;

    private void OnGetHurt(HitHurtEventData eventData)
    {
        LastPara.SaiyanPointBeforeApplyDamage = _currentSaiyanPoint;
        LastPara.HpPointBeforeApplyDamage = _currentHp;
        LastPara.Time = WbtTree.GeneralTimeSinceLoad;
        OnBeforeGotDamage?.Invoke(eventData);
        if (eventData.Receiver.ReceiveDamage) 
        {
            ApplyDamage(eventData.Damage);
            // Death is decided after damage, and HP is clamped so it is never reported below 0.
            if (_currentHp <= 0)
            {
                _currentHp = 0;
                OnGotDamageDead?.Invoke(eventData);
            }
            else
            {
                OnGotDamageAlive?.Invoke(eventData);
            }
        }
        else
        {
            OnNoDamageHurt?.Invoke(eventData);
        }
    }
    
    /// <summary>
    /// Subtracts damage before raising OnBeforeRunOff, and applies it whatever the receiving box's
    /// ReceiveDamage flag.
    /// </summary>
    public void HpRunOff(HitHurtEventData eventData)
    {
        eventData.SetAcHp(this);
        ApplyDamage(eventData.Damage);
        OnBeforeRunOff?.Invoke(eventData);
        if (_currentHp <= 0)
        {
            _currentHp = 0;
            OnRunOffHpDead?.Invoke(eventData);
        }
        else
        {
            OnRunOffHpAlive?.Invoke(eventData);
        }
    }
    
    
    /// <summary>
    /// Saiyan points absorb damage first and HP takes only the overflow. Example: Saiyan 30 and
    /// damage 50 leave Saiyan 0 and cost 20 HP. Saiyan 30 and damage 10 leave Saiyan 20 and HP
    /// unchanged.
    /// </summary>
    private void ApplyDamage(int damage)
    {
        if (LockHpByExecution)
        {
            return;
        }
        if (LockHpByDaLeiHou)
        {
            return;
        }
        int left = damage;
        if (_currentSaiyanPoint > 0)
        {
            if (_currentSaiyanPoint > left)
            {
                _currentSaiyanPoint -= left; 
            }
            else if (_currentSaiyanPoint <= left)
            {
                left -= _currentSaiyanPoint;
                _currentSaiyanPoint = 0;
                _currentHp -= left;
            }
        }
        else
        {
            _currentHp -= left;
        }
    }
    
    public enum SetupSaiyanMode
    {
        NoSaiyan,
        UseFullMaxHp,
        UseHalfMaxHp,
        UseDoubleMaxHp,
    }
    
    /// <summary>
    /// Derives the pool from the current maximum HP and refills it. With a maximum of 101 the modes
    /// give 0, 101, 50 (integer division) and 202.
    /// </summary>
    public void ApplySaiyan(SetupSaiyanMode setupMode)
    {
        int saiyan;
        switch (setupMode)
        {
            case SetupSaiyanMode.NoSaiyan:
                saiyan = 0;
                break;
            case SetupSaiyanMode.UseFullMaxHp:
                saiyan = _maxHp;
                break;
            case SetupSaiyanMode.UseHalfMaxHp:
                saiyan = _maxHp/2;
                break;
            case SetupSaiyanMode.UseDoubleMaxHp:
                saiyan = _maxHp * 2;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(setupMode), setupMode, null);
        }
        _maxSaiyanPoint = saiyan;
        _currentSaiyanPoint = _maxSaiyanPoint;
    }
    
    public void ApplySaiyan(int saiyan)
    {
        _maxSaiyanPoint = saiyan;
        _currentSaiyanPoint = _maxSaiyanPoint;
    }

    /// <summary>
    /// Also refills current HP. ManuallySetMaxHp below changes only the maximum.
    /// </summary>
    public void InitHp(int maxHp)
    {
        _maxHp = maxHp;
        _currentHp = _maxHp;
    }

    /// <summary>
    /// Raises no events and does no clamping.
    /// </summary>
    public void ManuallySetCurrentHp(int currentHp)
    {
        _currentHp = currentHp;
    }
    public void ManuallySetMaxHp(int maxHp)
    {
        _maxHp = maxHp;
    }
}
