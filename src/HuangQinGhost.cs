/*
 * A pooled projectile that flies forward, draws music notes into itself, grows with each note
 * eaten and explodes on enemies it touches. OnCreateFinish, raised by ActorComponentCreatable,
 * sets direction, speed and the starting hit counter, and OnSpawn resets timers, stage bounds and
 * eat range for the reused instance. FixedUpdate runs the split timer, optional tracking,
 * movement, hit checks, note attraction and the out-of-bounds despawn. The hit counter sets both
 * size and how many hits remain. Each hit spends CounterLostPerHit and bounces the ghost backward,
 * and spending the last despawns it. Perks change counters, knockback, damage, eat range and split
 * timing.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HuangQinGhost : MonoBehaviour, IPoolable
{
    public int ExplosionDamage = 400;
    public float KnockBackForce = 7f;
    public float Acc = 20f;
    public float TargetSpeed = 16f;
    /// <summary>
    /// Starting counter, and the counter value at which scale equals DefaultSize.
    /// </summary>
    public int DefaultHitCounter = 2;
    public float DefaultSize = 1f;
    /// <summary>
    /// Scale added per counter above the default, for example a counter of 4 gives 1 + 2 × 0.3 =
    /// 1.6.
    /// </summary>
    public float CounterToSize = 0.3f;
    public int CounterLostPerHit = 1;
    /// <summary>
    /// After a hit, speed becomes this value negated, so the ghost moves backward until MoveLogic
    /// accelerates it forward again.
    /// </summary>
    public float HitBounceSpeed = 7f;
    /// <summary>
    /// GoingToSplitTime is the charge delay before the split; BeforeSplitTime is how long after
    /// spawning charging begins.
    /// </summary>
    public float GoingToSplitTime = 1f;
    public float BeforeSplitTime = 5f;

    private int _currentHitCounter;
    public TrackLogic TrackLogicExecutor;
    public Transform EatIncreaseScaleTrans;
    public Collider2D EatBox;
    public ParticleSystem EatExplosionPs;
    public Collider2D ExplosionBox;
    public Animator Animator;
    public GameObject FaceNormal;
    public GameObject FaceSad;

    public CreateLogic SplitCreateLogic;

    #region General

    private ActorComponentCreatable _acCreatable;
    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;
    private ActorComponentHit _acHit;

    #endregion


    private Vector2 _dir;
    private float _speed;
    private HuangLaoBing _hlb;
    /// <summary>
    /// One buffer shared by the explosion and eat queries; colliders past 16 are not seen.
    /// </summary>
    private readonly Collider2D[] _overlapResult = new Collider2D[16];
    Vector2 _horizontalBoundary;
    Vector2 _verticalBoundary;

    /// <summary>
    /// The 0.2 s per-actor interval stops one enemy from being hit on every fixed step while
    /// overlapping.
    /// </summary>
    private void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
        _acHit.SetMinHitIntervalForEachActor(0.2f);
    }

    /// <summary>
    /// The explosion runs first, so the final hit still deals damage. With a counter of 2 and a
    /// loss of 1, the first hit leaves 1 and bounces, and the second despawns.
    /// </summary>
    private void OnHitOther(HitBox hitBox, HurtBox hurtBox)
    {
        ExplosionLogic(hitBox);

        if (_currentHitCounter <= CounterLostPerHit)
        {
            _currentHitCounter = 0;
            RefreshScale();
            Over();
        }
        else
        {
            _currentHitCounter -= CounterLostPerHit;
            RefreshScale();
            _speed = -HitBounceSpeed;

            // The buff is added only when the struck hurt box takes damage and belongs to an enemy
            // actor.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.TearInto2WithMoreNoteAndMusicNote))
            {
                ActorComponentEnemy enemy = hurtBox.AcHurt.GetComponent<ActorComponentEnemy>();
                if (hurtBox.ReceiveDamage && enemy)
                {
                    _hlb.AcBuff.AddBuff(StaticDataPkBuff.MusicNoteTrackForHlb)
                        .ComponentIndex.GetComponent<RlMusicNoteTrackForHlb>().SetTarget(enemy, hurtBox);
                }
            }
        }
    }

    private void Over()
    {
        AlraroPool.Despawn(gameObject);
    }

    private bool _goingToSplit;
    private float _lastGoingToSplitTime;
    private float _lastSpawnTime;

    private void Update()
    {
        // Charging shows the Charge animation and the sad face in place of the normal one.
        Animator.SetBool("Charge", _goingToSplit);
        EvroVel.Tool.Utility.SetActive(FaceNormal, !_goingToSplit);
        EvroVel.Tool.Utility.SetActive(FaceSad, _goingToSplit);
    }

    private void FixedUpdate()
    {
        if (_goingToSplit)
        {
            if (WbtTree.GeneralTimeSinceLoad - _lastGoingToSplitTime > GoingToSplitTime)
            {
                // Each split child copies the ghost's grown scale, and the parent then despawns.
                SplitCreateLogic.Run(_acBase, _acBase.EffectSocket.position, transform.right, o =>
                {
                    o.transform.localScale = EatIncreaseScaleTrans.localScale;
                });
                Over();

                if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.SpeedUpWhenTearWithMoreNoteAndMusicNote,
                        out RlMultiFloat rlMultiFloat))
                {
                    BattleLogic.Instance.HuangLaoBing.AcBuff.AddBuffWithOverrideDuration(
                        StaticDataPkBuff.IncreaseMoveSpeedWhenTear,
                        rlMultiFloat.GetValue("SpeedUpTime"));
                }
            }
        }
        else
        {
            float t = BeforeSplitTime;
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.EasierToTearInto2WithMoreNoteAndMusicNote,
                    out RlSimpleFloat rlSimpleFloat))
            {
                // For example, a FloatValue of 0.5 stretches the default 5 s to 7.5 s.
                t *= 1f + rlSimpleFloat.FloatValue;
            }

            if (WbtTree.GeneralTimeSinceLoad - _lastSpawnTime > t)
            {
                _goingToSplit = true;
                _lastGoingToSplitTime = WbtTree.GeneralTimeSinceLoad;
            }
        }

        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.GhostAIWithMoreNoteAndMusicNote))
        {
            // Turns the direction toward the tracked target at DirChangeSpeed per second. Rotation
            // is set by hand because OnCreateFinish made rotation manual.
            TrackLogicExecutor.Execute(delegate(Vector2 newDir)
            {
                _dir = Vector3.MoveTowards(_dir, newDir,
                    WbtTree.GeneralFixedDeltaTime * TrackLogicExecutor.DirChangeSpeed);
                _acMovement.SetRotationManually(EvroVel.Tool.Utility.Vec2ToAngle(_dir));
            });
        }

        MoveLogic();

        // Hits are checked only while moving forward, so the backward bounce after a hit cannot
        // set off another explosion.
        if (_speed > 0)
        {
            _acHit.Overlap(OnHitOther);
        }

        EatNotesLogic();

        // Bounds are the stage bounds padded by 5 on each side, set in OnSpawn.
        if (_acMovement.Position.x > _horizontalBoundary.y
            || _acMovement.Position.x < _horizontalBoundary.x
            || _acMovement.Position.y > _verticalBoundary.y
            || _acMovement.Position.y < _verticalBoundary.x)
        {
            Over();
        }
    }

    /// <summary>
    /// Stops one actor with several hurt-box colliders from being damaged more than once by a
    /// single explosion.
    /// </summary>
    private List<ActorComponentHurt> _tempHurtList = new();

    private void ExplosionLogic(HitBox hitBox)
    {
        _tempHurtList.Clear();
        EatExplosionPs.Play(true);
        int count = Physics2D.OverlapCollider(ExplosionBox, HyLayer.HurtBoxLayerMaskCastFilter, _overlapResult);
        for (int i = 0; i < count; i++)
        {
            Collider2D c = _overlapResult[i];
            c.TryGetComponent(out HurtBox hurtBox);
            if (!hurtBox)
            {
                Debug.LogError("找不到 HurtBox " + c.name);
            }

            // The player's own hurt component is never damaged by the explosion.
            if (hurtBox.AcHurt == _hlb.AcHurt)
            {
                continue;
            }

            if (_tempHurtList.Contains(hurtBox.AcHurt))
            {
                continue;
            }

            _tempHurtList.Add(hurtBox.AcHurt);

            int damage = ExplosionDamage;
            // MoveLogic ran before the overlap, so this velocity still points forward when the
            // explosion fires.
            Vector2 knockBackDir = _acMovement.Velocity.normalized;
            float knockBackMultiplier = 1f, damageMultiplier = 1;


            // Perk bonuses stack by addition, so two 0.5 bonuses make a multiplier of 2 and a
            // knockback of 14. A damage bonus of 0.25 makes 400 into 500.
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto5WithMoreNoteAndMusicNote,
                    out RlMultiFloat rlMultiFloat))
            {
                knockBackMultiplier += rlMultiFloat.GetValue("KnockBackMultiplier");
            }

            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto10WithMoreNoteAndMusicNote,
                    out rlMultiFloat))
            {
                knockBackMultiplier += rlMultiFloat.GetValue("KnockBackMultiplier");
            }

            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto15WithMoreNoteAndMusicNote,
                    out rlMultiFloat))
            {
                knockBackMultiplier += rlMultiFloat.GetValue("KnockBackMultiplier");
                damageMultiplier += rlMultiFloat.GetValue("DamageMultiplier");
            }

            Vector2 knockBack = knockBackMultiplier * KnockBackForce * knockBackDir;
            int finalDamage = Mathf.FloorToInt(damage * damageMultiplier);
            HitHurtEventData data = HitHurtEventData
                .Create(hitBox)
                .SetContact(transform.position, knockBack)
                .SetDamage(finalDamage, DamageType.WeaponSecondary);
            hurtBox.GetHurt(data);
        }
    }

    /// <summary>
    /// Only switches nearby notes into the attracted state; the counter grows only when EatNotes is
    /// called.
    /// </summary>
    private void EatNotesLogic()
    {
        int count = Physics2D.OverlapCollider(EatBox, HyLayer.HurtBoxLayerMaskCastFilter, _overlapResult);
        for (int i = 0; i < count; i++)
        {
            Collider2D c = _overlapResult[i];
            c.TryGetComponent(out HurtBox hurtBox);
            if (!hurtBox)
            {
                Debug.LogError("找不到 HurtBox " + c.name);
            }

            BulletMusicNote note = hurtBox.AcHurt.GetComponent<BulletMusicNote>();
            if (note)
            {
                note.SetToGhostAttractedState(this);
            }
        }
    }

    public void EatNotes()
    {
        // Notes are ignored while charging, so the size at split time stays fixed.
        if (_goingToSplit)
        {
            return;
        }

        _currentHitCounter++;
        RefreshScale();
    }


    private void MoveLogic()
    {
        // Uses the actor's local delta time. For example, going from -7 to 16 at 20 per second
        // takes 1.15 s.
        _speed = Mathf.MoveTowards(_speed, TargetSpeed, Acc * _acBase.LocalDeltaTime);
        Vector2 velocity = _speed * _dir;
        _acMovement.SetVelocity(velocity);
    }

    private void RefreshScale()
    {
        int hitCounterDiff = _currentHitCounter - DefaultHitCounter;
        float targetScale = DefaultSize + hitCounterDiff * CounterToSize;
        EatIncreaseScaleTrans.localScale = Vector3.one * targetScale;
    }

    #region Pool

    /// <summary>
    /// Pooled instances are reused, so timers, bounds and the charge flag are reset on each spawn.
    /// </summary>
    public void OnSpawn()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_QINMUSICGHOST, gameObject);
        _hlb = BattleLogic.Instance.HuangLaoBing;
        Bounds bound = BattleLogic.Instance.CurrentStageBound;
        _horizontalBoundary = new Vector2(bound.min.x, bound.max.x);
        _verticalBoundary = new Vector2(bound.min.y, bound.max.y);
        _horizontalBoundary.x -= 5f;
        _horizontalBoundary.y += 5f;
        _verticalBoundary.x -= 5f;
        _verticalBoundary.y += 5f;

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.BiggerTearEatingRange, out RlSimpleFloat rlSimpleFloat))
        {
            EatBox.transform.localScale = Vector3.one * rlSimpleFloat.FloatValue;
        }
        else
        {
            // Reset explicitly because a reused instance would otherwise keep a perk-enlarged eat
            // range.
            EatBox.transform.localScale = Vector3.one;
        }
        
        _lastSpawnTime = WbtTree.GeneralTimeSinceLoad;
        _goingToSplit = false;
    }

    public void OnDespawn()
    {
    }

    #endregion

    private void OnCreateFinish(Vector2 dir, float speed)
    {
        _dir = dir;
        _speed = speed;

        // Starts at the default and adds each active perk's Counter value, truncated to an
        // integer, before setting the scale.
        _currentHitCounter = DefaultHitCounter;
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto5WithMoreNoteAndMusicNote,
                out RlMultiFloat rlMultiFloat))
        {
            _currentHitCounter += (int)rlMultiFloat.GetValue("Counter");
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto10WithMoreNoteAndMusicNote,
                out rlMultiFloat))
        {
            _currentHitCounter += (int)rlMultiFloat.GetValue("Counter");
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.TearInto15WithMoreNoteAndMusicNote,
                out rlMultiFloat))
        {
            _currentHitCounter += (int)rlMultiFloat.GetValue("Counter");
        }

        RefreshScale();

        // Rotation is switched to manual and aimed along the launch direction; the tracking code
        // later keeps it updated.
        _acMovement.RotationUpdateType = ActorComponentMovement.RotationUpdateTypeEnum.Manual;
        Quaternion rot = EvroVel.Tool.Utility.XLookRotation2D(_dir);
        _acMovement.SetRotationManually(rot.eulerAngles.z);
    }
}
