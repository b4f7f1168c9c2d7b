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
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>();

            var cosplay = Build.AddFilled<HuangLaoBingCosplay>(go);
            cosplay.ScarfPrefab = BuildScarf();
            Build.AddFilled<ActorComponentBase>(go);
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentHp>(go);
            Build.AddFilled<ActorComponentBuff>(go);
            Build.AddFilled<FriendChecker>(go);
            Build.AddFilled<HyPlatformController>(go);

            var skills = Build.AddFilled<HlbHandleSkill>(go);
            // The ult slot starts empty (the Null skill): the hero's ult comes with the hero chosen later.
            skills.HatThrowSkillData = Data.Skill(StaticDataPkSkill.HatThrow, "HatThrow");
            skills.HatDashSkillData = Data.Skill(StaticDataPkSkill.HatDash, "HatDash");
            skills.UltSkillData = Data.Skill(StaticDataPkSkill.Null, "Null");
            skills.ExecuteSkillData = Data.Skill(StaticDataPkSkill.Execute, "Execute");
            skills.UseCan1SkillData = Data.Skill(StaticDataPkSkill.Can1, "Can1");
            skills.UseCan2SkillData = Data.Skill(StaticDataPkSkill.Can2, "Can2");
            skills.UseCan3SkillData = Data.Skill(StaticDataPkSkill.Can3, "Can3");
            skills.UseCan4SkillData = Data.Skill(StaticDataPkSkill.Can4, "Can4");

            var weapon = Build.AddFilled<HlbHandleWeapon>(go);
            weapon.DefaultWeaponPrefab = BuildWeapon();

            // HuangLaoBing wakes before its presentation, which reads the hero's controller in Awake.
            var hlb = Build.AddFilled<HuangLaoBing>(go);
            Build.AddFilled<HuangLaoBingPresentation>(go);
            return hlb;
        }

        static GameObject BuildScarf()
        {
            var go = Prefab("Scarf");
            Build.AddFilled<ScarfPhysics>(go);
            return go;
        }

        /// <summary>
        /// The starting weapon: its two skills and no buff.
        /// </summary>
        static GameObject BuildWeapon()
        {
            var go = Prefab("WeaponDefault");
            var common = Build.AddFilled<ActorComponentWeaponCommon>(go);
            common.BaseSkill = Data.Skill(StaticDataPkSkill.Null, "Null");
            common.SpecialSkill = Data.Skill(StaticDataPkSkill.Null, "Null");
            return go;
        }
    }
}
