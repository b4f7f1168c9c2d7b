/*
 * After the sibling Field applies to a target, pulls that target toward this object's position for
 * AttractDuration seconds, at a speed pulled from AttractSpeed, and adds 1 through its
 * ActorComponentNanShou.ForceAddNp. Enemies whose WhoCreateType is BossAdventureTribe or WbTribe
 * are skipped, and so are actors without an ActorComponentMovement.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class FieldBlackHole : MonoBehaviour
{
    public float AttractDuration = 0.25f;
    public FlowInput2<float> AttractSpeed;

    private Field _field;

    private void Awake()
    {
        _field = GetComponent<Field>();
        _field.OnApplyComplete += OnApplyComplete;
    }

    private void OnDestroy()
    {
        _field.OnApplyComplete -= OnApplyComplete;
    }

    private void OnApplyComplete(HurtBox hurtBox)
    {
        var ac = hurtBox.AcHurt.AcBase;
        var enemy = ac.GetComponent<ActorComponentEnemy>();
        if (enemy.WhoCreateType == EnemyManager.WhoCreateTypeEnum.BossAdventureTribe || enemy.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WbTribe) return;
        
        var movement = ac.GetComponent<ActorComponentMovement>();
        if (!movement)
            return;

        Vector2 dir = (transform.position - movement.transform.position).normalized;
        var speed = AttractSpeed.Pull();
        movement.SetAttractedVelocity(dir * speed, AttractDuration);
        hurtBox.AcHurt.AcBase.GetComponent<ActorComponentNanShou>().ForceAddNp(1);
    }
}
