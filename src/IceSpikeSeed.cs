/*
 * Pooled projectile that moves toward the target given by SetTargetPos at a constant Speed each
 * frame. Once within one unit, it runs CreateLogic at its position facing up and despawns itself.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class IceSpikeSeed : MonoBehaviour, Lean.Pool.IPoolable
{
    public float Speed = 3;

    public CreateLogic CreateLogic;

    private Vector2 _targetPos;
    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
    }

    void Update()
    {
        var dif = _targetPos - (Vector2)transform.position;
        var dir = dif.normalized;

        // This is checked before velocity is set, so no velocity is applied on the arrival frame.
        // OnSpawn does not reset _targetPos, so a reused seed keeps its last target until
        // SetTargetPos is called.
        if (dif.magnitude < 1)
        {
            CreateLogic.Run(_acBase, transform.position, Vector2.up, null, null);
            AlraroPool.Despawn(gameObject);
            return;
        }

        _acMovement.SetVelocity(dir * Speed);
    }

    public void SetTargetPos(Vector2 pos) => _targetPos = pos;

    public void OnSpawn()
    {
    }

    public void OnDespawn()
    {
    }
}
