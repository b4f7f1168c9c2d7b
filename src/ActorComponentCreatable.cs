/*
 * Links a spawned actor to the actor that created it. OnCreate records the owner, subscribes to
 * both of the owner's death events, optionally flips the model by launch direction, sets the
 * starting velocity, and raises OnCreateFinish. Either owner death is forwarded as OnOwnerDead,
 * and the subscriptions are dropped when this object is destroyed.
 */
using UnityEngine;
using ALRARO.VeldaRia;

[DisallowMultipleComponent]
public class ActorComponentCreatable : MonoBehaviour
{
    public delegate void OnCreateFinishFunc(Vector2 dir, float speed);
    public delegate void OnOwnerDeadFunc();

    [SerializeField][ReadOnly] private ActorComponentBase _owner;
    public bool ChangeModelRotationByStartDir = true;
    private ActorComponentMovement _acMovement;
    private ActorComponentBase _acBase;
    private ActorComponentHp _ownerHp;

    public ActorComponentBase Owner => _owner;

    public event OnCreateFinishFunc OnCreateFinish;
    public event OnOwnerDeadFunc OnOwnerDead;

    private void Awake()
    {
        _acMovement = GetComponent<ActorComponentMovement>();
        _acBase = GetComponent<ActorComponentBase>();
    }

    public void OnCreate(ActorComponentBase owner, Vector2 velDir, float velMag)
    {
        _owner = owner;
        // An owner without ActorComponentHp is still stored but never raises OnOwnerDead;
        // IsOwnerDead then reports it dead only once the owner object is gone.
        if (_owner && _owner.TryGetComponent(out _ownerHp))
        {
            _ownerHp.OnGotDamageDead += HandleOwnerDead;
            _ownerHp.OnRunOffHpDead += HandleOwnerDeadRunOff;
        }
        //上下调整
        if (ChangeModelRotationByStartDir)
        {
            var localScale = _acBase.Model.localScale;
            // The sign of the model's Y scale follows the horizontal launch direction, negative
            // when moving left and positive otherwise, while its magnitude is kept.
            localScale.y = Mathf.Abs(localScale.y) * (velDir.x<0 ? -1 : 1);
            _acBase.Model.localScale = localScale;
        }

        if (_acMovement)
        {
            // Velocity is the unit-style direction times the magnitude, so a direction of (1, 0)
            // with magnitude 8 gives (8, 0).
            _acMovement.SetVelocity(velDir * velMag);
        }

        OnCreateFinish?.Invoke(velDir, velMag);
    }

    private void OnDestroy()
    {
        if (_ownerHp)
        {
            _ownerHp.OnGotDamageDead -= HandleOwnerDead;
            _ownerHp.OnRunOffHpDead -= HandleOwnerDeadRunOff;
        }
    }
    private void HandleOwnerDeadRunOff(HitHurtEventData eventData)
    {
        TriggerOwnerDead();
    }
    private void HandleOwnerDead(HitHurtEventData eventData)
    {
        TriggerOwnerDead();
    }

    private void TriggerOwnerDead()
    {
        OnOwnerDead?.Invoke();
    }

    public bool IsOwnerDead
    {
        get
        {
            // A missing or destroyed owner counts as dead, as does an owner whose hp is at or
            // below zero.
            return !_owner || _ownerHp && _ownerHp.CurrentHp <= 0;
        }
    }
}
