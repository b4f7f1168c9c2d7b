/*
 * Makes a bullet orbit its creator's effect socket while the orbit radius swings back and forth
 * between MinRadius and MaxRadius. Awake subscribes to the creatable component's OnCreateFinish.
 * That handler takes the starting angle from the spawn offset and subscribes to the owner's two
 * death events. From then on, Update places the bullet by hand each frame and advances the angle
 * and radius. The bullet is forced over when the owner is gone or reports death.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Random = UnityEngine.Random;

public class BulletHlzShell : MonoBehaviour
{
      public float RotateSpeed = 90f; // 每秒旋转角度（度）
      public float MaxRadius = 5f; // 最大移动半径
      public float MinRadius = 1f; // 最小移动半径
      public float RadiusChangeSpeed = 1f; // 半径变化速度
      
      private ActorComponentCreatable _acCreatable;
      private ActorComponentMovement _acMovement;
      /// <summary>
      /// Spawn position minus the owner's socket position; it is only used to get the starting
      /// angle.
      /// </summary>
      private Vector2 _localOffset;
      private float _angle;
      private float _radius;
      private bool _radiusToMax;
      private Bullet _bullet;

      private ActorComponentHp _ownerAcHp;
      
      private void Awake()
      {
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
            _acMovement = GetComponent<ActorComponentMovement>();
            _bullet = GetComponent<Bullet>();
      }

      private void OnCreateFinish(Vector2 dir, float speed)
      {
            var ownerPosition = _acCreatable.Owner.EffectSocket.position;
            _localOffset = transform.position - ownerPosition;
            // Update subtracts the direction vector from the socket, so the offset is negated here
            // to start the bullet on the side it spawned on.
            _angle = Utility.Vec2ToAngle(-_localOffset);
            // The radius restarts at MinRadius and grows first, however far from the owner the
            // bullet spawned.
            _radius = MinRadius;
            _radiusToMax = true;
            
            _ownerAcHp = _acCreatable.Owner.GetComponent<ActorComponentHp>();
            _ownerAcHp.OnGotDamageDead += OnDead;
            _ownerAcHp.OnRunOffHpDead += OnDead;
      }

      private void Update()
      {
            // Unity's bool conversion treats a destroyed owner as false, so the bullet ends
            // instead of reading a dead transform.
            if (!_acCreatable.Owner)
            {
                  _bullet.ForceOver();
                  return;
            }
            var v = Utility.AngleToVec2(_angle);
            Vector2 pos = _acCreatable.Owner.EffectSocket.position;
            pos -= v.normalized * _radius;
            // Position is written directly every frame instead of coming from velocity.
            _acMovement.IsManuallyUpdatePosition = true;
            _acMovement.SetPosition(pos);
            
            // 更新角度
            _angle += RotateSpeed * WbtTree.GeneralDeltaTime;
            // Keeps the angle within one turn; for example, 350 + 90 * 0.2 = 368 wraps to 8.
            _angle %= 360f;
            
            // 更新半径
            if (_radiusToMax)
            {
                  _radius += WbtTree.GeneralDeltaTime * RadiusChangeSpeed;
                  if (_radius >= MaxRadius)
                  {
                        _radiusToMax = false;
                  }
            }
            else
            {
                  _radius -= WbtTree.GeneralDeltaTime * RadiusChangeSpeed;
                  if (_radius <= MinRadius)
                  {
                        _radiusToMax = true;
                  }
            }
      }

      /// <summary>
      /// Bound to both the owner's damage death and its run-off-hp death.
      /// </summary>
      private void OnDead(HitHurtEventData eventdata)
      {
            _bullet.ForceOver();
      }
}
