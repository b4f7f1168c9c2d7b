/*
 * Manages the cannon's shell count. It starts full when the buff is created and reloads one shell
 * at a time only while neither the primary nor the secondary skill runs. A timer fills at the
 * reload speed, and each time it reaches 1 a shell is added. A perk raises the capacity, and other
 * perks multiply the reload speed while the holder is down.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlWeaponCannonReloading : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler, IBuffTickHandler
{
    public int DefaultMaxShellCount = 2;
    public float DefaultReloadSpeed = 1;
    private int _currentShellCount;
    public int CurrentShellCount
    {
        get => _currentShellCount;
        set => _currentShellCount = value;
    }

    private int _reloadSpeed;

    private float _reloadShellTimer;

    public float ReloadShellTimer => _reloadShellTimer;

    private HuangLaoBing _hlb;
    private RuntimeLogicSkill _baseSkill;
    private RuntimeLogicSkill _specialSkill;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _currentShellCount = CurrentMaxShellCount();
        _hlb = instance.Subject.GetComponent<HuangLaoBing>();
        _baseSkill = _hlb.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Primary);
        _specialSkill = _hlb.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Secondary);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        if (!_baseSkill.IsRunning() && !_specialSkill.IsRunning())
        {
            ReloadLogic(deltaTime);
        }
    }

    /// <summary>
    /// At speed 1 a shell takes one second, and at speed 2 it takes half a second. Reaching 1
    /// resets the timer to 0, so any overshoot is dropped. While full, the timer is held at 0, so a
    /// new reload always starts from empty progress.
    /// </summary>
    private void ReloadLogic(float deltaTime)
    {
        if (_currentShellCount < CurrentMaxShellCount())
        {
            _reloadShellTimer += deltaTime * CurrentReloadSpeed();
            if (_reloadShellTimer >= 1)
            {
                _reloadShellTimer = 0;
                _currentShellCount++;
            }
        }
        else
        {
            _reloadShellTimer = 0;
        }
    }

    /// <summary>
    /// The capacity is the default plus the perk's integer value. For example, 2 + 1 = 3.
    /// </summary>
    public int CurrentMaxShellCount()
    {
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.CannonReloadCapacityUp, out RlSimpleInt addOnePerk))
        {
            return DefaultMaxShellCount + addOnePerk.IntValue;
        }

        return DefaultMaxShellCount;
    }

    /// <summary>
    /// The bonus applies only in the down state. The first perk is checked before the second
    /// because of short-circuiting, and its value multiplies the default speed.
    /// </summary>
    private float CurrentReloadSpeed()
    {
        if (_hlb.IsInDownState())
        {
            if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.CannonReloadSpeedUp2, out RlSimpleFloat upSpeed) ||
                PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.CannonReloadSpeedUp1, out upSpeed))
            {
                return DefaultReloadSpeed * upSpeed.FloatValue;
            }
        }
        return DefaultReloadSpeed;
    }
}
