using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The lobby's scarecrow: an enemy with the actor parts its scripts look up (model, hurt box,
        /// hp, movement, presentation, its nan-shou lock), no brain; registered as StaticDataEnemy.
        /// </summary>
        static StaticDataEnemy BuildScarecrow()
        {
            var go = Prefab("Scarecrow");
            // Moved by its scripts (MovePosition), not by gravity.
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<BoxCollider2D>();
            Build.Go("Model", go.transform);
            Build.Child<BoxCollider2D>("HurtBox", go.transform).gameObject.AddComponent<HurtBox>();
            Build.AddFilled<ActorComponentBase>(go).ActorType = ActorType.Enemy;
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentHp>(go);
            Build.AddFilled<ActorComponentBuff>(go);
            Build.AddFilled<ActorComponentMovement>(go);
            Build.AddFilled<ActorComponentPlayMaker>(go);
            Build.AddFilled<ActorComponentPresentation>(go);
            Build.AddFilled<ActorComponentNanShou>(go);
            var enemy = Build.AddFilled<ActorComponentEnemy>(go);

            var data = Data.Asset<StaticDataEnemy>("StaticDataEnemy", "Scarecrow");
            data.Id = StaticDataPkEnemy.Scarecrow;
            data.EnemyKey = "Scarecrow";
            data.TitleKey = "enemy_Scarecrow";
            data.Prefab = enemy;
            return data;
        }
    }
}
