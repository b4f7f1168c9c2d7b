/*
 * When the shell bullet ends, runs ExplosionCreateLogic at its position facing right. If the
 * Cannon_Zdrhx perk is owned, each created explosion's radius is scaled by the perk's "Radius"
 * value.
 */
using _VeldaRia.Scripts.Alraro;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletShell : MonoBehaviour
{
      public CreateLogic ExplosionCreateLogic;

      private Bullet _bullet;
      private ActorComponentBase _acBase;

      private void Awake()
      {
            _bullet = GetComponent<Bullet>();
            _bullet.OnBulletOver += OnBulletOver;
            _acBase = GetComponent<ActorComponentBase>();
      }

      private void OnDestroy()
      {
            _bullet.OnBulletOver -= OnBulletOver;
      }

      private void OnBulletOver()
      {
            ExplosionCreateLogic.Run(
                  _acBase,
                  transform.position,
                  Vector2.right,
                  o =>
                  {
                        // The perk is checked for each created object, and the factor multiplies
                        // the explosion's default radius; for example, a radius of 2 with factor
                        // 1.5 becomes 3.
                        if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Cannon_Zdrhx, out var rl))
                        {
                              var e = o.GetComponent<Explosion>();
                              e.OverrideRadius(e.DefaultRadius * rl.GetValue("Radius"));
                        }
                  });
      }
}
