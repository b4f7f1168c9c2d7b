/*
 * A pooled area hazard that warns, then damages, then ends. Awake configures the sibling hit
 * component and builds three states, and OnSpawn restarts at the warning state. The warning state
 * pulses effects and reports overlapped hurt boxes through OnWarning until WarningTime elapses.
 * The normal state applies damage every HitInterval according to HitType until ActiveTime passes
 * or a follow target is lost. The over state fades effects and despawns. Apply raises OnAddBuff
 * and OnApplyComplete, which sibling components use to add their own behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO;
using Event = AK.Wwise.Event;

public class Field : MonoBehaviour, IPoolable
{
    public enum HitTypeEnum
    {
        AllTogether,
        AllSequence,
        RandomPickOne
    }

    public ActorType[] HitActorType = new[] { ActorType.Enemy, ActorType.Hlb };
    public ALRARO.VeldaRia.BoxSurfaceType[] CheckBoxSurfaceType = new[] { ALRARO.VeldaRia.BoxSurfaceType.Flesh };
    public bool FollowRotation = true;
    public Vector2 Size = Vector2.one;

    public ALRARO.VeldaRia.StaticDataBuff CarriedBuff;
    public DamageType DamageType;
    public int RunOffDamage = 100;
    public int HitDamage = 100;
    public float HitSpeed = 10;
    /// <summary>
    /// Read only in Awake, so changing it afterwards does not reach the hit component.
    /// </summary>
    public float MinHitIntervalForEachActor = 0.1f;
    public HitTypeEnum HitType;
    public float HitInterval;
    public bool DespawnAfterFirstHit;
    public bool KillSelfWhenFollowNull;
    public float WarningInterval = 0.1f;
    public float WarningTime;
    /// <summary>
    /// Length of the damaging phase in seconds; a negative value keeps the field active until
    /// ForceOver, DespawnAfterFirstHit or the follow check ends it.
    /// </summary>
    public float ActiveTime;
    /// <summary>
    /// Delay given to AlraroPool.Despawn once StateOver starts fading the active effects.
    /// </summary>
    public float OverTime = 1;
    public EffectController[] EffectWarningPulse;
    public EffectController[] EffectActive;
    public bool TweenWarningActive = true;
    public bool TweenEffectActive = true;

    public Event Sfx;
    public Transform ProgressUiTrans;
    public Image WarningIndicatorImage;

    public UnityEvent OnFieldSpawn;
    public UnityEvent OnHit;
    /// <summary>
    /// Set only while OnHit.Invoke runs inside Apply, so listeners can read which actor was hit; it
    /// is null at all other times.
    /// </summary>
    public ActorComponentBase HitActor { get; private set; }

    private ActorComponentBase _acBase;
    private ActorComponentHit _acHit;

    private Transform _follow;
    /// <summary>
    /// Records that SetFollow was called, so a follow target that was destroyed (and now compares
    /// equal to null) can be told apart from never having one.
    /// </summary>
    private bool _hasFollow;

    private StateMachine<Field> _stateMachine; // 状态机
    public event Action<ALRARO.VeldaRia.ActorComponentBuff> OnAddBuff;
    public event Action<ALRARO.VeldaRia.HurtBox> OnApplyComplete;
    public event Action<List<ALRARO.VeldaRia.HurtBox>> OnWarning;

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(HitActorType);
        _acHit.SetIgnoreOwnerIfExist(true);
        _acHit.SetMinHitIntervalForEachActor(MinHitIntervalForEachActor);

        _stateMachine = new StateMachine<Field>(this);
        _stateMachine.AddState<StateWarning>();
        _stateMachine.AddState<StateNormal>();
        _stateMachine.AddState<StateOver>();
    }

    private void FixedUpdate()
    {
        // States advance in FixedUpdate with WbtTree's fixed delta, so WarningTime and ActiveTime
        // are measured on that clock.
        _stateMachine.Tick(WbtTree.GeneralFixedDeltaTime);
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate, after every Update, so the field snaps to the follow target's
        // position for this frame.
        if (_follow)
        {
            var t = transform;
            t.position = _follow.position;

            if (FollowRotation)
            {
                t.rotation = _follow.rotation;
            }
        }
    }

    private IEnumerator Apply_Co(List<ALRARO.VeldaRia.HurtBox> overlapResultList, Action complete)
    {
        // Walks backwards, applying one target every 0.06 seconds; the list must not be cleared
        // meanwhile, so StateNormal passes a copy of the list it reuses on the next hit tick.
        for (int i = overlapResultList.Count - 1; i >= 0; i--)
        {
            var hurtBox = overlapResultList[i];
            Apply(hurtBox);
            yield return WbtTree.WaitForSeconds(0.06f, WbtTree.ScaleType.General);
        }

        complete?.Invoke();
    }

    /// <summary>
    /// Does nothing and returns false unless the target's surface type is listed in
    /// CheckBoxSurfaceType and the target accepts damage. Otherwise it adds the buff, deals run-off
    /// and hit damage as configured, raises OnApplyComplete and returns true.
    /// </summary>
    private bool Apply(ALRARO.VeldaRia.HurtBox hurtBox)
    {
        if (!CheckBoxSurfaceType.Contains(hurtBox.BoxSurfaceType) || !hurtBox.ReceiveDamage)
            return false;

        if (CarriedBuff && hurtBox.ReceiveDamage)
        {
            var buff = hurtBox.AcHurt.GetComponent<ALRARO.VeldaRia.ActorComponentBuff>();
            buff.AddBuff(CarriedBuff);
            OnAddBuff?.Invoke(buff);
        }

        if (RunOffDamage > 0)
        {
            // Run-off damage is created with no source hit box and is passed to the target's
            // ActorComponentHp.HpRunOff.
            var hitHurtEvent = ALRARO.VeldaRia.HitHurtEventData.Create(null).SetDamage(RunOffDamage, DamageType);
            hurtBox.AcHurt.GetComponent<ActorComponentHp>().HpRunOff(hitHurtEvent);
        }

        if (HitDamage > 0)
        {
            var selfPosition = transform;
            var hurtPosition = hurtBox.transform.position;
            // Knockback points from the field to the target. Example: field at (0, 0) and target
            // at (3, 4) give dir (0.6, 0.8), which with HitSpeed 10 becomes a contact velocity of
            // (6, 8).
            Vector2 dir = hurtPosition - selfPosition.position;
            dir.Normalize();
            var hitHurtEvent = ALRARO.VeldaRia.HitHurtEventData.Create(_acHit.GetMainHitBox()).SetDamage(HitDamage, DamageType).SetContact(hurtPosition, dir * HitSpeed);
            hurtBox.AcHurt.ManuallyGetHurt(hitHurtEvent);
            HitActor = hurtBox.AcHurt.AcBase;
            OnHit.Invoke();
            HitActor = null;
        }

        OnApplyComplete?.Invoke(hurtBox);
        return true;
    }

    /// <summary>
    /// Pool hook: hides every effect, clears any follow left over from the previous use and
    /// restarts at StateWarning. SetFollow must therefore be called after spawning.
    /// </summary>
    public void OnSpawn()
    {
        foreach (var effect in EffectActive)
        {
            effect.HideImmediately();
        }

        foreach (var effect in EffectWarningPulse)
        {
            effect.HideImmediately();
        }

        _stateMachine.ChangeState<StateWarning>();
        _hasFollow = false;
        _follow = null;
        OnFieldSpawn.Invoke();
    }

    public void OnDespawn()
    {
    }

    public void SetFollow(Transform follow)
    {
        _hasFollow = true;
        _follow = follow;
    }

    private void OverLogic()
    {
        // 销毁
        AlraroPool.Despawn(gameObject, OverTime);
    }

    public void ForceOver()
    {
        _stateMachine.ChangeState<StateOver>();
    }

    public void ForceEndWarningState()
    {
        _stateMachine.ChangeState<StateNormal>();
    }

    /// <summary>
    /// Keeps the root at unit scale and applies Size to the model only. Outside play mode it looks
    /// up the child named "Model" instead of using _acBase.
    /// </summary>
    public void RefreshScale()
    {
        transform.localScale = Vector3.one;
        Transform modelTrans;
        if (Application.isPlaying)
        {
            modelTrans = _acBase.Model;
        }
        else
        {
            modelTrans = transform.Find("Model");
        }

        modelTrans.localScale = new Vector3(Size.x, Size.y, 1);
    }

    #region Status

    private class StateWarning : State<Field>
    {
        /// <summary>
        /// Reused on every pulse; OnWarning listeners receive this same list, and the next pulse
        /// clears it.
        /// </summary>
        readonly List<ALRARO.VeldaRia.HurtBox> _overlapResultList = new List<ALRARO.VeldaRia.HurtBox>();

        private float _timer;
        private float _lastWarningTime;

        public override void Enter()
        {
            _timer = 0;
            if (Context.ProgressUiTrans)
            {
                Context.ProgressUiTrans.gameObject.SetActive(true);
            }

            if (Context.WarningIndicatorImage)
            {
                Context.WarningIndicatorImage.fillAmount = 0;
            }

            Context.RefreshScale();

            foreach (var effect in Context.EffectWarningPulse)
            {
                if (Context.TweenWarningActive)
                {
                    var transform = effect.transform;
                    transform.localScale = Vector3.zero;
                    WbtDOTween.DOScale(WbtTree.ScaleType.General, transform, Vector3.one, 0.2f);
                }

                effect.Play(false);
            }
        }

        public override void Exit()
        {
            if (Context.ProgressUiTrans)
            {
                Context.ProgressUiTrans.gameObject.SetActive(false);
            }

            foreach (var effect in Context.EffectWarningPulse)
            {
                effect.HideImmediately();
            }
        }

        public override void Tick(float deltaTime)
        {
            // A destroyed follow target ends the field only when SetFollow was called and
            // KillSelfWhenFollowNull is set.
            if (Context._hasFollow && Context._follow == null && Context.KillSelfWhenFollowNull)
            {
                ChangeState<StateOver>();
                return;
            }

            _timer += deltaTime;
            // A WarningTime of 0 or less moves to StateNormal on the first tick, with no pulse.
            if (_timer >= Context.WarningTime)
            {
                ChangeState<StateNormal>();
                return;
            }

            if (WbtTree.GeneralTimeSinceLoad - _lastWarningTime >= Context.WarningInterval)
            {
                foreach (var effect in Context.EffectWarningPulse)
                {
                    effect.Play(false);
                }

                _overlapResultList.Clear();
                Context._acHit.Overlap(_overlapResultList, true, false);
                Context.OnWarning?.Invoke(_overlapResultList);
                _lastWarningTime = WbtTree.GeneralTimeSinceLoad;
            }

            if (Context.WarningIndicatorImage)
            {
                // The fill rises from 0 to 1 over WarningTime; for example, WarningTime 0.5 and
                // _timer 0.2 give 0.4.
                Context.WarningIndicatorImage.fillAmount = _timer / Context.WarningTime;
            }
        }
    }

    private class StateNormal : State<Field>
    {
        readonly List<ALRARO.VeldaRia.HurtBox> _overlapResultList = new List<ALRARO.VeldaRia.HurtBox>();

        private float _timer;
        private float _lastHitTime;

        public override void Enter()
        {
            // Zeroing _lastHitTime lets the first Tick hit as soon as the time since load exceeds
            // HitInterval, instead of waiting a full interval after entering.
            _lastHitTime = 0;
            _timer = 0;
            HyAudio.PostEvent(Context.Sfx, Context.gameObject);
            Context.RefreshScale();
            foreach (var effect in Context.EffectActive)
            {
                if (Context.TweenEffectActive)
                {
                    var transform = effect.transform;
                    transform.localScale = Vector3.zero;
                    WbtDOTween.DOScale(WbtTree.ScaleType.General, transform, Vector3.one, 0.2f);
                }

                effect.Play(false);
            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            if (Context._hasFollow && Context.KillSelfWhenFollowNull)
            {
                // Unlike in the warning state, a follow target that is inactive in the hierarchy
                // also ends the field here.
                if (Context._follow == null || !Context._follow.gameObject.activeInHierarchy)
                {
                    ChangeState<StateOver>();
                    return;
                }
            }

            _timer += deltaTime;
            if (_timer >= Context.ActiveTime && Context.ActiveTime >= 0)
            {
                ChangeState<StateOver>();
                return;
            }

            if (WbtTree.GeneralTimeSinceLoad - _lastHitTime > Context.HitInterval)
            {
                switch (Context.HitType)
                {
                    case HitTypeEnum.AllTogether:
                    {
                        _overlapResultList.Clear();
                        // AllTogether applies to each overlapped target through the callback
                        // within the same tick, so the list is cleared but never filled in this
                        // case.
                        Context._acHit.Overlap((self, other) =>
                        {
                            Context.Apply(other);
                            if (Context.DespawnAfterFirstHit)
                            {
                                ChangeState<StateOver>();
                            }
                        }, true, true);
                        break;
                    }
                    case HitTypeEnum.AllSequence:
                    {
                        _overlapResultList.Clear();
                        Context._acHit.Overlap(_overlapResultList, true, true);
                        // Targets are shuffled, and then Apply_Co applies them from the end one at
                        // a time. The completion callback runs only after the last target.
                        RandomUtil.Shuffle(_overlapResultList);
                        Context.StartCoroutine(Context.Apply_Co(new List<ALRARO.VeldaRia.HurtBox>(_overlapResultList), () =>
                        {
                            if (Context.DespawnAfterFirstHit)
                            {
                                ChangeState<StateOver>();
                            }
                        }));
                        break;
                    }
                    case HitTypeEnum.RandomPickOne:
                    {
                        _overlapResultList.Clear();
                        Context._acHit.Overlap(_overlapResultList, true, true);
                        if (_overlapResultList.Count > 0)
                        {
                            // Hits one randomly chosen overlapped target. When nothing overlaps,
                            // nothing happens, so DespawnAfterFirstHit waits for a tick that finds
                            // a target.
                            Context.Apply(RandomUtil.RandomPick(_overlapResultList));
                            if (Context.DespawnAfterFirstHit)
                            {
                                ChangeState<StateOver>();
                            }
                        }

                        break;
                    }
                }

                // Stamped after every hit type, including ticks that found nothing, so the next
                // attempt always waits HitInterval.
                _lastHitTime = WbtTree.GeneralTimeSinceLoad;
            }
        }
    }

    private class StateOver : State<Field>
    {
        /// <summary>
        /// Fades the active effects and schedules the despawn; Tick does nothing, so the field
        /// stays idle until the pool removes it.
        /// </summary>
        public override void Enter()
        {
            foreach (var effect in Context.EffectActive)
            {
                effect.FadeOut();
            }

            Context.OverLogic();
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    #endregion
}
