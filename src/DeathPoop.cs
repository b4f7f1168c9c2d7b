/*
 * Drives a Field object: it plays effects on enable and stops dead on landing. Once attached to an
 * enemy socket, it ends the field when that enemy dies.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class DeathPoop: MonoBehaviour
{
    private Field _field;
    private ActorComponentMovement _acMovement;
    private ActorComponentEnemy _enemy;

    private void Awake()
    {
        TryGetComponent(out _field);
        TryGetComponent(out _acMovement);
    }

    private void OnEnable()
    {
        _acMovement.OnGotGround += HandleGotGround;
        PlayFx();
    }

    private void OnDisable()
    {
        // Matches the subscription in OnEnable so a disabled object takes no ground events.
        _acMovement.OnGotGround -= HandleGotGround;
    }

    private void OnDestroy()
    {
        // Removes the death listener in case the followed enemy never died.
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(HandleEnemyDied);
    }

    public void HandleHitDaLeiHouNeck(Transform followSocket)
    {
        _field.SetFollow(followSocket);
        _enemy = followSocket.GetComponentInParent<ActorComponentEnemy>();
        // A repeated call adds no second listener, as the channel holds a set of them.
        EventChannelBus.Lib.OnEnemyDied.AddListener(HandleEnemyDied);
    }

    private void HandleEnemyDied(EventChannelSO eventSo)
    {
        // Deaths of other enemies are ignored.
        if (_enemy == eventSo.GetFirstParaValue<ActorComponentEnemy>())
        {
            _field.ForceOver();
            EventChannelBus.Lib.OnEnemyDied.RemoveListener(HandleEnemyDied);
        }
    }

    private void HandleGotGround(Vector2 latestVelocity)
    {
        // Zeroing gravity and velocity keeps it where it landed.
        _acMovement.Gravity = 0;
        _acMovement.SetVelocity(Vector2.zero);
    }

    public void PlayFx()
    {
        // Runs on each enable, at the object's current position.
        HyAudio.PostEvent(AK.EVENTS.PLAY_LIGHTNING, gameObject);
        VfxManager.SpawnEffect(
            VfxManager.PtrLib.PoopBounce,
            transform.position,
            Quaternion.identity
        );
        CameraManager.Instance.ShakeSmall(transform.position);
        HyAudio.PostEvent(AK.EVENTS.PLAY_SHAKESMALL, gameObject);
    }
}
