using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        static StaticDataEnemy s_EnemyData;

        static StaticDataEnemy s_FighterData;

        /// <summary>The grunt that the run's combat nodes spawn (registered as StaticDataEnemy).</summary>
        public static StaticDataEnemy EnemyData => s_EnemyData ? s_EnemyData : s_EnemyData = BuildEnemy("DongYu", StaticDataPkEnemy.DongYu, 100, brain: go => DongYuBrain(go, false));

        /// <summary>The fighting grunt (the real brain, contact damage) that the strange adventure's ambush spawns.</summary>
        public static StaticDataEnemy FighterData => s_FighterData ? s_FighterData : s_FighterData = BuildEnemy("DongYuCrazy_Knifes3", StaticDataPkEnemy.DongYuCrazy_Knifes3, 100, true);

        /// <summary>
        /// An enemy prefab: the actor parts its scripts look up (EnemyActor) and, if it fights, contact damage to the hero and the fighting brain
        /// (the given brain, else AddBrain), else a PlayMaker FSM with one waiting state (for the callers that
        /// give it their own brain); registered as StaticDataEnemy with its hp.
        /// </summary>
        public static StaticDataEnemy BuildEnemy(string key, int id, int hp, bool fights = false, System.Action<GameObject> brain = null)
        {
            var enemy = EnemyActor("Enemy_" + key);
            var go = enemy.gameObject;
            // The hurt box, a unit square standing on the ground, takes hits and stomps.
            go.transform.Find("HurtBox").GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.5f);
            if (fights || brain != null)
            {
                Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
                go.AddComponent<ActorComponentDamageHlb>();
                (brain ?? AddBrain)(go);
            }
            else
            {
                go.AddComponent<PlayMakerFSM>().AddState("Wait");
            }

            var data = Data.Asset<StaticDataEnemy>("StaticDataEnemy", key);
            data.Id = id;
            data.EnemyKey = key;
            data.TitleKey = "enemy_" + key;
            data.LevelHpArr = new System.Collections.Generic.List<int> { hp, hp * 2, hp * 3 };
            data.Prefab = enemy;
            // Its tag, which the hero's curses and the DongYu kill count check.
            data.EnemyTags = new[] { key.StartsWith("DongYu") ? EnemyTagEnum.DongYu : EnemyTagEnum.Base };
            // Left out of the wiki's list, whose entries the wiki's own data gives.
            data.ShowEnemyInWiki = false;
            return data;
        }
    }
}
