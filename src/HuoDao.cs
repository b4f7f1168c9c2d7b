/*
 * Pooled hit object that each frame snaps to the center socket of the battle's HuangLaoBing,
 * damages overlapping enemies and despawns itself after LifeTime seconds. Awake wires the
 * components once. OnSpawn resets the timer and ignore list on every reuse. OnCreateFinish picks a
 * random facing and a spin direction. Each hit pushes knockback along the spinning object's local
 * right axis and adds the Ignition buff.
 */
using _VeldaRia.Scripts;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

[RequireComponent(typeof(ActorComponentHit))]
public class HuoDao : MonoBehaviour, Lean.Pool.IPoolable
{
    public SimpleRotate SimpleRotate;
    public int Damage = 1000;
    public float KnockBackForce = 5;
    public float LifeTime = 8;
    public float RotateSpeed = 540;
    private float _bornTime;
    private ActorComponentCreatable _acCreatable;
    private ActorComponentHit       _acHit;
    private void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        _acHit = GetComponent<ActorComponentHit>();
        _acHit.SetTargetActorType(ActorType.Enemy);
        _acHit.SetIgnoreOwnerIfExist(true);
        // An enemy that stays inside the overlap is hit at most once every 0.5 seconds.
        _acHit.SetMinHitIntervalForEachActor(0.5f);
    }
    private void Update()
    {
        _acHit.Overlap(OverlapCallback, true, true);
        var hulaobing = BattleLogic.Instance.HuangLaoBing;
        transform.position = hulaobing.CenterSocket.position;
        // The age is measured from the time stamped in OnSpawn. With LifeTime 8, the object
        // returns to the pool on the first Update more than 8 seconds after spawning.
        if (WbtTree.GeneralTimeSinceLoad - _bornTime > LifeTime)
        {
            AlraroPool.Despawn(gameObject);
        }
    }
    private void OverlapCallback(HitBox self, HurtBox other)
    {
        // Knockback follows the current spin. With KnockBackForce 5 and a right axis of (0, 1),
        // the push is (0, 5).
        var knockbackForce = (Vector2)(KnockBackForce * self.transform.right);
        var          contactPoint = (Vector2)other.transform.position;
        HitHurtEventData hitHurtEventData =
            HitHurtEventData.Create(self).SetContact(contactPoint, knockbackForce).SetDamage(Damage);
        other.GetHurt(hitHurtEventData);

        // The buff is added only when the hurt box reports that it actually took damage.
        if (other.ReceiveDamage)
        {
            other.AcHurt.GetComponent<ActorComponentBuff>().AddBuff(DataStoreBuff.GetBuff(StaticDataPkBuff.Ignition));
        }
    }
    public void OnSpawn()
    {
        _bornTime = WbtTree.GeneralTimeSinceLoad;
        // Clearing the ignore list lets a reused instance hit the same actors again.
        _acHit.ClearIgnoreHurtList();
    }
    public void OnDespawn()
    {
    }
    
    private void OnCreateFinish(Vector2 dir, float speed)
    {
        // The random unit direction sets the starting facing of the spin.
        Vector3 circle = Random.insideUnitCircle.normalized;
        transform.rotation        = EvroVel.Tool.Utility.XLookRotation2D(circle);
        // The spin direction comes from the sign of dir.x. A negative x spins at +RotateSpeed
        // around z; zero or positive spins at -RotateSpeed.
        SimpleRotate.RotationSpeed = new Vector3(0, 0, dir.x < 0 ? RotateSpeed : -RotateSpeed);
    }
}
