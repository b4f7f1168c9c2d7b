/*
 * Drives a bullet that scales up on spawn and reacts to its first ground contact. On landing it
 * plays an effect, a sound and optionally a big camera shake, freezes in place, then sinks
 * SinkDistance downward over three seconds after SinkDelay before ending. Spawn events come from
 * the Bullet component and ground events from the movement component. The _hitGround flag makes
 * the landing handling run once per spawn. The "tai" frozen key is acquired on landing and
 * released at the next spawn.
 */
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletMtTai : MonoBehaviour
{
      public Transform ScaleTransform;
      public EffectController EffectController;
      public float ScaleAnimationTime = 1;
      public SpriteRenderer Sprite;
      public float SinkDistance = 2;
      public float SinkDelay = 3;
      public bool CameraShake;
      
      private Bullet _bullet;
      private bool _hitGround;
      private ActorComponentMovement _acMovement;
      private ActorComponentHit _acHit;

      private void Awake()
      {
            _acMovement = GetComponent<ActorComponentMovement>();
            TryGetComponent(out _bullet);
            _bullet.OnBulletSpawn += HandleSpawn;
      }

      private void OnDestroy()
      {
            _bullet.OnBulletSpawn -= HandleSpawn;
      }

      private void OnEnable()
      {
            // The ground subscription follows the enabled state, so landings while disabled are
            // ignored.
            _acMovement.OnGotGround += OnGotGround;
      }

      private void OnDisable()
      {
            _acMovement.OnGotGround -= OnGotGround;
      }

      private void HandleSpawn()
      {
            // State is reset on each spawn event rather than in Awake, so every spawn starts at
            // scale zero and unfrozen.
            ScaleTransform.localScale = Vector3.zero;
            WbtDOTween.DOScale(WbtTree.ScaleType.General, ScaleTransform, Vector3.one, ScaleAnimationTime);
            _acMovement.ReleaseFrozen("tai");
            _hitGround = false;

            var pos = Sprite.transform.localPosition;
            // With integer arguments Unity's Range excludes the maximum, so z becomes -1 or 0.
            pos.z = Random.Range(-1, 1);
            Sprite.transform.localPosition = pos;
      }

      private void OnGotGround(Vector2 lastVel)
      {
            // Any later ground contacts during the sink are ignored.
            if (_hitGround)
            {
                  return;
            }
            
            EffectController.Play(false);
            HyAudio.PostEvent(AK.EVENTS.PLAY_SHAKESMALL, gameObject);
            if (CameraShake)
            {
                  CameraManager.Instance.ShakeBig(transform.position);
            }

            _hitGround = true;

            // Frozen under the same key that HandleSpawn releases.
            _acMovement.AcquireFrozen("tai");
            var targetPos = transform.position + Vector3.down * SinkDistance;
            // The sink moves in world space by SinkDistance; the delay is configurable, but the
            // three-second duration is fixed.
            WbtDOTween.DOMove(WbtTree.ScaleType.General, transform, targetPos, 3, false)
                  .SetDelay(SinkDelay)
                  .OnComplete(() =>
                  {
                        _bullet.ForceOver();
                  });
      }
}
