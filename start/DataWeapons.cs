using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The weapons besides the spear that the swapper or the save can equip, each with its prefab
        /// (its skills, projectiles and reload buff); swappable, shown before the spear.
        /// </summary>
        static void RegisterWeapons()
        {
            Weapon(StaticDataPkWeapon.Axe, "Axe", -4, Prefabs.WeaponAxe);
            Weapon(StaticDataPkWeapon.Bow, "Bow", -3, Prefabs.WeaponBow);
            Weapon(StaticDataPkWeapon.Cannon, "Cannon", -2, Prefabs.WeaponCannon);
            Weapon(StaticDataPkWeapon.Qin, "Qin", -1, Prefabs.WeaponQin);
            RegisterCans();
        }

        /// <summary>
        /// A can (a perk of the Can type, kept in the hero's can slots, used by keys 1–4): its logic
        /// checks nothing and heals the hero.
        /// </summary>
        static void RegisterCans()
        {
            var can = Perk(StaticDataPkPerk.Can_Tszh0, "Can_Tszh0", PerkType.Can);
            can.Icon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            var logic = Prefabs.ProgressPrefab("RuntimeLogicPerk_Can_Tszh0");
            var use = logic.AddComponent<RlEventCan>();
            use.Check = new UnityEngine.Events.UnityEvent();
            use.Next = new UnityEngine.Events.UnityEvent();
            var heal = logic.AddComponent<RlRestoreHlbHp>();
            heal.RestorationAmount = 300;
            UnityEditor.Events.UnityEventTools.AddPersistentListener(use.Next, heal.Execute);
            can.RuntimeLogic = logic;
            Can = can;
        }

        /// <summary>
        /// The persona's ult (UltJ): the hero crouches through the ult moment, then leaps and bursts
        /// (the hero's explosion); the perk that sets it in the ult slot.
        /// </summary>
        static GameObject UltPerkLogic()
        {
            // A costume's perk (not PerkType.Ult): no hero ult, it raises no ult level.
            var go = UltLogic("UltJ", false);
            Resources.Load<RlSkill_Ult>("RuntimeLogicSkill/RuntimeLogicSkill_UltJ").SpellCreateLogicOnActive = Prefabs.UltBurst();
            return go;
        }

        /// <summary>The can that heals.</summary>
        public static StaticDataPerk Can;

        static StaticDataWeapon Weapon(int id, string key, int order, GameObject prefab)
        {
            var weapon = Asset<StaticDataWeapon>("StaticDataWeapon", key);
            weapon.Id = id;
            weapon.WeaponKey = key;
            weapon.Title = "weapon_" + key;
            weapon.DisplayOrder = order;
            weapon.Swappable = true;
            weapon.WeaponPrefab = prefab;
            prefab.GetComponent<ActorComponentWeaponCommon>().StaticData = weapon;
            return weapon;
        }

        /// <summary>
        /// A weapon's skill: its runtime logic of the given type with short blank clips and blank
        /// effects, and the create logics named (field name, the prefab it spawns, its speed).
        /// </summary>
        public static StaticDataSkill WeaponSkill(int id, string key, System.Type logicType, params (string field, GameObject prefab, float speed)[] creates)
        {
            s_SkillLogic[key] = logicType;
            var skill = Skill(id, key);
            var logic = Resources.Load<RuntimeLogicSkill>("RuntimeLogicSkill/RuntimeLogicSkill_" + key);
            var vfx = Prefabs.BlankVfx();
            foreach (var f in logic.GetType().GetFields())
            {
                if (f.FieldType == typeof(AnimationClip))
                {
                    f.SetValue(logic, new AnimationClip { name = key + f.Name, length = 0.1f });
                }
                else if (f.FieldType == typeof(VfxPtrSO))
                {
                    f.SetValue(logic, vfx);
                }
            }
            foreach (var (field, prefab, speed) in creates)
            {
                var create = ScriptableObject.CreateInstance<CreateLogic>();
                create.CreateList[0].SpellPrefab = prefab;
                create.CreateList[0].MinSpeed = create.CreateList[0].MaxSpeed = speed;
                logic.GetType().GetField(field).SetValue(logic, create);
            }
            return skill;
        }
    }
}
