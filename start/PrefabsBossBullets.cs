using _VeldaRia.Scripts;
using _VeldaRia.Scripts.Alraro;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The bosses' own projectiles: the final boss's rasengan (BulletRasengan), dropped as it sweeps
    /// along the ceiling, bouncing toward the hero's side faster and smaller each time, gone on its
    /// second bounce; the rasengan it holds under itself through the sweep (BulletRasenganV2, a grab
    /// object) and lets go of at the sweep's end or when hurt, which then homes on the hero; and its ice seeds (IceSpikeSeed), sent after its ice bullet, which SeedHelper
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

        /// <summary>The boss holds the rasengan at its grab socket below it, made by its "RasenganV2" create logic.</summary>
        static CreateLogic FinalBossHeldRasengan(GameObject boss)
        {
            var subject = Build.AddFilled<ActorComponentGrabSubject>(boss);
            subject.CreateLogicName = "RasenganV2";
            boss.transform.Find("GrabSocket").localPosition = new Vector3(0, -1.5f, 0);
            var go = WbBullet("BulletRasenganV2", 800);
            go.GetComponent<Bullet>().DefaultMaxLifeTime = 8f;
            go.AddComponent<ActorComponentGrabObject>();
            var rasengan = go.AddComponent<BulletRasenganV2>();
            rasengan.SimpleRotate = go.transform.Find("Model").gameObject.AddComponent<SimpleRotate>();
            rasengan.OffSfx = new AK.Wwise.Event();
            return SpellLogic("BulletRasenganV2", go, 0);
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
