/*
 * Indexes skills by Id in Awake and pairs each skill with a RuntimeLogicSkill asset loaded by a
 * name built from its SkillKey. GetRuntimeLogic resolves an Id or a skill to that logic.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ALRARO.VeldaRia;

public class DataStoreSkill : MonoBehaviour
{
    private static DataStoreSkill _instance;

    private readonly Dictionary<int, StaticDataSkill> _skillById = new();

    private readonly Dictionary<StaticDataSkill, RuntimeLogicSkill> _runtimeLogicBySkill = new();

    private const string SKILL_PATH = "StaticDataSkill";
    private const string RUNTIME_LOGIC_PATH = "RuntimeLogicSkill";

    public static IEnumerable<StaticDataSkill> AllSkills => _instance._skillById.Values;

    private void Awake()
    {
        _instance = this;
        // Clearing keeps a repeated Awake from holding stale entries.
        _skillById.Clear();
        _runtimeLogicBySkill.Clear();
        
        var skills = Resources.LoadAll<StaticDataSkill>(SKILL_PATH);
        foreach (var skill in skills)
        {
            _skillById[skill.Id] = skill;
            
            // load runtime logic
            var runtimeLogicName = "RuntimeLogicSkill_" + skill.SkillKey;
            // For SkillKey Dash this loads RuntimeLogicSkill_Dash under the RuntimeLogicSkill
            // folder; a missing asset stores null.
            var runtimeLogic = Resources.Load<RuntimeLogicSkill>(
                Path.Combine(RUNTIME_LOGIC_PATH, runtimeLogicName)
            );
            _runtimeLogicBySkill[skill] = runtimeLogic;
        }
    }

    public static RuntimeLogicSkill GetRuntimeLogic(int id)
    {
        return GetRuntimeLogic(_instance._skillById[id]);
    }

    public static RuntimeLogicSkill GetRuntimeLogic(StaticDataSkill skill)
    {
        // The Unity bool check treats both null and destroyed skills as absent.
        if (!skill)
        {
            return null;
        }
        
        return _instance._runtimeLogicBySkill[skill];
    }
}
