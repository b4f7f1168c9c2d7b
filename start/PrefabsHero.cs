using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero: HuangLaoBing and the components its Awake looks up, the sockets and renderers they
        /// bind (blank), its scarf prefab, its eight skills and its starting weapon.
        /// </summary>
        static HuangLaoBing BuildHero()
        {
            var go = Prefab("HuangLaoBing");
            // Moved by its scripts (MovePosition), not by gravity.
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<BoxCollider2D>();
            // The model (ActorComponentBase finds it by name) with the face; the hurt box that
            // receives damage and that the stomp probe measures.
            var model = Build.Go("Model", go.transform);
            var face = Build.AddFilled<FacePresentation>(Build.Go("Face", model.transform));
            Build.Child<BoxCollider2D>("HurtBox", go.transform).gameObject.AddComponent<HurtBox>();

            var cosplay = Build.AddFilled<HuangLaoBingCosplay>(go);
            // The one costume (the starting persona), art blank.
            cosplay.All = new[] { new HuangLaoBingCosplay.Wrapper { CosplayName = "Hp" } };
            cosplay.ScarfPrefab = BuildScarf();
            var acBase = Build.AddFilled<ActorComponentBase>(go);
            // Kept across stages: the stage's teardown destroys only the actors that belong to it.
            (acBase.ActorType, acBase.DestroyOnStageDestroyed) = (ActorType.Hlb, false);
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentHp>(go);
            Build.AddFilled<ActorComponentBuff>(go);
            Build.AddFilled<FriendChecker>(go);
            AddBark(go, "huanglaobing");
            Build.AddFilled<HyPlatformController>(go);

            var skills = Build.AddFilled<HlbHandleSkill>(go);
            // The ult slot starts empty (the Null skill): the hero's ult comes with the hero chosen later.
            skills.HatThrowSkillData = Data.Skill(StaticDataPkSkill.HatThrow, "HatThrow");
            skills.HatDashSkillData = Data.Skill(StaticDataPkSkill.HatDash, "HatDash");
            // The fields that the dash spawns with JDash and Uni_Jzgssc held.
            var dash = Resources.Load<RlSkill_HatDash>("RuntimeLogicSkill/RuntimeLogicSkill_HatDash");
            dash.JDashFieldCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            dash.JDashFieldCreateLogic.CreateList[0].SpellPrefab = BuildDashField("FieldJDash");
            dash.JzgsscFieldCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            dash.JzgsscFieldCreateLogic.CreateList[0].SpellPrefab = BuildDashField("FieldJzgssc");
            skills.UltSkillData = Data.Skill(StaticDataPkSkill.Null, "Null");
            skills.ExecuteSkillData = Data.Skill(StaticDataPkSkill.Execute, "Execute");
            skills.UseCan1SkillData = Data.Skill(StaticDataPkSkill.Can1, "Can1");
            skills.UseCan2SkillData = Data.Skill(StaticDataPkSkill.Can2, "Can2");
            skills.UseCan3SkillData = Data.Skill(StaticDataPkSkill.Can3, "Can3");
            skills.UseCan4SkillData = Data.Skill(StaticDataPkSkill.Can4, "Can4");

            var weapon = Build.AddFilled<HlbHandleWeapon>(go);
            weapon.DefaultWeaponPrefab = Weapon;

            // HuangLaoBing wakes before its presentation, which reads the hero's controller in Awake.
            var hlb = Build.AddFilled<HuangLaoBing>(go);
            var presentation = Build.AddFilled<HuangLaoBingPresentation>(go);
            presentation.FacePresentation = face;
            // The LeiBian costume's lightning follows this socket at the head while the hat is on it.
            Build.AddFilled<HlbLeiBianHelper>(go).LeiBianSocket.localPosition = new Vector3(0, 1, 0);
            // The head and body renderers carry their render data setters (blank).
            foreach (var t in new[] { presentation.HeadRendererTrans, presentation.BodyRendererTrans })
            {
                t.gameObject.AddComponent<SpriteRenderer>();
                t.gameObject.AddComponent<AlraroRenderDataSetter>();
            }
            FitHeroForFight(go);
            return hlb;
        }

        /// <summary>A hat dash field (JDash's, Uni_Jzgssc's): a 3×2 box before the hero, active until the dash ends it, a hit on each enemy it passes.</summary>
        static GameObject BuildDashField(string name)
        {
            var go = WbField(name, new Vector2(3, 2), 30, 0, -1);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.HlbSpell;
            go.GetComponent<Field>().HitActorType = new[] { ActorType.Enemy };
            return go;
        }

        static GameObject BuildScarf()
        {
            var go = Prefab("Scarf");
            var physics = Build.AddFilled<ScarfPhysics>(go);
            // The stretched sprite between the scarf's root and tail.
            var render = Build.Child<SpriteRenderer>("Render", go.transform).gameObject.AddComponent<ScarfRender>();
            SetField(render, "ScarfRoot", GetField(physics, "ScarfRoot"));
            SetField(render, "ScarfTail", GetField(physics, "ScarfTail"));
            return go;
        }

        /// <summary>
        /// The starting weapon: its two skills and no buff.
        /// </summary>
        static GameObject BuildWeapon()
        {
            var go = Prefab("WeaponDefault");
            Build.Go("Model", go.transform);
            // The weapon's own actor parts, which its Awake looks up.
            var acBase = Build.AddFilled<ActorComponentBase>(go);
            (acBase.ActorType, acBase.DestroyOnStageDestroyed) = (ActorType.HlbWeapon, false);
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            var common = Build.AddFilled<ActorComponentWeaponCommon>(go);
            common.BaseSkill = Data.Skill(StaticDataPkSkill.Null, "Null");
            common.SpecialSkill = Data.Skill(StaticDataPkSkill.Null, "Null");
            return go;
        }
    }
}
