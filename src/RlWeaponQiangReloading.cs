/*
 * Keeps the spear's qi meter. Each buff tick rebuilds the maximum from DefaultMaxQi plus two perk
 * bonuses, then refills qi while the primary skill is not in its active state. The refill rate is
 * scaled by a perk multiplier. RecoverQi is public and caps qi at the current maximum.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlWeaponQiangReloading : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler, IBuffTickHandler
{
    private const float QiRecoverSpeed = 1;

    private float _currentQi;

    /// <summary>
    /// 默认战意最大值
    /// </summary>
    public float DefaultMaxQi = 2;

    /// <summary>
    /// Placeholder maximum that holds until the first tick computes the real one.
    /// </summary>
    private float _currentMaxQi = 0.01f;


    private HuangLaoBing _hlb;
    private RlSkill_QiangShoot _baseSkill;

    public float CurrentMaxQi => _currentMaxQi;

    public float CurrentQi
    {
        get => _currentQi;
        set => _currentQi = value;
    }

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _currentQi = 0;
        _hlb = instance.Subject.GetComponent<HuangLaoBing>();
        _baseSkill = (RlSkill_QiangShoot)_hlb.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Primary);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
    }

    /// <summary>
    /// Both perk bonuses are whole numbers, and the second is truncated. For example, 2 + 1 +
    /// (int)1.7 = 4.
    /// </summary>
    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        _currentMaxQi = DefaultMaxQi;
        // 枪·一锤定音
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QiangMaxQiUp, out RlSimpleInt qiangMaxQiUp))
        {
            _currentMaxQi += qiangMaxQiUp.IntValue;
        }
        // 枪·通通有奖
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QiangTongTong, out RlMultiFloat qiangTongTong))
        {
            _currentMaxQi += (int)qiangTongTong.GetValue("TongTong");
        }
        TickQi(deltaTime);
    }

    /// <summary>
    /// The refill is deltaTime multiplied by a factor that the perk's "Speed" value scales. For
    /// example, ×1.5 gives 1.5 qi per second. It is paused while the primary skill is active.
    /// </summary>
    private void TickQi(float deltaTime)
    {
        float factor = 1;
        // 枪·盾攻回复
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.QiangRecover, out RlMultiFloat recover))
        {
            factor *= recover.GetValue("Speed");
        }
        if (!_baseSkill.IsActiveState())
        {
            RecoverQi(deltaTime * factor);
        }
    }

    public void RecoverQi(float delta)
    {
        _currentQi += delta;
        if (_currentQi > CurrentMaxQi)
        {
            _currentQi = CurrentMaxQi;
        }
    }
}
