/*
 * Finds which hurt boxes this actor's hit boxes touch, by collider overlap or by parallel
 * raycasts, and passes accepted ones to a caller's callback. Check decides acceptance. It filters
 * out the actor's own hurt component, non-target actor types, and the creator when the caller asks
 * for that. It also rejects hurt boxes or actors hit within the minimum interval, and actors
 * already hit since the ignore list was last cleared. After an accepted hit, OverlapRecord or
 * RaycastRecord stores timestamps and ignore entries. The target type list must be set through
 * SetTargetActorType before any query.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;
using Object = System.Object;

[DisallowMultipleComponent]
public class ActorComponentHit : MonoBehaviour
{
    /// <summary>
    /// One entry per actor already hit since the last clear, with whether the recorded hurt box
    /// receives damage.
    /// </summary>
    [Serializable]
    struct Wrapper
    {
        public ActorComponentHurt AcHurt;
        public bool ReceiveDamage;
    }

    private ActorComponentBase _acBase;
    public ActorComponentBase AcBase => _acBase;
    private ActorComponentCreatable _acCreatable;
    
    private HitBox[] _hitBoxArr;
    public HitBox[] HitBoxArr => _hitBoxArr;
    
    [field: SerializeField]
    public bool EnableHit { get; set; } = true;

    /// <summary>
    /// Null until SetTargetActorType runs. Check and Raycast log an error and accept nothing while
    /// it is null.
    /// </summary>
    private List<ActorType> _targetActorTypeList;
    private bool _ignoreOwnerIfExist;
    /// <summary>
    /// Last hit time per actor, written only when the hit hurt box receives damage. The
    /// per-hurt-box dictionary below is written on every recorded hit.
    /// </summary>
    private Dictionary<ALRARO.VeldaRia.ActorComponentHurt, float> _lastHitActorTimerDic;
    private Dictionary<HurtBox, float> _lastHitHurtBoxTimerDic;
    private readonly List<Wrapper> _ignoreHurtList = new List<Wrapper>();
    private ActorComponentHurt _acHurt;
    /// <summary>
    /// Overlap results go into this fixed buffer, so each hit box reports at most 16 colliders per
    /// query.
    /// </summary>
    private readonly Collider2D[] _overlapResult = new Collider2D[16];
    private float _minHitIntervalForEachActor = 0.1f;

    private void Awake()
    {
        _raycastOriginList = new List<Vector2>();
        _acBase = GetComponent<ActorComponentBase>();
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acHurt = GetComponent<ActorComponentHurt>();
        _hitBoxArr = GetComponentsInChildren<HitBox>(true);
        foreach (var hitBox in _hitBoxArr)
        {
            hitBox.SetOwner(this);
        }
    }

    private void OnEnable()
    {
        // New dictionaries on every enable, so a re-enabled actor forgets all earlier hit timers.
        _lastHitActorTimerDic = new Dictionary<ActorComponentHurt, float>();
        _lastHitHurtBoxTimerDic = new Dictionary<HurtBox, float>();
    }

    /// <summary>
    /// Replaces any earlier target list rather than adding to it.
    /// </summary>
    public void SetTargetActorType(params ActorType[] targetHurtBoxOwnerType)
    {
        _targetActorTypeList = new List<ActorType>();
        _targetActorTypeList.AddRange(targetHurtBoxOwnerType);
    }
    
    public void SetIgnoreOwnerIfExist(bool b)
    {
        _ignoreOwnerIfExist = b;
    }
    
    public void ClearIgnoreHurtList()
    {
        _ignoreHurtList.Clear();
    }
    
    /// <summary>
    /// Only hit boxes whose own GameObject is active are queried. Passing clearIgnoreHurtList lets
    /// actors hit in earlier calls be hit again, subject to the interval timers.
    /// </summary>
    public void Overlap(Action<HitBox,HurtBox> callback, bool clearIgnoreHurtList = false,bool record = true)
    {
        if (!EnableHit)
        {
            return;
        }

        if (clearIgnoreHurtList)
        {
            ClearIgnoreHurtList();
        }

        foreach (HitBox hitBox in _hitBoxArr)
        {
            if (hitBox.gameObject.activeSelf)
            {
                Overlap(hitBox, callback, record);
            }
        }
    }

    /// <summary>
    /// Appends accepted hurt boxes to resultList without clearing it first.
    /// </summary>
    public void Overlap(List<HurtBox> resultList, bool clearIgnoreHurtList, bool record)
    {
        if (!EnableHit)
        {
            Debug.LogWarning("不允许 hit",gameObject);
            return;
        }

        if (clearIgnoreHurtList)
        {
            ClearIgnoreHurtList();
        }
        foreach (HitBox hitBox in _hitBoxArr)
        {
            if (hitBox.gameObject.activeSelf)
            {
                Overlap(hitBox, delegate(HitBox self, HurtBox other)
                {
                    resultList.Add(other);
                }, record);
            }
        }
    }
    
    private void Overlap(HitBox hitBox,Action<HitBox,HurtBox> callback, bool record)
    {
        int overlapCount = Physics2D.OverlapCollider(hitBox.GetCollider(), HyLayer.HurtBoxLayerMaskCastFilter, _overlapResult);
        for (int i = 0; i < overlapCount; i++)
        {
            Collider2D other = _overlapResult[i];
            other.TryGetComponent<HurtBox>(out HurtBox hurtBox);
            if (!hurtBox)
            {
                Debug.LogError("找不到 HurtBox "+other.name);
            }
            if (Check(hurtBox))
            {
                if (record)
                {
                    OverlapRecord(hurtBox);
                }

                callback.Invoke(hitBox,hurtBox);
            }
        }
    }

    /// <summary>
    /// Checks run in order, and the first failing rule rejects the hurt box.
    /// </summary>
    private bool Check(HurtBox hurtBox)
    {
        if (_targetActorTypeList == null)
        {
            Debug.LogError("_targetActorTypeList 未初始化 "+name);
            return false;
        }
        
        if (_acHurt && _acHurt == hurtBox.AcHurt)
        {
            return false;
        }

        if (!_targetActorTypeList.Contains(hurtBox.ActorType))
        {
            return false;
        }
        
        if (_ignoreOwnerIfExist && _acCreatable && _acCreatable.Owner == hurtBox.AcHurt.AcBase)
        {
            return false;
        }
        // Example with the default 0.1 interval: an actor hit at t=5.00 is rejected at t=5.05 and
        // accepted at t=5.12.
        if (_lastHitActorTimerDic.TryGetValue(hurtBox.AcHurt, out float lastTimer)
            && WbtTree.GeneralTimeSinceLoad - lastTimer < _minHitIntervalForEachActor)
        {
            return false;
        }
        if (_lastHitHurtBoxTimerDic.TryGetValue(hurtBox, out lastTimer)
            && WbtTree.GeneralTimeSinceLoad - lastTimer < _minHitIntervalForEachActor)
        {
            return false;
        }
        foreach (var ignoreHurt in _ignoreHurtList)
        {
            if (ignoreHurt.AcHurt == hurtBox.AcHurt)
            {
                // An actor already hit is accepted again only when its recorded box did not
                // receive damage and this one does, for instance after touching a non-damage box
                // and then a damage-receiving one.
                return !ignoreHurt.ReceiveDamage && hurtBox.ReceiveDamage;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds or updates the actor's ignore entry, so ReceiveDamage always reflects the latest box
    /// recorded for that actor.
    /// </summary>
    void OverlapRecord(HurtBox hurtBox)
    {
        int index = _ignoreHurtList.FindIndex(wrapper => wrapper.AcHurt == hurtBox.AcHurt);
        Wrapper newWrapper = new Wrapper()
        {
            AcHurt = hurtBox.AcHurt,
            ReceiveDamage = hurtBox.ReceiveDamage
        };
        if (index < 0)
        {
            _ignoreHurtList.Add(newWrapper);
        }
        else
        {
            _ignoreHurtList[index] = newWrapper;
        }

        if (hurtBox.ReceiveDamage)
        {
            _lastHitActorTimerDic[hurtBox.AcHurt] = WbtTree.GeneralTimeSinceLoad;
        }

        _lastHitHurtBoxTimerDic[hurtBox] = WbtTree.GeneralTimeSinceLoad;
    }

    /// <summary>
    /// Updates only the timers. Raycast hits never enter the ignore list.
    /// </summary>
    void RaycastRecord(HurtBox hurtBox)
    {
        if (hurtBox.ReceiveDamage)
        {
            _lastHitActorTimerDic[hurtBox.AcHurt] = WbtTree.GeneralTimeSinceLoad;
        }

        _lastHitHurtBoxTimerDic[hurtBox] = WbtTree.GeneralTimeSinceLoad;
    }

    #region Raycast

    private List<Vector2> _raycastOriginList;

    /// <summary>
    /// Casts two rays offset perpendicular to the from-to direction by half the width on each side,
    /// plus a centre ray when threeRay is set. Example: a width of 1 puts origins 0.5 units on
    /// either side of from. The callback fires for the first hit in the returned order that passes
    /// Check, then the method returns.
    /// </summary>
    public void Raycast(Action<HurtBox, Vector2> raycastCallback, Vector2 from, Vector2 to, float width,bool threeRay = false)
    {
        if (!EnableHit)
        {
            Debug.LogWarning("不允许 hit",gameObject);
            return;
        }

        if (_targetActorTypeList == null)
        {
            Debug.LogError("_targetActorTypeList 未初始化 "+name);
            return;
        }

        Vector2 dirVec = to - from;
        Vector2 dir = dirVec.normalized;
        float maxDistance = dirVec.magnitude;
        _raycastOriginList.Clear();
        if (threeRay)
        {
            _raycastOriginList.Add(from);    
        }
        _raycastOriginList.Add(from + Utility.RotateVec2(dir,90) * (width / 2f));
        _raycastOriginList.Add(from + Utility.RotateVec2(dir,-90) * (width / 2f));
        var hits = Utility.MultiParallelRaycastNonAlloc(_raycastOriginList, dir, maxDistance, (int) HyLayer.LayerMask_HurtBox);
        foreach (var hit in hits)
        {
            HurtBox other = hit.collider.GetComponent<HurtBox>();
            if (Check(other))
            {
                RaycastRecord(other);
                raycastCallback.Invoke(other, hit.point);
                return;
            }
        }
    }

    #endregion

    /// <summary>
    /// Toggles each hit box individually, apart from the EnableHit flag that gates the queries.
    /// </summary>
    [Obsolete]
    public void EnableAllBoxes(bool enable)
    {
        foreach (var hitBox in _hitBoxArr)
        {
            hitBox.SetEnable(enable);
        }
    }

    public void SetMinHitIntervalForEachActor(float hitInterval)
    {
        _minHitIntervalForEachActor = hitInterval;
    }
    
    /// <summary>
    /// Returns the first HitBox found by GetComponentsInChildren in Awake.
    /// </summary>
    public HitBox GetMainHitBox()
    {
        return _hitBoxArr[0];
    }
}
