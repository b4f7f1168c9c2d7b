/*
 * Drives a spinning bullet that accelerates toward HuangLaoBing once released from a grab, or at
 * creation when GetOffOnCreated is set. It steers after the target for TrackTime seconds. OnGetOff
 * records the starting direction, zeroes velocity, stamps the release time, and plays an optional
 * sound and an explosion effect parented to the bullet. Update then eases the velocity toward
 * TargetMotorSpeed along the tracked direction and ties the spin rate to speed. Before release it
 * only spins at a fixed 360 degrees per second. After TrackTime the last direction is kept.
 */
using AK.Wwise;
using EvroVel.Tool;
using _VeldaRia.Scripts;
using _VeldaRia.Scripts.Alraro;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletRasenganV2 : MonoBehaviour
{
      public AK.Wwise.Event OffSfx;
      public float TrackTime = 2.5f; // 持续追踪的时间
      public float TrackAcc = 2; // 回头的速度的控制器
      public float TargetMotorSpeed = 10; // 电机目标速度
      /// <summary>
      /// The largest change in velocity per second while easing toward the target velocity.
      /// </summary>
      [FormerlySerializedAs("Acc")] public float SpeedAcc = 10;

      public SimpleRotate SimpleRotate;
      public bool GetOffOnCreated;
      
      private ActorComponentBase _acBase;
      private ActorComponentMovement _acMovement;
      private ActorComponentGrabObject _acGrabObject;
      private ActorComponentCreatable _acCreatable;
      private Bullet _bullet;
      private float _moveDirX;
      private bool _getOff;
      private Vector2 _moveDir;
      private float _getOffTime;

      private void Awake()
      {
            _acBase = GetComponent<ActorComponentBase>();
            _acMovement = GetComponent<ActorComponentMovement>();
            _acGrabObject = GetComponent<ActorComponentGrabObject>();
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
            _bullet = GetComponent<Bullet>();

            _acGrabObject.OnGetOff += OnGetOff;
      }

      private void OnGetOff()
      {
            _moveDir = BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2) _acBase.EffectSocket.position;
            _moveDir.Normalize();
            _getOff = true;
            // Velocity starts from zero, so the bullet ramps up at SpeedAcc; at 10 per second it
            // reaches speed 10 in about one second.
            _acMovement.SetVelocity(Vector2.zero);
            // The release time is stored so Update can measure the tracking window against time
            // since load.
            _getOffTime = WbtTree.GeneralTimeSinceLoad;

            if (OffSfx.IsValid())
            {
                  HyAudio.PostEvent(OffSfx, gameObject);
            }
            
            var parent = transform;
            var pos = parent.position;
            VfxManager.SpawnEffect(VfxManager.PtrLib.ExplosionRasengan, pos, Quaternion.identity, parent);
      }

      private void OnDestroy()
      {
            _acCreatable.OnCreateFinish -= OnCreateFinish;
      }

      private void OnCreateFinish(Vector2 dir, float speed)
      {
            // Cleared on every creation, so the bullet waits for release unless GetOffOnCreated
            // triggers it at once.
            _getOff = false;
            if (GetOffOnCreated)
            {
                  OnGetOff();
            }
      }

      private void Update()
      {
            if (_getOff)
            {
                  var timeSinceGetOff = WbtTree.GeneralTimeSinceLoad - _getOffTime;
                  // Past TrackTime, _moveDir stays fixed and the bullet keeps heading the same
                  // way.
                  if (timeSinceGetOff < TrackTime)
                  {
                        // The direction moves by at most TrackAcc per second in vector length;
                        // with TrackAcc 2 at 60 fps, that is about 0.033 per frame.
                        var toHlb = (BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2) _acBase.EffectSocket.position).normalized;
                        // toHlb is normalized, so _moveDir stays at most 1 long while
                        // tracking. The target velocity below then stays within motor speed.
                        _moveDir = Vector2.MoveTowards(_moveDir, toHlb, WbtTree.GeneralDeltaTime * TrackAcc);   
                  }

                  var targetVel = TargetMotorSpeed * _moveDir;
                  var vel = _acMovement.Velocity;
                  vel = Vector2.MoveTowards(vel, targetVel, WbtTree.GeneralDeltaTime * SpeedAcc);
                  _acMovement.SetVelocity(vel);

                  // Remaps speed 0 to 540 and speed 10 to 1080 degrees per second, so speed 5
                  // gives 810; the spin sign follows the horizontal direction.
                  var rotateSpeed = Utility.Remap(vel.magnitude, 0, 10, 540, 1080) * Mathf.Sign(vel.x);
                  SimpleRotate.RotationSpeed = Vector3.forward * rotateSpeed;
            }
            else
            {
                  SimpleRotate.RotationSpeed = Vector3.forward * 360;
            }
      }
}
