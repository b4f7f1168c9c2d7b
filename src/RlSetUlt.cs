using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Replaces the skill in the character's Ult slot with SkillToBeSet.
/// </summary>
public class RlSetUlt : MonoBehaviour
{
    public StaticDataSkill SkillToBeSet;
    
    public void Execute()
    {
        BattleLogic.Instance.HuangLaoBing.HandleSkill.ReplaceSkill(SkillToBeSet, HlbHandleSkill.SkillSlot.Ult);
    }
}
