using System;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

/// <summary>
/// Steers a bullet straight at a target hurt box, resetting its velocity every frame to
/// AttractSpeed toward the collider's center. SetTarget supplies the target. While none is set, or
/// once the target is destroyed or inactive, Update ends the bullet.
/// </summary>
public class BulletHongBiShot : MonoBehaviour
{
      public float AttractSpeed = 16f;
      
      private Bullet _bullet;
      private ActorComponentMovement _acMovement;
      
      private HurtBox _targetHurtBox;

      private void Awake()
      {
            _bullet = GetComponent<Bullet>();
            _acMovement = GetComponent<ActorComponentMovement>();
      }

      private void Update()
      {
            // The bullet ends on the first Update that finds no target, so SetTarget has to run
            // before then.
            if (_targetHurtBox && _targetHurtBox.gameObject.activeSelf)
            {
                  var toTarget = _targetHurtBox.GetCollider().bounds.center - transform.position;
                  toTarget.Normalize();
                  _acMovement.SetVelocity(toTarget * AttractSpeed);
            }
            else
            {
                  _bullet.ForceOver();
            }
      }

      public void SetTarget(HurtBox hurtBox)
      {
            _targetHurtBox = hurtBox;
      }
}
