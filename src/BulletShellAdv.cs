/*
 * When the shell ends, spawns debris through DebrisCreateLogic, aimed along the bullet's final
 * velocity. The debris count is DefaultCount plus three cannon perk bonuses, and the scatter angle
 * grows in proportion to that count.
 */
using _VeldaRia.Scripts.Alraro;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletShellAdv : MonoBehaviour
{
      public CreateLogic DebrisCreateLogic;
      public int DefaultCount = 3;
      public float ScatterAnglePerDebris = 30;

      private Bullet _bullet;
      private ActorComponentBase _acBase;
      private ActorComponentMovement _acMovement;

      private void Awake()
      {
            _bullet = GetComponent<Bullet>();
            _bullet.OnBulletOver += OnBulletOver;
            _acBase = GetComponent<ActorComponentBase>();
            _acMovement = GetComponent<ActorComponentMovement>();
      }

      private void OnDestroy()
      {
            _bullet.OnBulletOver -= OnBulletOver;
      }

      private void OnBulletOver()
      {
            // Perk bonuses add up; for example, 3 plus 1, 1 and 2 gives 7 debris.
            var count = DefaultCount;
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.Cannon_Jxddh, out var rl))
            {
                  count += rl.IntValue;
            }
            
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.Cannon_Jxddl, out var jxddlLogic))
            {
                  count += jxddlLogic.IntValue;
            }
            
            if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(StaticDataPkPerk.Cannon_Jxddxc, out var jxddxcLogic))
            {
                  count += jxddxcLogic.IntValue;
            }
            
            DebrisCreateLogic.OverrideItemCount(count);
            // The spread widens with the count; 7 debris at 30 degrees each span 210 degrees.
            DebrisCreateLogic.OverrideScatterAngle(count * ScatterAnglePerDebris);

            // The last velocity sets the direction; Unity's normalized gives a zero vector when
            // the velocity is zero.
            var bulletToDir = _acMovement.Velocity.normalized;
            DebrisCreateLogic.Run(_acBase, transform.position, bulletToDir);
      }
}
