/*
 * Shows the secondary skill's icon and cooldown fill. The widget listens to the skill setup event
 * while it exists. When a secondary skill arrives, it stores the skill and shows its icon, and
 * Update then pushes the normalized cooldown to the icon every frame.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

public class UiSkillWidget : MonoBehaviour
{
    [FormerlySerializedAs("PrimarySkillIcon")] public SkillIcon SkillIcon;
    
    private RuntimeLogicSkill _skill;
    
    private float _skillCdProgress;
    
    private void Awake()
    {
        EventChannelBus.Lib.OnHlbSetupSkill.AddListener(HlbSkillSetup);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbSetupSkill.RemoveListener(HlbSkillSetup);
    }

    private void Update()
    {
        if (_skill)
        {
            float cdProgress = _skill.GetNormalizedCdTimer01();
            SkillIcon.SetFillValue(cdProgress);
            // Fires once, when the cooldown reaches zero from a positive value: 0.02 last frame
            // and 0 this frame plays the ready sound and calls Dong. The next frame starts from 0,
            // so this does not repeat.
            if (_skillCdProgress > 0 && cdProgress <= 0)
            {
                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_HLB_SPECIALSKILLREADY);
                SkillIcon.Dong();
            }
            _skillCdProgress = cdProgress;
        }
    }

    private void HlbSkillSetup(RuntimeLogicSkill skillLogic, HlbHandleSkill.SkillSlot skillSlot)
    {
        // Setups for other slots are ignored, so the widget keeps the last secondary skill it
        // received.
        if (skillSlot != HlbHandleSkill.SkillSlot.Secondary)
        {
            return;
        }
        _skill = skillLogic;
        SkillIcon.SetIcon(_skill.Data.Icon);
        var cdProgress = _skill.GetNormalizedCdTimer01();
        SkillIcon.SetFillValue(cdProgress);
        SkillIcon.Show(true);
    }
    
    private void HlbSkillSetup(EventChannelSO eventChannelSO)
    {
        // Unpacks the channel's rl and slot parameters and forwards them to the typed overload.
        var skillLogic = eventChannelSO.GetParaValueByKey<RuntimeLogicSkill>("rl");
        var skillSlot = eventChannelSO.GetParaValueByKey<HlbHandleSkill.SkillSlot>("slot");
        HlbSkillSetup(skillLogic, skillSlot);
    }
}
