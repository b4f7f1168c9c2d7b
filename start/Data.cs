using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The data assets under Resources that the code loads by path: a few entries each, as much as boot,
    /// title and lobby need.
    /// </summary>
    public static partial class Data
    {
        // Skill key → the runtime logic asset that DataStoreSkill loads as "RuntimeLogicSkill/RuntimeLogicSkill_<key>".
        static readonly Dictionary<string, System.Type> s_SkillLogic = new Dictionary<string, System.Type>
        {
            { "HatThrow", typeof(RlSkill_HatThrow) },
            { "HatDash", typeof(RlSkill_HatDash) },
            { "Execute", typeof(RlSkill_Execute) },
            { "Can1", typeof(RlSkill_Can) },
            { "Can2", typeof(RlSkill_Can) },
            { "Can3", typeof(RlSkill_Can) },
            { "Can4", typeof(RlSkill_Can) },
            { "Null", typeof(RlSkill_Null) },
        };

        static readonly Dictionary<int, StaticDataSkill> s_Skills = new Dictionary<int, StaticDataSkill>();

        public static void Register()
        {
            s_Skills.Clear();
            RegisterSave();
            RegisterCombatEvents();
            Each(typeof(StaticDataPkAttribute), (key, id) =>
            {
                var a = Asset<StaticDataAttribute>("StaticDataAttribute", key);
                a.Id = id;
                a.AttributeKey = key;
                a.TitleKey = "attribute_" + key;
                // Multipliers are percentages (100 = as is); the hero starts with 3000 hp.
                a.InitialValue = key.StartsWith("Multiplier") ? 100 : id == StaticDataPkAttribute.MaxHp ? 3000 : 0;
                // The ult level and the perk points that the hero ults raise end at 3 (ult_level_1..3).
                a.MaxValue = id is StaticDataPkAttribute.UltLevel or StaticDataPkAttribute.PerkPoint ? 3 : 99999;
                a.Type = id == StaticDataPkAttribute.MaxHp ? StaticDataAttribute.TypeEnum.Hp : StaticDataAttribute.TypeEnum.Default;
            });
            Each(typeof(StaticDataPkBuff), (key, id) =>
            {
                var b = Asset<StaticDataBuff>("StaticDataBuff", key);
                b.Id = id;
                b.BuffKey = key;
            });
            RegisterPerks();
            RegisterPerkHelpers();
            RegisterPerkJiao();
            RegisterPerkSurround();
            RegisterPerkDuzi();
            RegisterPicks();
            RegisterFoods();
            RegisterMarketFoods();
            RegisterCostumeExecute();
            RegisterStallCans();
            RegisterPerkCans();
            RegisterPerkTdsg();
            RegisterPerkUni();
            RegisterElements();
            RegisterJiongPick();
            RegisterWbChallenge();
            RegisterPerkHeroes();
            RegisterPerkRadish();
            RegisterProgress();
            RegisterCombatEventNodes();
        }

        /// <summary>
        /// Calls make for each key of a generated key table (StaticDataPk*: one const int per asset).
        /// </summary>
        static void Each(System.Type keys, System.Action<string, int> make)
        {
            foreach (var f in keys.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (f.IsLiteral && f.FieldType == typeof(int))
                {
                    make(f.Name, (int)f.GetRawConstantValue());
                }
            }
        }

        /// <summary>The name of an id in a generated key table (StaticDataPk*).</summary>
        public static string KeyOf(System.Type keys, int id)
        {
            foreach (var f in keys.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id)
                {
                    return f.Name;
                }
            }
            throw new System.ArgumentException(keys.Name + " has no id " + id);
        }

        /// <summary>
        /// A new data asset registered under folder/<Type>_<key>, as the editor's Resources folder holds it.
        /// </summary>
        public static T Asset<T>(string folder, string key) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = typeof(T).Name + "_" + key;
            Engine.RegisterResource(folder + "/" + asset.name, asset);
            return asset;
        }

        /// <summary>
        /// The skill asset with this id, registered under StaticDataSkill with its runtime logic.
        /// </summary>
        public static StaticDataSkill Skill(int id, string key)
        {
            if (s_Skills.TryGetValue(id, out StaticDataSkill skill) && skill)
            {
                return skill;
            }
            skill = ScriptableObject.CreateInstance<StaticDataSkill>();
            skill.name = "StaticDataSkill_" + key;
            skill.Id = id;
            skill.SkillKey = key;
            skill.Title = key;
            Engine.RegisterResource("StaticDataSkill/" + skill.name, skill);
            var logic = (RuntimeLogicSkill)ScriptableObject.CreateInstance(s_SkillLogic[key]);
            logic.name = "RuntimeLogicSkill_" + key;
            if (logic is RlSkill_Can can)
            {
                // Can1–4 use the can slots 0–3.
                can.Index = id - StaticDataPkSkill.Can1;
            }
            if (logic is RlSkill_Execute execute)
            {
                execute.GunSightPrefab = Prefabs.GunSight;
            }
            Engine.RegisterResource("RuntimeLogicSkill/" + logic.name, logic);
            s_Skills[id] = skill;
            return skill;
        }
    }
}
