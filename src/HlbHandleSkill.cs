/*
 * Owns the HuangLaoBing's skill logic objects and maps them to input slots. Setup instantiates a
 * logic for each configured skill into the acquired list and binds most of them into a slot array
 * indexed by SkillSlot. ReplaceSkill destroys a slot's logic, then acquires and binds a new one.
 * Tick advances cooldowns and logic for every acquired skill, bound or not. TryRunSkill scans
 * slots in enum order and starts at most one skill per call: the first pressed slot that passes
 * CheckReady. Setup must run before any slot access, since it assigns _hlb and the array.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HlbHandleSkill : MonoBehaviour
{
    /// <summary>
    /// Values are cast to and from slot array indices, and TryRunSkill checks slots in this order,
    /// so earlier slots win when several keys are down.
    /// </summary>
    public enum SkillSlot
    {
        Primary,
        Secondary,
        Hat,
        Ult,
        Execute,
        Can1,
        Can2,
        Can3,
        Can4,
    }
    
    public enum CheckReadyResult
    {
        Ready,
        Cooldown,
        NotEnoughGp,
        SkillLogicNotAllowed,
        OtherNotAllowed,
    }

    public bool LimitMovementWhenCharging = true;

    public Transform HatSocket;
    public StaticDataSkill HatThrowSkillData;
    public StaticDataSkill HatDashSkillData;
    public StaticDataSkill UltSkillData;
    public StaticDataSkill ExecuteSkillData;
    public StaticDataSkill UseCan1SkillData;
    public StaticDataSkill UseCan2SkillData;
    public StaticDataSkill UseCan3SkillData;
    public StaticDataSkill UseCan4SkillData;

    /// <summary>
    /// Must equal the number of SkillSlot values, because those values index an array of this
    /// length.
    /// </summary>
    private const int SkillCount = 9;
    private HuangLaoBing _hlb;
    private List<RuntimeLogicSkill> _allAcquiredLogicList = new List<RuntimeLogicSkill>();
    private RuntimeLogicSkill[] _allSetupRuntimeLogicList;//这个因为会调整，直接列成数组
    private bool _hatOnHead;
    private float _lastDashDownTime;
    public bool HatOnHead => _hatOnHead;

    private HuangHat _hat;
    public HuangHat Hat => _hat;

    /// <summary>
    /// A missing hat (null or destroyed) means it is on the head: the slot gets the throw skill and
    /// the back-on-head event fires. A present hat is out in the world, so the slot gets the dash
    /// skill. Both were acquired in Setup, so this only rebinds.
    /// </summary>
    public void SetHat(HuangHat hatSpell)
    {
        _hatOnHead = !hatSpell;
        _hlb.HlbPresentation.ShowHat(_hatOnHead);

        _hat = hatSpell;

        var targetStaticDataSkill = _hatOnHead ? HatThrowSkillData : HatDashSkillData;
        SetupSkill(targetStaticDataSkill, SkillSlot.Hat);

        if (_hatOnHead)
        {
            EventChannelBus.Lib.OnHlbSkillHatBackHead.Trigger();
        }
    }

    public void Setup(HuangLaoBing hlb)
    {
        _hlb = hlb;
        _allSetupRuntimeLogicList = new RuntimeLogicSkill[SkillCount];

        // Every skill to be bound is acquired first, because SetupSkill finds logic by data Id in
        // the acquired list; the dash skill is acquired now but bound only once the hat leaves the
        // head.
        AcquireSkill(HatThrowSkillData);
        AcquireSkill(HatDashSkillData);
        AcquireSkill(UltSkillData);
        AcquireSkill(ExecuteSkillData);
        AcquireSkill(UseCan1SkillData);
        AcquireSkill(UseCan2SkillData);
        AcquireSkill(UseCan3SkillData);
        AcquireSkill(UseCan4SkillData);

        SetupSkill(HatThrowSkillData, SkillSlot.Hat);
        SetupSkill(UltSkillData, SkillSlot.Ult);
        SetupSkill(ExecuteSkillData, SkillSlot.Execute);
        SetupSkill(UseCan1SkillData, SkillSlot.Can1);
        SetupSkill(UseCan2SkillData, SkillSlot.Can2);
        SetupSkill(UseCan3SkillData, SkillSlot.Can3);
        SetupSkill(UseCan4SkillData, SkillSlot.Can4);
    }

    private void Awake()
    {
        _hatOnHead = true;
    }
    
    /// <summary>
    /// Returns at once if the general time scale is zero or the battle is not in its battle state.
    /// In the friend panel state, the Primary, Ult and Execute slots are skipped.
    /// </summary>
    public void TryRunSkill(bool isFriendPanelState)
    {
        if (!WbtTree.IsGeneralScaleNotZero())
        {
            return;
        }
        
        if (!BattleLogic.Instance.IsStateBattleState())
        {
            return;
        }

        for (var i = 0; i < _allSetupRuntimeLogicList.Length; i++)
        {
            var rl = _allSetupRuntimeLogicList[i];
            var slot = (SkillSlot)i;

            if (isFriendPanelState)
            {
                if (slot is SkillSlot.Primary or SkillSlot.Ult or SkillSlot.Execute)
                {
                    continue;
                }
            }

            bool keyDown;
            if (slot is SkillSlot.Execute)
            {
                // An enabled auto-execute perk counts the execute slot as pressed even without
                // input.
                if (HasAutoExecutePerk(out var autoExecute))
                {
                    keyDown = autoExecute.IsEnable || HyInputManager.GetSkillKey(slot, rl.GetKeyType);
                }
                else
                {
                    keyDown = HyInputManager.GetSkillKey(slot, rl.GetKeyType);
                }
            }
            else
            {
                keyDown = HyInputManager.GetSkillKey(slot, rl.GetKeyType);
            }

            if (keyDown)
            {
                // Only Secondary gets a cooldown bark and only Ult gets an empty-gauge bark, and
                // both end the scan. Every other failure moves on to the next slot.
                var checkResult = CheckReady(slot);
                if (checkResult == CheckReadyResult.Ready)
                {
                    // The cooldown starts before Activate. A Secondary activation also fires its
                    // event and returns, and other slots break, so one skill runs per call.
                    rl.StartCd();
                    rl.Activate();
                    //这里发生的同时使用其他不符合互斥要求的技能会导致严重的问题。
                    //所以这里同时执行到了这里只有1个会被处理
                    if (slot == SkillSlot.Secondary)
                    {
                        EventChannelBus.Lib.OnHlbSkillSecondary.Trigger();
                        return;
                    }

                    break;
                }
                else
                {
                    //因为cd中，播放提示聊天
                    if (checkResult == CheckReadyResult.Cooldown)
                    {
                        if (slot == SkillSlot.Secondary)
                        {
                            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_cd");
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    //气不够，播放提示聊天
                    if (checkResult == CheckReadyResult.NotEnoughGp)
                    {
                        if (slot == SkillSlot.Ult)
                        {
                            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_empty_ult");
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    //其他检查不通过，不播放提示那种
                }
            }
        }
    }
    
    /// <summary>
    /// Checks run in order and the first failure decides: cooldown, gauge cost, a running skill of
    /// the same mutex type (including this one), stun, the moment controller's idle state, then the
    /// skill's own condition.
    /// </summary>
    private CheckReadyResult CheckReady(SkillSlot skillSlot) {
        var rl = _allSetupRuntimeLogicList[(int)skillSlot];

        if (rl.CdTimer > 0) {
            return CheckReadyResult.Cooldown;
        }

        if (rl.Data.CostGp && !_hlb.CheckGpReady()) {
            return CheckReadyResult.NotEnoughGp;
        }

        if (CheckRunningMutex(rl.MutexType)) {
            return CheckReadyResult.OtherNotAllowed;
        }

        if (_hlb.IsInStunState() && !rl.RunInStunState) {
            return CheckReadyResult.OtherNotAllowed;
        }

        if (!MomentController.Instance.IsIdleState()) {
            return CheckReadyResult.OtherNotAllowed;
        }

        if (!rl.OnConditionCheck()) {
            return CheckReadyResult.SkillLogicNotAllowed;
        }
        
        return CheckReadyResult.Ready;
    }

    public void Tick(float deltaTime)
    {
        UpdateAllRuntimeLogic(deltaTime);
    }

    /// <summary>
    /// Iterates the acquired list, not the slot array, so unbound skills such as the hat dash still
    /// cool down and tick; the truthiness check skips destroyed entries.
    /// </summary>
    private void UpdateAllRuntimeLogic(float deltaTime)
    {
        foreach (var logicSkill in _allAcquiredLogicList)
        {
            if (logicSkill)
            {
                logicSkill.UpdateCdTimer(deltaTime);
                logicSkill.Tick(deltaTime);
            }
        }
    }

    /// <summary>
    /// Gives each Secondary-bound logic a cooldown step of 999, the same call Tick makes with the
    /// frame delta.
    /// </summary>
    public void ResetSaCd()
    {
        foreach (var rl in _allAcquiredLogicList)
        {
            if (rl.CurrentSkillSlot == SkillSlot.Secondary)
            {
                rl.UpdateCdTimer(999);
            }
        }
    }

    /// <summary>
    /// The old logic is removed, disposed and destroyed before the new one is acquired. If another
    /// acquired logic shares the new Id, SetupSkill binds the first match instead.
    /// </summary>
    public void ReplaceSkill(StaticDataSkill staticDataSkill, SkillSlot skillSlot)
    {
        WashOffSkill(skillSlot);

        AcquireSkill(staticDataSkill);
        SetupSkill(staticDataSkill, skillSlot);
    }

    private void AcquireSkill(StaticDataSkill staticDataSkill)
    {
        var monoScript = DataStoreSkill.GetRuntimeLogic(staticDataSkill);

        // Instantiate gives each acquisition its own copy of the logic, so state is not shared
        // between slots.
        var rl = Instantiate(monoScript);
        _allAcquiredLogicList.Add(rl);

        rl.Acquire(_hlb, staticDataSkill);
    }

    private void WashOffSkill(SkillSlot skillSlot)
    {
        var oldSkill = _allSetupRuntimeLogicList[(int)skillSlot];
        if (oldSkill)
        {
            _allAcquiredLogicList.Remove(oldSkill);
            oldSkill.Dispose();
            Destroy(oldSkill);
        }
    }

    /// <summary>
    /// Binds the first acquired logic whose data Id matches, tells it its slot, and fires a setup
    /// event carrying both. The skill must already have been acquired, since a miss is not handled.
    /// </summary>
    private void SetupSkill(StaticDataSkill staticDataSkill, SkillSlot skillSlot)
    {
        RuntimeLogicSkill rl = null;
        foreach (RuntimeLogicSkill logicSkill in _allAcquiredLogicList) {
            if (logicSkill.Data.Id == staticDataSkill.Id) {
                rl = logicSkill;
                break;
            }
        }

        _allSetupRuntimeLogicList[(int)skillSlot] = rl;
        rl.SetSkillSlot(skillSlot);

        EventChannelBus.Lib.OnHlbSetupSkill.AddPara("rl", rl).AddPara("slot", skillSlot).Trigger();
    }

    /// <summary>
    /// Aiming needs every acquired skill to allow it, while FixFace and IgnoreHurt return true as
    /// soon as any one skill asks.
    /// </summary>
    public bool CanAim()
    {
        foreach (RuntimeLogicSkill logicSkill in _allAcquiredLogicList) {
            if (!logicSkill.CanAim()) {
                return false;
            }
        }
        return true;
    }

    public bool FixFace()
    {
        foreach (RuntimeLogicSkill logicSkill in _allAcquiredLogicList)
        {
            if (logicSkill.FixFace())
            {
                return true;
            }
        }
        return false;
    }

    public RuntimeLogicSkill GetSkill(SkillSlot skillSlot)
    {
        return _allSetupRuntimeLogicList[(int)skillSlot];
    }

    public void GetStun()
    {
        foreach (RuntimeLogicSkill acquiredLogic in _allAcquiredLogicList)
        {
            acquiredLogic.GetStun();
        }
    }

    private bool CheckRunningMutex(RuntimeLogicSkill.MutexTypeEnum mutexType)
    {
        foreach (RuntimeLogicSkill acquiredLogic in _allAcquiredLogicList)
        {
            if (acquiredLogic.IsRunning() && acquiredLogic.MutexType == mutexType)
            {
                return true;
            }
        }
        return false;
    }

    public bool IgnoreHurt()
    {
        foreach (RuntimeLogicSkill rl in _allAcquiredLogicList)
        {
            if (rl.IgnoreHurt())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Subtracts each owned perk's value from 1; values 0.1, 0.15 and 0.05 give 0.7.
    /// </summary>
    public float SpecialCdMultiplier()
    {
        var mul = 1.0f;
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Renjian26, out var rl))
        {
            mul -= rl.FloatValue;
        }
        
        
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Renjian22, out rl))
        {
            mul -= rl.FloatValue;
        }
        
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Renjian25, out rl))
        {
            mul -= rl.FloatValue;
        }

        return mul;
    }

    /// <summary>
    /// Starts at 1 and multiplies by the perk's "CdMul" value when that perk is owned.
    /// </summary>
    public float PrimaryCdMultiplier()
    {
        var mul = 1.0f;
        if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.StartFsHaveZb, out var rl))
        {
            mul *= rl.GetValue("CdMul");
        }

        return mul;
    }

    /// <summary>
    /// Tier 3 is tried first, then 2, then 1, so rl holds the highest owned tier's logic.
    /// </summary>
    public static bool HasAutoExecutePerk(out RlCostumeExecute rl)
    {
        return PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Execute_3, out rl)
               || PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Execute_2,
                   out rl)
               || PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Costume_Execute_1,
                   out rl);
    }
}
