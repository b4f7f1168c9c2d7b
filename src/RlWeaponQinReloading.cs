/*
 * Keeps the qin's qi meter, which the qin primary skill spends. Each buff tick rebuilds the
 * maximum from DefaultMaxQi plus the "Qi" values of three perks. While neither the primary nor the
 * secondary skill runs, qi refills at a per-second rate that three perks and a down-state bonus
 * raise. ExtraQi is a separate, uncapped pool that the qin primary skill also empties when it
 * fires.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlWeaponQinReloading : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler, IBuffTickHandler
{
    /// <summary>
    /// 默认最大战意值
    /// </summary>
    public float DefaultMaxQi = 20;
    /// <summary>
    /// 当前最大战意值
    /// </summary>
    private float _currentMaxQi = 0.01f;
    /// <summary>
    /// 战意值恢复速度
    /// </summary>
    public float DefaultQiRecoverSpeed = 6;

    public float CurrentMaxQi => _currentMaxQi;

    private float _currentQi = 0;

    public float CurrentQi
    {
        get => _currentQi;
        set => _currentQi = value;
    }

    public float ExtraQi { get; set; } = 0;

    private HuangLaoBing _hlb;
    private RuntimeLogicSkill _baseSkill;
    private RuntimeLogicSkill _specialSkill;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _currentQi = 0;
        _hlb = instance.Subject.GetComponent<HuangLaoBing>();
        _baseSkill = _hlb.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Primary);
        _specialSkill = _hlb.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Secondary);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        _currentMaxQi = DefaultMaxQi;
        // 创作欲望
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax1, out RlMultiFloat max1))
        {
            _currentMaxQi += max1.GetValue("Qi");
        }
        // 理法和谐
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax2, out RlMultiFloat max2))
        {
            _currentMaxQi += max2.GetValue("Qi");
        }
        // Chat GPT 小子
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax3, out RlMultiFloat max3))
        {
            _currentMaxQi += max3.GetValue("Qi");
        }

        if (!_baseSkill.IsRunning() && !_specialSkill.IsRunning())
        {
            RecoverQi(deltaTime * CurrentSpeed());
        }
    }

    /// <summary>
    /// The argument is an amount of qi already scaled by the speed, not a time. Qi is capped at the
    /// current maximum.
    /// </summary>
    private void RecoverQi(float deltaTime)
    {
        _currentQi += deltaTime;
        if (_currentQi > _currentMaxQi)
        {
            _currentQi = _currentMaxQi;
        }
    }

    /// <summary>
    /// The bonuses add to a factor that starts at 1. For example, perk speeds of 0.5 and a down
    /// bonus of 0.5 give 6 × 2 = 12 qi per second. The first down-state perk is preferred because
    /// of short-circuiting.
    /// </summary>
    private float CurrentSpeed()
    {
        float speed = DefaultQiRecoverSpeed;
        float factor = 1;
        // 创作欲望
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax1, out RlMultiFloat factor1))
        {
            factor += factor1.GetValue("Speed");
        }
        // 理法和谐
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax2, out RlMultiFloat factor2))
        {
            factor += factor2.GetValue("Speed");
        }
        // Chat GPT 小子
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinMax3, out RlMultiFloat factor3))
        {
            factor += factor3.GetValue("Speed");
        }

        if (_hlb.IsInDownState())
        {
            // 杯中天
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinBonusInDown2, out RlSimpleFloat bonus) ||
                PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QinBonusInDown1, out bonus))
            {
                factor += bonus.FloatValue;
            }
        }

        return speed * factor;
    }
}
