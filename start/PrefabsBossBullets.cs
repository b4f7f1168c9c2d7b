using _VeldaRia.Scripts;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The bosses' own projectiles: the final boss's rasengan (BulletRasengan), dropped as it sweeps
    /// along the ceiling, bouncing toward the hero's side faster and smaller each time, gone on its
    /// second bounce; and its ice seeds (IceSpikeSeed), sent after its ice bullet, which SeedHelper
    /// aims at the hero and which raise an ice spike (IceSpike, a field) where they reach him.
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

        /// <summary>Three seeds, each raising an ice spike (warning half a second, then hurting) where it arrives.</summary>
        static CreateLogic FinalBossIceSeedLogic()
        {
            var spike = WbField("IceSpike", new Vector2(1, 2), 700, 0.5f, 0.5f);
            spike.AddComponent<IceSpike>().HitDamage = 700;
            var seed = HeroSpell("IceSpikeSeed", true);
            seed.GetComponent<ActorComponentBase>().ActorType = ActorType.EnemySpell;
            Build.AddFilled<ActorComponentMovement>(seed).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(seed);
            seed.AddComponent<IceSpikeSeed>().CreateLogic = SpellLogic("IceSpike", spike, 0);
            var logic = SpellLogic("IceSpikeSeed", seed, 0);
            logic.CreateList[0].MinItemCount = logic.CreateList[0].MaxItemCount = logic.CreateList[0].MaxItemCountPerShot = 3;
            logic.CreateList[0].ScatterAngle = 120;
            logic.CreateList[0].Offset = 1.5f;
            return logic;
        }
    }
}
