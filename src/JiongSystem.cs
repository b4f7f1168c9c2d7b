/*
 * Tracks a meter capped at MaxJiong and a hate counter, both driven by combat events. Damage
 * taken, Beg and positive manual changes raise the meter, while Donate, DropItem (by the perk's
 * price) and skill executions lower it. Every change to the meter goes through HandleJiongChanged,
 * which clamps values below the cap and, for each full MaxJiong reached, raises hate and queues
 * combat events; listeners then receive the number of overflows. Separately, enemy deaths and
 * hurts build up a chance of spawning a Jiong pickup, and that chance resets when a pickup spawns.
 */
using System;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class JiongSystem : MonoBehaviour
{
    public event Action<int> OnJiongPointChanged;
    public event Action OnBeg;
    public const float MinJiong = 0f;
    public const float MaxJiong = 100f;
    /// <summary>
    /// Kept within 0..MaxJiong after every HandleJiongChanged, and ClearAll sets it to 0.
    /// </summary>
    private float _currentJiongPoint = 0f;

    public float CurrentJiongPoint => _currentJiongPoint;
    private int _currentHate = 0;

    public int CurrentHate => _currentHate;

    public static JiongSystem Instance { get; private set; }

    public float SpawnJiongPickRatio => _spawnJiongPickRatio;

    /// <summary>
    /// The chance passed to RandomUtil.Check when a wave or guest enemy dies. It grows by 0.015 per
    /// wave enemy, 0.05 per guest enemy and 0.03 per hurt, and returns to 0 when a pickup spawns.
    /// </summary>
    private float _spawnJiongPickRatio;

    public const float HlbGotDamageToJiong = 0.005f;
    public const float CoinToJiongPoint = 1f;
    private const float IncreasePerWaveEnemy = 0.015f;
    private const float IncreasePerGuestEnemy = 0.05f;
    private const float IncreasePerHlbHurt = 0.03f;
    public const float ExecuteJiongAdd = 1f;

    private void Awake()
    {
        Instance = this;
        // OnHlbGotHurt has two listeners: this one moves the meter, and OnHlbHurt below raises the
        // pickup chance.
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(HlbGotDamage);
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDie);
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(OnHlbHurt);
        EventChannelBus.Lib.OnHlbSkillExecute.AddListener(OnHlbSkillExecute);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(HlbGotDamage);
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDie);
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(OnHlbHurt);
        EventChannelBus.Lib.OnHlbSkillExecute.RemoveListener(OnHlbSkillExecute);
    }

    private void OnHlbHurt(EventChannelSO eventChannelSO)
    {
        _spawnJiongPickRatio += IncreasePerHlbHurt;
    }

    public void Donate(int coinAmount)
    {
        // For example, 30 coins at a CoinToJiongPoint of 1 lower the meter by 30, and
        // HandleJiongChanged stops it at 0.
        _currentJiongPoint -= coinAmount * CoinToJiongPoint;
        int addHateCount = HandleJiongChanged();
        OnJiongPointChanged?.Invoke(addHateCount);
    }

    public void DropItem(StaticDataPerk perk)
    {
        ChangeJiongManually(-perk.Price);
    }

    private void OnEnemyDie(EventChannelSO eventChannelSO)
    {
        var instance = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();
        var spawn = false;
        if (instance.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WaveTribe)
        {
            _spawnJiongPickRatio += IncreasePerWaveEnemy;
            spawn = true;
        }
        else if (instance.WhoCreateType == EnemyManager.WhoCreateTypeEnum.GuestTribe)
        {
            _spawnJiongPickRatio += IncreasePerGuestEnemy;
            spawn = true;
        }
        else if (instance.WhoCreateType == EnemyManager.WhoCreateTypeEnum.WbTribe)
        {
            // This tribe always drops a pickup and leaves both spawn and the ratio unchanged, so
            // it never triggers the roll below.
            var perk = DataStorePick.GetPick(StaticDataPkPick.Jiong);
            PickSystem.Instance.SpawnPick(perk, instance.AcBase.EffectSocket.position);
        }

        // For example, after ten wave kills with no spawn, the ratio stands at 0.15 when it is
        // checked.
        if (spawn && RandomUtil.Check(_spawnJiongPickRatio))
        {
            _spawnJiongPickRatio = 0f;
            var perk = DataStorePick.GetPick(StaticDataPkPick.Jiong);
            PickSystem.Instance.SpawnPick(perk, instance.AcBase.EffectSocket.position);
        }
    }

    private void HlbGotDamage(EventChannelSO eventChannelSO)
    {
        var eventData = eventChannelSO.GetFirstParaValue<ALRARO.VeldaRia.HitHurtEventData>();
        // For example, 200 damage × 0.005 adds 1 point.
        float damageForJiong = eventData.Damage * HlbGotDamageToJiong;
        _currentJiongPoint += damageForJiong;
        int addHateCount = HandleJiongChanged();
        OnJiongPointChanged?.Invoke(addHateCount);
    }

    public void Beg(float np)
    {
        _currentJiongPoint += np;
        int addHateCount = HandleJiongChanged();
        OnJiongPointChanged?.Invoke(addHateCount);
        OnBeg?.Invoke();
    }

    //返回等价气量，按当前生命值比例计算
    public int PrizeToJiong(int prize)
    {
        // When any of the three coin perks is held, the prize is scaled by the HP ratio passed
        // through ClampRemap, and the int cast truncates the product. For example, a factor of
        // 0.55 turns a prize of 50 into 27.
        bool hasPerk = PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Coin_1) || PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Coin_2) ||
                       PerkSystem.Instance.HasPerk(StaticDataPkPerk.Costume_Coin_3);
        if (hasPerk)
        {
            var ratio01 = EvroVel.Tool.Utility.ClampRemap(
                BattleLogic.Instance.HuangLaoBing.AcHp.HpRatio01, 0f, 1f, 0.1f, 1f);
            return (int)(prize * ratio01);
        }

        return prize;
    }

    public void ChangeJiongManually(float deltaAmount)
    {
        _currentJiongPoint += deltaAmount;
        int addHateCount = HandleJiongChanged();
        OnJiongPointChanged?.Invoke(addHateCount);
    }

    public int GetHeroCountInTavern()
    {
        // Returns 3 when the check passes and 2 otherwise.
        if (!RandomUtil.Check(0.5f)) return 2;
        return 3;
    }

    public void StageStartBark()
    {
    }

    private int HandleJiongChanged()
    {
        if (_currentJiongPoint < MaxJiong)
        {
            // Below the cap, only the lower bound matters: for example, 10 − 30 clamps to 0, and
            // no overflow is reported.
            _currentJiongPoint = UnityEngine.Mathf.Clamp(_currentJiongPoint, 0f, MaxJiong);
            return 0;
        }

        int outCount = 0;
        // Each pass removes one MaxJiong, so 95 + 210 = 305 takes three passes, ends at 5, raises
        // hate by 3 and returns 3. Each pass queues up to min(hate, 3) events at hate levels 1..n,
        // so at hate 1 it queues one event at level 1, and at hate 4 or more it queues three
        // events at levels 1, 2 and 3.
        while (_currentJiongPoint >= MaxJiong)
        {
            _currentHate++;
            _currentJiongPoint -= MaxJiong;
            var newCount = UnityEngine.Mathf.Min(_currentHate, 3);
            for (int i = 0; i < newCount; i++)
            {
                var newEvent = PullEvent(i + 1, out var lifeTime);
                if (newEvent)
                {
                    CombatEventSystem.Instance.PrepareNewEvent(newEvent, lifeTime);
                }
            }

            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_hate_out");
            outCount++;
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_SPRING);
        }

        return outCount;
    }

    private void OnHlbSkillExecute(EventChannelSO eventChannelSO)
    {
        // A skill execution lowers the meter by ExecuteJiongAdd.
        _currentJiongPoint -= ExecuteJiongAdd;
        int addHateCount = HandleJiongChanged();
        OnJiongPointChanged?.Invoke(addHateCount);
    }

    public void ClearAll()
    {
        // Hate and the pickup chance are kept, and only the meter resets.
        _currentJiongPoint = 0f;
        OnJiongPointChanged?.Invoke(0);
    }

    public void ForceSetHate(int hate)
    {
        // The meter is left as it is, but the new hate value changes how many events the next
        // overflow queues.
        _currentHate = hate;
        OnJiongPointChanged?.Invoke(0);
    }

    /// <summary>
    /// Null when no Jiong event can happen at the given hate level; the ordering by random value
    /// shuffles candidates.
    /// </summary>
    private StaticDataCombatEvent PullEvent(int hateLevel, out int lifeTime)
    {
        var evt = DataStoreCombatEvent.AllEvents
            .Where(evt => evt.EventType == StaticDataCombatEvent.CombatEventType.Jiong)
            .Where(evt => CombatEventSystem.Instance.CanHappen(evt, hateLevel))
            .OrderBy(_ => UnityEngine.Random.value)
            .FirstOrDefault();
        // lifeTime is 0 whenever no event is found.
        lifeTime = evt ? evt.GetLifeTime(hateLevel) : 0;
        return evt;
    }
}
