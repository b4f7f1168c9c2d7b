/*
 * A pooled turret that orbits HuangLaoBing's center and aims at the nearest damage-receiving enemy
 * within CheckRadius. It fires ShootCreateLogic on a timer. For a few seconds after HuangLaoBing
 * is hurt, through the event subscribed in OnSpawn, its orbit and fire timer run CrazyTimeScale
 * times faster. SetIndex spreads several instances evenly by angle and by firing phase.
 */
using System.Collections.Generic;
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HuangDongYu : MonoBehaviour, IPoolable
{
    public float CheckRadius = 12;
    public float CrazyTimeScale = 4;
    public float ShootInterval = 3;
    public CreateLogic ShootCreateLogic;
    public Transform ShootSocket;
    
    /// <summary>
    /// Per-second smoothing rates for following the orbit point and turning toward the aim.
    /// </summary>
    private const float PosLerp = 5;
    private const float RotLerp = 20;

    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;
    private ActorComponentCreatable _acCreatable;
    
    // 靶子
    private HurtBox _currentTargetHurtBox;

    private float _currentAngle;
    private const float RotateSpeed = 60;
    private const float Radius = 1.5f;
    private Vector2 _targetPos;

    private float _shootTimer;
    private float _crazyTimer;
    private const float CrazyTime = 3;

    public void ForceDestroy()
    {
        AlraroPool.Despawn(gameObject);
    }

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
    }

    /// <summary>
    /// Example: index 1 of 3 starts at 120° and has 1 s left of a 3 s interval, so the three
    /// turrets fire one after another.
    /// </summary>
    public void SetIndex(int index, int count)
    {
        _currentAngle = index * 360f / count;
        _shootTimer = index * ShootInterval / count;
    }

    private void Update()
    {
        var timeScale = IsCrazy() ? CrazyTimeScale : 1;
        
        var hlb = BattleLogic.Instance.HuangLaoBing;

        // The orbit point uses the angle from before this frame's advance. RotateSpeed 60 gives a
        // 6 s orbit, or 1.5 s when crazy at scale 4.
        _targetPos = (Vector2) ((Vector3) hlb.CenterPosition + Quaternion.Euler(0, 0, _currentAngle) * Vector3.right * Radius);
        
        _currentAngle += timeScale * WbtTree.GeneralDeltaTime * RotateSpeed;
        // The modulo keeps the angle below 360 so it cannot grow without bound.
        _currentAngle %= 360;
        
        
        transform.position = Vector3.Lerp(transform.position, _targetPos, WbtTree.GeneralDeltaTime * PosLerp);
        
        Quaternion targetRot;
        var haveTarget = CheckTarget(out var targetHurtBox);
        if (haveTarget)
        {
            targetRot = Utility.XLookRotation2D(targetHurtBox.GetCenter() - (Vector2) transform.position);
        }
        else
        {
            // With no enemy in range, it faces along the orbit tangent.
            targetRot = Quaternion.Euler(0, 0, _currentAngle + 90);
        }

        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, WbtTree.GeneralDeltaTime * RotLerp);

        // Crazy time counts down at normal speed, so the CrazyTimeScale multiplier does not apply
        // to it.
        _crazyTimer -= WbtTree.GeneralDeltaTime;
        _crazyTimer = Mathf.Max(_crazyTimer, 0);

        _shootTimer -= WbtTree.GeneralDeltaTime * timeScale;

        // Without a target the timer keeps running below zero, and the turret fires as soon as one
        // appears. The timer resets to a full interval and drops any overshoot.
        if (_shootTimer <= 0 & haveTarget)
        {
            _shootTimer = ShootInterval;
            ShootCreateLogic.Run(hlb.AcBase, ShootSocket.position, ShootSocket.right, null, null);
            // A small backward kick along the muzzle. The position lerp then pulls the turret back
            // onto its orbit.
            transform.position -= ShootSocket.right * 0.3f;
        }
    }

    private bool IsCrazy()
    {
        return _crazyTimer > 0;
    }

    private void OnHlbGotHurt(EventChannelSO obj)
    {
        _crazyTimer = 3;
    }

    /// <summary>
    /// Reused on every check to avoid allocating a new list each frame.
    /// </summary>
    List<HurtBox> _hurtBoxCheckList = new List<HurtBox>();

    /// <summary>
    /// Picks the closest hurt box by transform distance among those that receive damage. It returns
    /// false when none qualify.
    /// </summary>
    private bool CheckTarget(out HurtBox targetHurtBox)
    {
        targetHurtBox = null;
        _hurtBoxCheckList.Clear();
        ActorUtil.OverlapHurtBox(transform.position, CheckRadius, ActorType.Enemy, _hurtBoxCheckList);

        if (_hurtBoxCheckList.Count > 0)
        {
            var minDis = float.MaxValue;
            foreach (var hurtBox in _hurtBoxCheckList)
            {
                if (hurtBox.ReceiveDamage)
                {
                    var dis = Vector3.Distance(hurtBox.transform.position, transform.position);
                    if (dis < minDis)
                    {
                        targetHurtBox = hurtBox;
                        minDis = dis;
                    }
                }
            }
        }

        if (targetHurtBox)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts at HuangLaoBing's center, and the position lerp then eases it out to its orbit slot.
    /// </summary>
    private void OnCreateFinish(Vector2 dir, float speed)
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        transform.position = hlb.CenterPosition;
    }

    public void OnSpawn()
    {
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(OnHlbGotHurt);
    }

    public void OnDespawn()
    {
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(OnHlbGotHurt);
    }
}
