/*
 * Controls a music-note bullet that either flies normally or is pulled toward a HuangQinGhost or a
 * HurtBox. Each spawn resets it to the normal state and extends its lifetime by any Qin_Sx and
 * Qin_Hpsx perk values. Other code calls SetToGhostAttractedState or SetToHurtBoxAttractedState.
 * After the first 0.2 s of life, Update then takes over the position and moves the note toward the
 * target at AttractSpeed. Reaching a ghost ends the bullet and lets the ghost eat it; losing a
 * hurt box target also ends it.
 */
using System;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
    
public class BulletMusicNote : MonoBehaviour
{
    public float AttractSpeed = 16;
        
    private Bullet _bullet;
    private ActorComponentMovement _acMovement;
    private HuangQinGhost _targetQinGhost;
    private HurtBox _targetHurtBox;

    private StateEnum _state;
        
    private void Awake()
    {
        _bullet = GetComponent<Bullet>();
        _bullet.OnBulletSpawn += OnBulletSpawn;
        _bullet.OnBulletOver += OnBulletOver;
        _acMovement = GetComponent<ActorComponentMovement>();
    }

    private void OnBulletSpawn()
    {
        SetToNormalState();

        // Starts from the bullet's default lifetime; for example, a default of 3 with perk values
        // 1 and 0.5 gives 4.5.
        var lifeTime = _bullet.DefaultMaxLifeTime;
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Qin_Sx, out var sxLogic))
        {
            lifeTime += sxLogic.FloatValue;
        }
        
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Qin_Hpsx, out var hpsxLogic))
        {
            lifeTime += hpsxLogic.FloatValue;
        }
        _bullet.OverrideMaxLifeTime(lifeTime);
    }

    private void OnBulletOver()
    {
        
    }
        
    private enum StateEnum
    {
        Normal,
        GhostAttracted,
        HurtBoxAttracted,
    }

    /// <summary>
    /// Clearing both targets keeps a reference from an earlier spawn from being followed.
    /// </summary>
    private void SetToNormalState()
    {
        _state = StateEnum.Normal;
        _targetQinGhost = null;
        _targetHurtBox = null;
    }

    public void SetToGhostAttractedState(HuangQinGhost target)
    {
        // 原来magnet resist 2 的设定是每0.8秒吸一次, 现在简化并且回避 #是震荡动画, #射程, 复杂度的问题改为0.2秒
        _state = StateEnum.GhostAttracted;
        _targetQinGhost = target;
    }

    public void SetToHurtBoxAttractedState(HurtBox hurtBox)
    {
        _state = StateEnum.HurtBoxAttracted;
        _targetHurtBox = hurtBox;
        
    }

    private void Update()
    {
        switch (_state)
        {
            case StateEnum.Normal:
                // The normal state hands positioning back to the movement component every frame.
                _acMovement.IsManuallyUpdatePosition = false;
                break;
            case StateEnum.GhostAttracted:
                // For the first 0.2 s of life, normal movement still runs even though a target is
                // set.
                if (_bullet.CurrentLifeTime > 0.2f)
                {
                    _acMovement.IsManuallyUpdatePosition = true;
                    // If the ghost has been destroyed, the note falls back to normal flight
                    // instead of ending.
                    if (_targetQinGhost)
                    {
                        // MoveTowards never overshoots, so the note stops on the ghost rather than
                        // passing it.
                        transform.position = Vector3.MoveTowards(transform.position, _targetQinGhost.transform.position, AttractSpeed * WbtTree.GeneralDeltaTime);
                        var distance = Vector2.Distance(transform.position, _targetQinGhost.transform.position);
                        // The IsOver check keeps EatNotes from being called twice for the same
                        // note.
                        if (!_bullet.IsOver() && distance <= 0.5f)
                        {
                            _bullet.ForceOver();
                            _targetQinGhost.EatNotes();
                        }
                    }
                    else
                    {
                        // 理论上不一定会活到现在
                        SetToNormalState();
                    }
                }
                else
                {
                    _acMovement.IsManuallyUpdatePosition = false;
                }
                break;
            case StateEnum.HurtBoxAttracted:
                if (_bullet.CurrentLifeTime > 0.2f)
                {
                    _acMovement.IsManuallyUpdatePosition = true;
                    // A destroyed or inactive hurt box ends the note. There is no distance check
                    // here, so arriving on the target does not end it.
                    if (_targetHurtBox && _targetHurtBox.gameObject.activeSelf)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, _targetHurtBox.GetCollider().bounds.center, AttractSpeed * WbtTree.GeneralDeltaTime);
                    }
                    else
                    {
                        _bullet.ForceOver();
                    }
                }
                else
                {
                    _acMovement.IsManuallyUpdatePosition = false;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
