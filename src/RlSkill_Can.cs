/*
 * Skill that uses the can in inventory slot Index: the condition check refuses, with a bark, when
 * the slot is empty, the can's own condition fails, or a lobby is found for the current state.
 * Activation runs the can's effect, plays feedback, raises the skill event and makes the character
 * jump, and the activation time then gives InvincibleTime seconds of ignored hurt.
 */
using System;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using ALRARO.WbtExtend;

public class RlSkill_Can : RuntimeLogicSkill
{
    public int Index;
    public float JumpSpeedOnActive = 6f;
    
    private float _activateTime;
    public float InvincibleTime = 0.5f;

    protected override void OnAcquire(){}

    protected override void OnWashOff(){}

    public override bool OnConditionCheck()
    {
        InventorySlots slots = InventorySystem.Instance.CanSlots;
        // A slot index beyond the current capacity fails silently, with no bark.
        if (Index >= slots.Capacity)
        {
            return false;
        }
        
        if (slots.IsEmpty(Index))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_emptyslot");
            return false;
        }
        
        RuntimePerk can = slots.GetAt(Index);
        RlEventCan condition = can.Object.GetComponent<RlEventCan>();

        // On failure the can's first message key is barked.
        if (!condition.ConditionCheck(out var messages))
        {
            BarkSystem.Instance.Bark("huanglaobing", messages.First());
            return false;
        }

        if (BattleLogic.Instance.TryGetLobbyOnCurrentState())
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_nolobby");
            return false;
        }
        
        return true;
    }

    public override void Activate()
    {
        InventorySlots slots = InventorySystem.Instance.CanSlots;
        // Activate relies on OnConditionCheck having passed; it reads the slot again without
        // checks.
        ConsumeCan(slots.GetAt(Index));

        // Upward velocity replaces the current one; e.g. the default gives a 6 units/second upward
        // jump.
        Hlb.Controller.InstantlyChangeVelocity(JumpSpeedOnActive * Vector2.up);
        _activateTime = WbtTree.GeneralTimeSinceLoad;
    }

    private void ConsumeCan(RuntimePerk can)
    {
        // can 生效逻辑
        can.Object.GetComponent<RlEventCan>().Execute();
        
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_CARD_CHEW);
        CameraManager.Instance.EatCan(Hlb.CenterPosition);
        
        // The event carries the can's static data after its effect has run.
        EventChannelBus.Lib.OnHlbSkillCan.Trigger(can.StaticData);
    }

    public override void Tick(float deltaTime)
    {
    }

    public override bool CanAim()
    {
        return true;
    }

    public override bool IsRunning()
    {
        return false;
    }

    public override void GetStun()
    {
    }

    public override bool IgnoreHurt()
    {
        // E.g. activated at 10.0s with InvincibleTime 0.5: hurt is ignored until 10.5s.
        if (WbtTree.GeneralTimeSinceLoad - _activateTime < InvincibleTime)
        {
            return true;
        }
        return IsRunning();
    }
}
