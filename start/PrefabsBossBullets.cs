using _VeldaRia.Scripts;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The bosses' own projectiles: the final boss's rasengan (BulletRasengan), dropped as it sweeps
    /// along the ceiling, bouncing toward the hero's side faster and smaller each time, gone on its
    /// second bounce.
    /// </summary>
    public static partial class Prefabs
    {
        static GameObject BuildBulletRasengan()
        {
            var go = WbBullet("BulletRasengan", 600);
            go.GetComponent<Bullet>().DefaultMaxLifeTime = 10f;
            go.GetComponent<ActorComponentMovement>().Gravity = 10f;
            var rasengan = go.AddComponent<BulletRasengan>();
            rasengan.SimpleRotate = go.transform.Find("Model").gameObject.AddComponent<SimpleRotate>();
            return go;
        }
    }
}
