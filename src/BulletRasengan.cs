/*
 * Runs a spinning bullet that bounces along the ground toward HuangLaoBing and ends on landing
 * number BounceTime. At creation it records which horizontal side the target is on. Each ground
 * hit raises the bounce count, which sets a faster horizontal speed, a clamped upward speed, a
 * quicker spin and a smaller model. It spawns an explosion effect on every landing except the
 * last.
 */
using _VeldaRia.Scripts;
using _VeldaRia.Scripts.Alraro;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletRasengan : MonoBehaviour
{
      public int BounceTime = 2;
      public float SpeedX = 4;
      public float BaseRotateSpeed = 360; // 最开始的转速
      public float DeltaRotateSpeed = 180; // 每次弹起后的转速增加
      public float DeltaScale = -0.1f; // 每次弹起后的缩放增加
      public SimpleRotate SimpleRotate;

      private int _bounceCounter;
      
      private ActorComponentBase _acBase;
      private ActorComponentMovement _acMovement;
      private ActorComponentGrabObject _acGrabObject;
      private ActorComponentCreatable _acCreatable;
      private Bullet _bullet;
      private float _moveDirX;

      private void Awake()
      {
            _acBase = GetComponent<ActorComponentBase>();
            _acMovement = GetComponent<ActorComponentMovement>();
            _acMovement.OnGotGround += OnGotGround;
            _acGrabObject = GetComponent<ActorComponentGrabObject>();
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
            _bullet = GetComponent<Bullet>();
      }

      private void OnCreateFinish(Vector2 dir, float speed)
      {
            _bounceCounter = 0;
            RefreshByBounceCounter(Random.Range(1, 1));
            var toHlb = BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2)_acBase.EffectSocket.position;
            // Only the sign of this x offset is used later, for both travel and spin direction.
            _moveDirX = toHlb.x;
      }

      private void OnGotGround(Vector2 lastvel)
      {
            _bounceCounter++;
            var vel = lastvel;
            // Horizontal speed grows with each bounce; with SpeedX 4 it is 4 after the first
            // landing and 8 after the second.
            vel.x = Mathf.Sign(_moveDirX) * _bounceCounter * SpeedX; // 起飞了以后左右会摇摆, 改成正常运动
            // The landing's downward speed is flipped upward and kept between 2 and 5; for
            // example, -9 becomes 5 and -1 becomes 2.
            vel.y = Mathf.Clamp(-vel.y, 2, 5); // 起飞了以后左右会摇摆, 改成直线, 先写死解耦
            _acMovement.SetVelocity(vel);

            RefreshByBounceCounter(_moveDirX);

            // With BounceTime 2, the first landing bounces and the second ends the bullet; the
            // check is strict equality.
            if (_bounceCounter == BounceTime)
            {
                  _bullet.ForceOver();
            }
            else
            {
                  VfxManager.SpawnEffect(VfxManager.PtrLib.ExplosionRasengan, transform.position, Quaternion.identity, transform);
            }
      }

      private void RefreshByBounceCounter(float toHlbX)
      {
            // 越弹越快
            var curRotateSpeed = BaseRotateSpeed + DeltaRotateSpeed * _bounceCounter;
            // 越弹越偏, 转速本来就要衰减, 让角度偏移表现为转速衰减即可
            var dir = -Mathf.Sign(toHlbX);
            SimpleRotate.RotationSpeed = Vector3.forward * (curRotateSpeed * dir);
            
            // With DeltaScale -0.1 the model scales to 0.9, then 0.8, and reaches zero at ten
            // bounces.
            _acBase.Model.localScale = Vector3.one * (1 + _bounceCounter * DeltaScale);
      }
}
