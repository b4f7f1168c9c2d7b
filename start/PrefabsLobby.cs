using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// An enemy with the actor parts its scripts look up: a body moved by its scripts (MovePosition),
        /// not by gravity, the model, a hurt box, hp, movement, presentation and its nan-shou lock.
        /// </summary>
        static ActorComponentEnemy EnemyActor(string name)
        {
            var go = Prefab(name);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>();
            Build.Go("Model", go.transform);
            Build.Child<BoxCollider2D>("HurtBox", go.transform).gameObject.AddComponent<HurtBox>();
            Build.AddFilled<ActorComponentBase>(go);
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentHp>(go);
            Build.AddFilled<ActorComponentBuff>(go);
            Build.AddFilled<ActorComponentMovement>(go);
            Build.AddFilled<ActorComponentPlayMaker>(go);
            Build.AddFilled<ActorComponentPresentation>(go);
            Build.AddFilled<ActorComponentNanShou>(go);
            var enemy = Build.AddFilled<ActorComponentEnemy>(go);
            FitEnemyForFight(go);
            AddActorBars(go);
            return enemy;
        }

        /// <summary>
        /// The lobby's scarecrow: an enemy with no brain; registered as StaticDataEnemy.
        /// </summary>
        static StaticDataEnemy BuildScarecrow()
        {
            var enemy = EnemyActor("Scarecrow");

            var data = Data.Asset<StaticDataEnemy>("StaticDataEnemy", "Scarecrow");
            data.Id = StaticDataPkEnemy.Scarecrow;
            data.EnemyKey = "Scarecrow";
            data.TitleKey = "enemy_Scarecrow";
            data.Prefab = enemy;
            return data;
        }
    }
}
