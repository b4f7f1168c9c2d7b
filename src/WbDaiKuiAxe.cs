/*
 * Pooled axe projectile that seeks its current target with a fixed steering force and draws a line
 * from itself to that target. It despawns when, while recalling, it comes within ReceiveDistance
 * of the target, or when its owner dies or has no HP left. Each spawn aims it at HuangLaoBing's
 * CenterSocket with attack speed and steering, and Recall switches to the given transform with
 * recall values. Event handlers are bound on enable and removed on disable, so a pooled instance
 * does not keep old owners' subscriptions.
 */
using UnityEngine;
using ALRARO;
using ActorComponentMovement = ALRARO.VeldaRia.ActorComponentMovement;
using BattleLogic = ALRARO.VeldaRia.BattleLogic;
using Bullet = ALRARO.VeldaRia.Bullet;
using HitHurtEventData = ALRARO.VeldaRia.HitHurtEventData;

public class WbDaiKuiAxe : MonoBehaviour
{
    public float KnockBackSpeed = 10;
    public float ReceiveDistance = 2;
    public float AttackSpeed = 5;
    public float AttackSteering = 20;
    public float RecallSpeed = 20;
    public float RecallSteering = 200;
    public LineRenderer Line;

    /// <summary>
    /// Speed and steering are switched between the attack values and the recall values.
    /// </summary>
    private float _speed;
    private float _steeringForce;
    private Bullet _bullet;
    private ActorComponentMovement _movement;
    private ActorComponentCreatable _creatable;
    private ActorComponentHp _ownerHp;
    private Transform _currentTarget;
    private Vector2 _currentVelocity;
    private bool _recalling;

    private void Awake()
    {
        TryGetComponent(out _movement);
        TryGetComponent(out _bullet);
        TryGetComponent(out _creatable);
    }

    private void OnEnable()
    {
        _creatable.OnCreateFinish += OnCreateFinish;
        _bullet.OnBulletSpawn += OnBulletSpawn;
        _bullet.OnHurt += OnBulletHurt;
    }

    private void OnDisable()
    {
        // Stops the flying sound that OnBulletSpawn starts.
        HyAudio.PostEvent(AK.EVENTS.STOP_AXEFLY, gameObject);
        _creatable.OnCreateFinish -= OnCreateFinish;
        _bullet.OnBulletSpawn -= OnBulletSpawn;
        _bullet.OnHurt -= OnBulletHurt;
        // _ownerHp is assigned in OnCreateFinish, so these removals rely on creation having
        // finished.
        _ownerHp.OnGotDamageDead -= OnOwnerDead;
        _ownerHp.OnRunOffHpDead -= OnOwnerDead;
    }

    private void Update()
    {
        var target = (Vector2)_currentTarget.position;
        var myPos = _movement.Position;
        var toTarget = target - myPos;

        // Seek
        var desired = toTarget.normalized * _speed;
        var steering = desired - _movement.Velocity;
        var finalSteering = steering.normalized * _steeringForce;
        var newVelocity = _movement.Velocity + finalSteering * WbtTree.GeneralDeltaTime;
        _movement.SetVelocity(newVelocity);

        if (_recalling)
        {
            // Arrival despawns only while recalling; during an attack the axe keeps seeking
            // through the target.
            if (toTarget.magnitude <= ReceiveDistance)
            {
                AlraroPool.Despawn(gameObject);
                return;
            }
        }

        Line.SetPosition(0, myPos);
        Line.SetPosition(1, target);

        // Also covers an owner at zero HP whose death events were missed.
        if (!_ownerHp || _ownerHp.CurrentHp <= 0)
        {
            AlraroPool.Despawn(gameObject);
        }
    }

    private void OnCreateFinish(Vector2 dir, float speed)
    {
        // Subscribes to both of the owner's death events so that either kind of death removes the
        // axe.
        _ownerHp = _creatable.Owner.GetComponent<ActorComponentHp>();
        _ownerHp.OnGotDamageDead += OnOwnerDead;
        _ownerHp.OnRunOffHpDead += OnOwnerDead;
    }

    private void OnOwnerDead(HitHurtEventData eventdata)
    {
        AlraroPool.Despawn(gameObject);
    }

    private void OnBulletSpawn()
    {
        var pos = transform.position;
        Line.SetPosition(0, pos);
        Line.SetPosition(1, pos);
        _currentTarget = BattleLogic.Instance.HuangLaoBing.CenterSocket;
        _recalling = false;
        _steeringForce = AttackSteering;
        _speed = AttackSpeed;
        HyAudio.PostEvent(AK.EVENTS.PLAY_AXEFLY, gameObject);
    }

    private void OnBulletHurt(HitHurtEventData obj)
    {
        // Knockback replaces the velocity outright, and the seek in Update then steers back toward
        // the target.
        var knockBackVel = obj.Impact.normalized * KnockBackSpeed;
        _movement.SetVelocity(knockBackVel);
    }

    public void Recall(Transform recallTransform)
    {
        _steeringForce = RecallSteering;
        _speed = RecallSpeed;
        _currentTarget = recallTransform;
        _recalling = true;
    }
}
