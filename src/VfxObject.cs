/*
 * A pooled visual effect that can stay attached to a target transform, keeping the offset and
 * rotation it had relative to that target at setup. SetupFollow converts the world spawn pose into
 * the target's local space. Update then re-applies that pose whenever the target moves or turns by
 * more than Tolerance. The effect hands itself to VfxManager.Despawn when its particle system
 * stops (if AutoDestroy), when a caller-supplied condition returns true, or when the target
 * disappears and WhenFollowDespawn says so. OnSpawn and OnDespawn clear follow state and the
 * condition so that a reused instance starts clean.
 */
using System;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using Utility = EvroVel.Tool.Utility;

public class VfxObject : MonoBehaviour, IPoolable
{
    /// <summary>
    /// Tracked only while _spawnWithFollow is set; it is set to null once the target is destroyed
    /// or inactive.
    /// </summary>
    public Transform Follow;
    public WhenFollowDespawnType WhenFollowDespawn;
    /// <summary>
    /// Makes the WhenFollowDespawn reaction run once per spawn; OnSpawn clears it again.
    /// </summary>
    bool _executedFollowDespawnLogic;
    public Vector3 LocalPosInFollow;
    public Quaternion LocalRotInFollow;
    /// <summary>
    /// Last target pose seen by Update; the effect's transform is recomputed only when the current
    /// pose differs from this by more than Tolerance.
    /// </summary>
    Vector2         _cachedFollowPos;
    Quaternion      _cachedFollowRot;
    bool            _spawnWithFollow;
    public  bool    UsePoolLogic = true;
    public  float   Tolerance    = 0.000001f;
    /// <summary>
    /// When true, the particle system's stop callback despawns the effect.
    /// </summary>
    public  bool    AutoDestroy  = true;
    private bool    _followRot   = true;

    public ParticleSystem ParticleSystem => _ps;

    private ParticleSystem _ps;
    private AlraroRenderDataSetter[] _extraRenderDataSetter;
    private Func<bool> _despawnCondition;
    private VfxVisualLevel _vfxVisualLevel;


    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
        // Gathered once in Awake, so setters added to children later are not faded by StopAll or
        // restored by OnSpawn.
        _extraRenderDataSetter = GetComponentsInChildren<AlraroRenderDataSetter>();
        _vfxVisualLevel = GetComponent<VfxVisualLevel>();
    }

    void Update()
    {
        if (_spawnWithFollow)
        {
            // Unity's bool conversion treats a destroyed Transform as false, so destruction and
            // deactivation both take the else branch.
            if (Follow && Follow.gameObject.activeInHierarchy)
            {
                var currentFollowPos = Follow.position;
                var currentFollowRot = Follow.rotation;
                // A rotation change alone also triggers repositioning, because turning the target
                // swings the local offset around it in world space.
                if (!Utility.V2Equal(currentFollowPos, _cachedFollowPos, Tolerance) ||
                    !Utility.QuaternionEqual(currentFollowRot, _cachedFollowRot, Tolerance))
                {
                    _cachedFollowPos =  currentFollowPos;
                    transform.position = Follow.TransformPoint(LocalPosInFollow);
                }

                // Rotation is copied only when followRot was true in SetupFollow; otherwise the
                // effect keeps its spawn rotation.
                if (_followRot && !Utility.QuaternionEqual(currentFollowRot, _cachedFollowRot, Tolerance))
                {
                    _cachedFollowRot = currentFollowRot;
                    transform.rotation = Utility.TransformQuaternion(Follow, LocalRotInFollow);
                }
            }
            else
            {
                // _spawnWithFollow stays true, so later frames keep entering this branch; the flag
                // below stops the reaction from repeating.
                Follow = null;

                if (!_executedFollowDespawnLogic)
                {
                    _executedFollowDespawnLogic = true;

                    switch (WhenFollowDespawn)
                    {
                        case WhenFollowDespawnType.StopAll:
                            StopAll();
                            break;
                        case WhenFollowDespawnType.DespawnImmediately:
                            DespawnImmediately();
                            break;
                        default:
                            // Any value other than the two declared members throws.
                            throw new ArgumentOutOfRangeException();
                    }

                }
            }
        }

        // Polled every frame, whether or not the effect is following; the first true result
        // despawns it.
        if (_despawnCondition !=null)
        {
            var despawn = _despawnCondition.Invoke();
            if (despawn)
            {
                DespawnImmediately();
            }
        }
    }

    /// <summary>
    /// 让 VFX 跟随某个物体，并且保持生成时的相对位置和相对朝向。
    /// 相对位置是折射成局部空间里的，并且会随时间变化（跟随物体旋转和位移）
    /// </summary>
    /// <param name="pos">物体生成时的位置</param>
    /// <param name="rot">物体生成时的朝向</param>
    /// <param name="follow">跟随谁</param>
    public void SetupFollow(Vector3 pos, Quaternion rot, Transform follow, bool followRot=true)
    {
        // Example: target at (10,0), unrotated and unscaled, with spawn pos (12,1), gives
        // LocalPosInFollow (2,1); if the target moves to (15,0), Update places the effect at
        // (17,1).
        _spawnWithFollow = follow != null;
        Follow = follow;
        if (_spawnWithFollow)
        {
            _cachedFollowPos = Follow.position;
            _cachedFollowRot = Follow.rotation;
            LocalPosInFollow = follow.InverseTransformPoint(pos);
            LocalRotInFollow = Utility.InverseTransformQuaternion(follow, rot);
        }

        // The pose is applied now so the effect is placed before the first Update; with no target,
        // this is all the placement it gets.
        var locomotion = transform;
        locomotion.position = pos;
        locomotion.rotation = rot;

        _followRot = followRot;
    }

    public void SetDespawnCondition(Func<bool> condition)
    {
        _despawnCondition = condition;
    }

    /// <summary>
    /// Unity sends this message only when the main module's stop action is set to Callback.
    /// </summary>
    void OnParticleSystemStopped()
    {
        // 播放完毕会触发
        if (AutoDestroy)
        {
            DespawnImmediately();
        }
    }

    public void DespawnImmediately()
    {
        VfxManager.Despawn(this);
    }

    public void StopAll()
    {
        if (!_ps)
        {
            return;
        }

        // Stop(true) also stops child systems and lets live particles finish, so they fade along
        // with the tint.
        _ps.Stop(true);

        if (_extraRenderDataSetter.Length > 0)
        {
            // Tweens the tint alpha from 1 to 0 over 0.33 s on each extra render-data setter.
            WbtDOTween.Float(WbtTree.ScaleType.General, 1, 0, 0.33f, (float f) =>
            {
                foreach (var c in _extraRenderDataSetter)
                {
                    c.SetRuntimeMultiplier("_TintColor", new Color(1,1,1,f));
                }
            });
        }
    }

    public void OnSpawn()
    {
        if (_extraRenderDataSetter.Length > 0)
        {
            foreach (var c in _extraRenderDataSetter)
            {
                // Restores full alpha, undoing any StopAll fade from this instance's previous use.
                c.SetRuntimeMultiplier("_TintColor", new Color(1,1,1,1));
            }
        }

        ResetFollow();

        if (_vfxVisualLevel)
        {
            _vfxVisualLevel.ResetToDefault();
        }

        _despawnCondition = null;
        _executedFollowDespawnLogic = false;
    }

    public void OnDespawn()
    {
        // _executedFollowDespawnLogic is left as is here; OnSpawn resets it before the next use.
        ResetFollow();

        _despawnCondition = null;
    }

    public void ResetFollow()
    {
        _spawnWithFollow = false;
        Follow = null;
        LocalPosInFollow = Vector3.zero;
        LocalRotInFollow = Quaternion.identity;
        _cachedFollowPos = Vector3.zero;
        _cachedFollowRot = Quaternion.identity;
    }

    private void ResetLerp()
    {
        _vfxVisualLevel.ResetToDefault();
    }

    /// <summary>
    /// Forwards a 0–1 level to VfxVisualLevel, which must be present on this object.
    /// </summary>
    public void ApplyVisualLevel(float visualLevel01)
    {
        _vfxVisualLevel.Apply(visualLevel01);
    }

    public enum WhenFollowDespawnType
    {
        StopAll,
        DespawnImmediately,
    }
}
