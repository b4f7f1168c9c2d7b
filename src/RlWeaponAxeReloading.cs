/*
 * Keeps the axe's qi meter. Each buff tick recomputes the maximum as DefaultMaxQi scaled by a perk
 * factor, and refills qi over time while the secondary skill is not running. Melee hits add a
 * perk-boosted amount, and ChangeQi keeps qi within zero and the current maximum. OnBuffCreate
 * resets qi and looks up the holder's primary and secondary skills.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlWeaponAxeReloading : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler, IBuffTickHandler
{
    /// <summary>
    /// 默认最大战意值
    /// </summary>
    public float DefaultMaxQi = 80;
    /// <summary>
    /// 当前最大战意值
    /// </summary>
    private float _maxQi = 0.01f;
    /// <summary>
    /// 战意值恢复速度
    /// </summary>
    public float DefaultQiRecoverSpeed = 2;

    /// <summary>
    /// 每次命中恢复的战意值
    /// </summary>
    public float AddPerHit = 10;

    public float MaxQi => _maxQi;

    public float CurrentQi => _currentQi;

    private float _currentQi = 0;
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

    /// <summary>
    /// The perk's "Max" value is a fraction added to a base of 1. For example, 0.25 gives 80 × 1.25
    /// = 100.
    /// </summary>
    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        var maxQiFactor = 1f;
        // 武器反射弧
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.ReflectionArc, out RlMultiFloat reflectionArc))
        {
            maxQiFactor += reflectionArc.GetValue("Max");
        }
        _maxQi = DefaultMaxQi * maxQiFactor;
        if (!_specialSkill.IsRunning())
        {
            // Refilling pauses while the secondary skill runs.
            RecoverQi(deltaTime);
        }
    }

    /// <summary>
    /// The rate is per second: 2 plus the perk's "Speed". Any value above the maximum, including
    /// one left over after the maximum shrank, is cut back to it.
    /// </summary>
    private void RecoverQi(float deltaTime)
    {
        var speed = DefaultQiRecoverSpeed;
        // 武器反射弧
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.ReflectionArc, out RlMultiFloat reflectionArc))
        {
            speed += reflectionArc.GetValue("Speed");
        }
        _currentQi += deltaTime * speed;
        if (_currentQi > _maxQi)
        {
            _currentQi = _maxQi;
        }
    }

    public void ChangeQi(float delta)
    {
        _currentQi += delta;
        _currentQi = Mathf.Clamp(_currentQi, 0, _maxQi);
    }

    /// <summary>
    /// The two perk multipliers stack. For example, 10 × 1.2 × 1.2 = 14.4 qi per hit when both
    /// perks are worth 0.2.
    /// </summary>
    public void MeleeHit()
    {
        var delta = AddPerHit;
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.AxeAttackAddQi2R, out RlSimpleFloat axeAttackAdd2R))
        {
            delta *= 1 + axeAttackAdd2R.FloatValue;
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.AxeAttackAddQi9R, out RlSimpleFloat axeAttackAdd9R))
        {
            delta *= 1 + axeAttackAdd9R.FloatValue;
        }
        ChangeQi(delta);
    }
}
