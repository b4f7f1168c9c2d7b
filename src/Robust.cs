/*
 * Small MonoBehaviour steps that are wired together, many through an Execute method, some also
 * with Undo, Check or a Next event. Others implement quest condition, quest reward, perk, buff or
 * pick interfaces. Inputs arrive through FlowInput2 fields read with Pull. Results pass on either
 * by invoking a UnityEvent such as Next or Output, or by writing into shared singletons such as
 * PerkSystem, AttributeSystem, ElementSystem, CombatEventSystem, StatisticManager and BattleLogic.
 * Components with Undo reverse what their own Execute applied, so Undo follows Execute.
 * RlRemoveCombatEvent caches its targets in Check, so its Check must run before its Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using Cinemachine;
using HutongGames.PlayMaker;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;
using Event = AK.Wwise.Event;
using Random = UnityEngine.Random;

public class RlMj : MonoBehaviour
{
    /// <summary>
    /// Chooses the actor types this object's ActorComponentHit can strike. If either the
    /// Cannon_Fdmj or Cannon_Zbmj perk is held, the list leaves out ActorType.Hlb. Otherwise Hlb is
    /// added in front of the same five other types.
    /// </summary>
    public void OnCreateExplosion()
    {
        var a = GetComponent<ActorComponentHit>();
        if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Cannon_Fdmj) || PerkSystem.Instance.HasPerk(StaticDataPkPerk.Cannon_Zbmj))
        {
            a.SetTargetActorType(ActorType.Enemy, ActorType.Collectable, ActorType.Prop, ActorType.HlbSpell, ActorType.EnemySpell);
        }
        else
        {
            a.SetTargetActorType(ActorType.Hlb, ActorType.Enemy, ActorType.Collectable, ActorType.Prop, ActorType.HlbSpell, ActorType.EnemySpell);
        }
    }
}

public class RlModifyAttribute : MonoBehaviour
{
    /// <summary>
    /// Used as the modifier key only when FixedModifierKey is set; otherwise Execute generates a
    /// fresh GUID on each call.
    /// </summary>
    public string ModifierKey = "NotSet";
    public bool FixedModifierKey;

    [FormerlySerializedAs("ValueFrom")]
    public FlowInput2<int> ValueSource;

    public StaticDataAttribute[] AttributesToBeModify;
    /// <summary>
    /// Holds only the key from the latest Execute, and Undo removes modifiers under that key alone.
    /// </summary>
    private string _modifierKey;

    public void Execute()
    {
        // With a fixed key, repeated Execute calls reuse one modifier key on each attribute.
        // Without it, every call uses a new GUID key.
        _modifierKey = FixedModifierKey ? ModifierKey : Guid.NewGuid().ToString();

        // Pulled once per Execute, and the same value goes to every listed attribute.
        var value = ValueSource.Pull();

        foreach (var atb in AttributesToBeModify)
        {
            AttributeSystem.Instance.GetInstance(atb).SetModifier(_modifierKey, value);
        }
    }

    public void Undo()
    {
        // The key is null only before the first Execute, so an early Undo does nothing.
        if (_modifierKey == null)
            return;
        foreach (var atb in AttributesToBeModify)
        {
            AttributeSystem.Instance.GetInstance(atb).RemoveModifier(_modifierKey);
        }
    }
}


public class RlModifyElementLevel : MonoBehaviour
{
    public StaticDataElement[] ElementsToBeModify;
    public int DeltaLevel;

    public void Execute()
    {
        // Adds DeltaLevel to each listed element. Undo passes -DeltaLevel to the same elements, so
        // an Execute/Undo pair cancels the two deltas.
        foreach (var ed in ElementsToBeModify)
        {
            ElementSystem.Instance.AlterLevel(ed, DeltaLevel);
        }
    }

    public void Undo()
    {
        foreach (var ed in ElementsToBeModify)
        {
            ElementSystem.Instance.AlterLevel(ed, -DeltaLevel);
        }
    }
}

public class RlModifyForeheadDamage : MonoBehaviour
{
    public ForeheadController ModifyTarget;
    public float MultiplyAmount = 1;

    public int AddAmount;


    public void Execute()
    {
        // Scales, then offsets, then floors. With ActualDamage 10, MultiplyAmount 1.25 and
        // AddAmount 2 this is 12.5 + 2 = 14.5, stored as 14.
        ModifyTarget.ActualDamage = Mathf.FloorToInt(ModifyTarget.ActualDamage * MultiplyAmount + AddAmount);
    }
}


public class RlMultiFloat : MonoBehaviour
{
    [Serializable]
    public class Wrapper
    {
        public string Key = "";
        public float FloatValue = 1;
    }

    public Wrapper[] All;

    private Dictionary<string, float> _dic;

    /// <summary>
    /// Builds the lookup once on Awake. Dictionary.Add throws on a repeated key, so each Key in All
    /// must be unique.
    /// </summary>
    private void Awake()
    {
        _dic = new Dictionary<string, float>();
        foreach (var wrapper in All)
        {
            _dic.Add(wrapper.Key, wrapper.FloatValue);
        }
    }

    public float GetValue(string key)
    {
        // The indexer throws KeyNotFoundException for a key not present in All.
        return _dic[key];
    }
}

public class RlOnUseSbzh : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent Next;

    private void Awake()
    {
        // The listener is registered for the component's whole lifetime. OnDestroy removes it so
        // the channel keeps no reference to a destroyed object.
        EventChannelBus.Lib.OnHlbSkillCan.AddListener(OnHlbSkillCan);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbSkillCan.RemoveListener(OnHlbSkillCan);
    }

    private void OnHlbSkillCan(EventChannelSO obj)
    {
        // Reacts only when the first event parameter is the Can_Sbzh perk; other perks are
        // ignored.
        if (obj.GetFirstParaValue<StaticDataPerk>().Id == StaticDataPkPerk.Can_Sbzh)
        {
            Next.Invoke();
        }
    }
}

public class RlOpenStorePageInBrowser : MonoBehaviour
{
    public void Execute()
    {
        HySteamHelper.OpenStorePageInBrowser();
    }
}


public class RlOverrideBowData : MonoBehaviour
{
    public RlSkill_BowShoot Skill;

    public BowDataStruct NewBowData;


    private Guid _overrideId;

    public void Execute()
    {
    }

    public void Undo()
    {
    }
}

public class RlPerkDamageModification : MonoBehaviour, IPerkAcquireHandler, IPerkRemoveHandler
{
    public EnemyTagEnumMask EnemyTagMask = EnemyTagEnumMask.All;

    public float DamageMultiplier = 1;

    public DamageTypeMask DamageTypeMask = global::DamageTypeMask.Weapon;
    public bool OnlyForSaiyan = false;


    /// <summary>
    /// Acquiring the perk subscribes to the enemy pre-damage event, and removing the perk
    /// unsubscribes, so the scaling is active only while the perk is held.
    /// </summary>
    public void OnAcquirePerk()
    {
        EventChannelBus.Lib.OnEnemyGotDamageBefore.AddListener(OnModifyDamage);
    }

    public void OnRemovePerk()
    {
        EventChannelBus.Lib.OnEnemyGotDamageBefore.RemoveListener(OnModifyDamage);
    }

    /// <summary>
    /// Filters in order before scaling. The receiver must accept damage, the damage type must match
    /// DamageTypeMask, the hurt actor must carry ActorComponentEnemy, and its data must pass
    /// EnemyTagMask.
    /// </summary>
    private void OnModifyDamage(EventChannelSO eventChannelSO)
    {
        var eventData = eventChannelSO.GetFirstParaValue<HitHurtEventData>();
        if (!eventData.Receiver.ReceiveDamage)
            return;
        if (!DamageTypeMaskTool.Check(eventData.DamageType, DamageTypeMask))
            return;
        ActorComponentEnemy enemyAc = eventData.Receiver.AcHurt.GetComponent<ActorComponentEnemy>();
        if (!enemyAc)
        {
            return;
        }

        if (!EnemyTagTool.Check(enemyAc.EnemyData, EnemyTagMask))
            return;


        // Applies the multiplier only to the part of the expected damage covered by the target's
        // CurrentSaiyanPoint; damage past that keeps its original rate. Example: Damage 100,
        // multiplier 2, Saiyan 50. Expected 200 is not below 50, so real = (200 - 50) / 2 + 50 =
        // 125, giving a total multiplier of 1.25. With Saiyan 300, the full 200 is kept.
        if (OnlyForSaiyan)
        {
            var ev = eventData.Receiver.AcHurt.GetComponent<ActorComponentHp>();
            var originDamage = eventData.Damage;
            //期望数
            var expectedDamage = (int)(eventData.Damage * DamageMultiplier);
            var realDamage = 0;
            if (ev.CurrentSaiyanPoint > expectedDamage)
            {
                realDamage = expectedDamage;
            }
            else
            {
                realDamage = (int)((expectedDamage - ev.CurrentSaiyanPoint) / DamageMultiplier) + ev.CurrentSaiyanPoint;
            }

            // Turned back into a ratio because ModifyDamage takes a multiplier. The 1f forces
            // float division.
            var totalMultiplier = 1f * realDamage / originDamage;
            eventData.ModifyDamage(totalMultiplier);
        }
        else
        {
            eventData.ModifyDamage(DamageMultiplier);
        }
    }
}

public class RlPerkValueStore : MonoBehaviour
{
    [Serializable]
    public class PerkValue
    {
        public string Key;
        public bool IsPercentage;
        public int Value;
        public Color Color = Color.red;
        /// <summary>
        /// Value is an integer fixed-point number divided by this scale in GetFloat and BuildDesc,
        /// so Value 15 with scale 100 reads as 0.15.
        /// </summary>
        public int FixedPointScale = 1;
    }

    public string DescTemplate;
    public PerkValue[] Values;

    private readonly Dictionary<string, PerkValue> _valueByKey = new Dictionary<string, PerkValue>();

    private void Awake()
    {
        // A null or empty Key is stored as "Null". Indexer assignment means a repeated key
        // overwrites the earlier entry, so the last one wins.
        foreach (var vo in Values)
        {
            var key = string.IsNullOrEmpty(vo.Key) ? "Null" : vo.Key;
            _valueByKey[key] = vo;
        }
    }

    /// <summary>
    /// Returns the raw, unscaled Value, or 0 when the lookup fails.
    /// </summary>
    public int GetInt(string key = null)
    {
        if (TryGetVo(key, out var vo))
            return vo.Value;
        return 0;
    }

    public float GetFloat(string key = null)
    {
        if (TryGetVo(key, out var vo))
            return 1f * vo.Value / vo.FixedPointScale;
        return 0;
    }

    /// <summary>
    /// Logs an error and fails when the store is empty or the key is absent. A null key takes the
    /// first entry of the dictionary's Values, which is unambiguous only when a single value is
    /// configured.
    /// </summary>
    private bool TryGetVo(string key, out PerkValue vo)
    {
        vo = null;
        if (_valueByKey.Count == 0)
        {
            Debug.LogError("value store 没有配置好");
            return false;
        }

        if (key == null)
        {
            vo = _valueByKey.Values.First();
        }
        else if (!_valueByKey.TryGetValue(key, out vo))
        {
            Debug.LogError($"找不到 key: {key}");
            return false;
        }

        return true;
    }


    /// <summary>
    /// Formats each entry in Values order as bold text in its colour, then fills DescTemplate
    /// positionally as {0}, {1} and so on. A scale of 1 prints the raw integer and ignores
    /// IsPercentage. Any other scale prints the scaled float, multiplied by 100 and followed by %
    /// when IsPercentage is set.
    /// </summary>
    public string BuildDesc()
    {
        var args = Values.Select(vo =>
        {
            var template = "<color=#" + ColorUtility.ToHtmlStringRGB(vo.Color) + "><b>{0}</b></color>";
            // FixedPointScale is an int, so this amounts to an equality test against 1.
            if (Math.Abs(vo.FixedPointScale - 1) < Mathf.Epsilon)
            {
                return string.Format(template, vo.Value);
            }
            else
            {
                var f = 1f * vo.Value / vo.FixedPointScale;
                if (vo.IsPercentage)
                {
                    return string.Format(template, string.Format("{0}%", f * 100));
                }
                else
                {
                    return string.Format(template, f);
                }
            }
        }).Cast<object>().ToArray();
        return string.Format(DescTemplate, args);
    }
}

public class RlPlayMakerEvent : MonoBehaviour
{
    public PlayMakerFSM Sender;
    public FsmEventTarget SendTo = FsmEventTarget.Self;
    public string EventName;

    public void Execute()
    {
        // The event named EventName goes out through the Sender FSM and is routed by SendTo, which
        // defaults to the sender itself.
        Sender.Fsm.Event(SendTo, EventName);
    }
}

public class RlPoopFilter : MonoBehaviour
{
    public FlowInput2<ActorComponentBase> Source;
    public UnityEngine.Events.UnityEvent Next;

    public void Check()
    {
        // Next fires only when the pulled actor carries a DeathPoop component. The discard means
        // the component itself is not used.
        if (Source.Pull().TryGetComponent<DeathPoop>(out var _))
        {
            Next.Invoke();
        }
    }
}

public class RlPostAudioEvent : MonoBehaviour
{
    public Event EventToBePost;
    public bool Global;

    public void DoPostAudioEvent()
    {
        // Global posts without a game object. Otherwise the event is posted on this gameObject.
        if (Global)
            HyAudio.PostEventGlobal(EventToBePost);
        else
            HyAudio.PostEvent(EventToBePost, gameObject);
    }
}

public class RlPrepareCombatEvent : MonoBehaviour
{
    public StaticDataCombatEvent CombatEvent;

    public void Execute()
    {
        // Uses the combat event's first available lifetime for the prepared event.
        int lifeTime = CombatEvent.GetFirstAvailableLifeTime();
        CombatEventSystem.Instance.PrepareNewEvent(CombatEvent, lifeTime);
    }
}

public class RlPrepareRandomCombatEvent : MonoBehaviour
{
    public StaticDataCombatEvent[] CombatEvent;
    public int Count = 1;

    public bool EnableOverrideLifeTime;
    public int OverrideLifeTime = 1;

    public void Execute()
    {
        // Shuffles by sorting on a random key and takes up to Count entries. If Count exceeds the
        // array length, every event is prepared once. A combat event listed twice in the array can
        // be picked twice.
        foreach (var ev in CombatEvent.OrderBy(_ => Random.value).Take(Count))
        {
            int lifeTime = ev.GetFirstAvailableLifeTime();
            // GetFirstAvailableLifeTime is still called, but its result is replaced when the
            // override is enabled.
            if (EnableOverrideLifeTime)
            {
                lifeTime = OverrideLifeTime;
            }

            CombatEventSystem.Instance.PrepareNewEvent(ev, lifeTime);
        }
    }
}

public class RlPyapzz : MonoBehaviour
{
    public float CriticalRate = 0.2f;

    public float CriticalDamageMultiplier = 1.5f;

    public FlowInput2<HitHurtEventData> EventData;

    public void Execute()
    {
        // Needs the Cannon_Pyapzz perk. With it, CriticalRate is the chance passed to
        // RandomUtil.Check.
        if (!PerkSystem.Instance.HasPerk(StaticDataPkPerk.Cannon_Pyapzz))
            return;
        var e = EventData.Pull();
        if (RandomUtil.Check(CriticalRate))
        {
            // A critical hit is flagged and the damage is scaled and floored, with the damage type
            // unchanged: 33 at 1.5 becomes floor(49.5) = 49.
            e.SetCritical(true);
            var newValue = Mathf.FloorToInt(e.Damage * CriticalDamageMultiplier);
            e.SetDamage(newValue, e.DamageType);
        }
    }
}

public class RlQiangXhzt : MonoBehaviour
{
    public void Execute()
    {
        // Does nothing when buff 49 is absent.
        if (!BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic<RlWeaponQiangReloading>(StaticDataPkBuff.WeaponQiangReloading, out var logic))
            return;
        // Refills the current Qi to its current maximum.
        logic.CurrentQi = logic.CurrentMaxQi;
    }
}

public class RlQinXhzt : MonoBehaviour
{
    public void Execute()
    {
        if (!BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic<RlWeaponQinReloading>(StaticDataPkBuff.WeaponQinReloading, out var logic))
            return;
        // Sets ExtraQi to half the current maximum using float division, so a maximum of 7 gives
        // 3.5.
        logic.ExtraQi = logic.CurrentMaxQi / 2f;
    }
}

public class RlQuestRequireAcquirePerk : MonoBehaviour, IQuestCondition
{
    public StaticDataPerk Target;
    public int RequireAcquireCount = 1;

    /// <summary>
    /// Fulfilled once the recorded acquire count for Target reaches RequireAcquireCount.
    /// GetProgress exposes that raw count.
    /// </summary>
    public bool IsFulfill()
    {
        return GetProgress() >= RequireAcquireCount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeAcquirePerk>().GetPerkAcquireCount(Target);
    }
}

public class RlQuestRequireBing : MonoBehaviour, IQuestCondition
{
    /// <summary>
    /// Progress is LongBarSystem's running total of Bing, compared against RequireTotalAmount,
    /// which defaults to 0.
    /// </summary>
    public bool IsFulfill()
    {
        return GetProgress() >= RequireTotalAmount;
    }

    public int GetProgress()
    {
        return LongBarSystem.Instance.TotalBingAmount;
    }

    public int RequireTotalAmount;
}

public class RlQuestRequireConsumeFood : MonoBehaviour, IQuestCondition
{
    public StaticDataPick Target;
    public int RequireConsumeCount = 1;

    public bool IsFulfill()
    {
        return GetProgress() >= RequireConsumeCount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeAcquireFood>().GetFoodAcquireCount(Target);
    }
}

public class RlQuestRequireEnterStage : MonoBehaviour, IQuestCondition
{
    public int RequireEnterCount;

    public bool IsFulfill()
    {
        return GetProgress() >= RequireEnterCount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeEnterStage>().GetEnterStageCount();
    }
}

public class RlQuestRequireHlbGotHurt : MonoBehaviour, IQuestCondition
{
    public int RequireHurtCount = 0;

    /// <summary>
    /// With the default of 0, the condition holds from the start unless the count is negative.
    /// </summary>
    public bool IsFulfill()
    {
        return GetProgress() >= RequireHurtCount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeHlbHurt>().GetHlbHurtCount();
    }
}

public class RlQuestRequireHlbStomp : MonoBehaviour, IQuestCondition
{
    public int RequireStompCount;

    public bool IsFulfill()
    {
        return GetProgress() >= RequireStompCount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeHlbStomp>().GetHlbStompCount();
    }
}

public class RlQuestRequirePerkMatch : MonoBehaviour, IQuestCondition
{
    public FlowInput2<StaticDataPerk> PerkSource;
    public StaticDataPerk CompareTo;

    public bool IsFulfill()
    {
        // Fulfilled when the pulled perk equals CompareTo by ==. GetProgress has no count to
        // report and returns 0.
        return PerkSource.Pull() == CompareTo;
    }

    public int GetProgress()
    {
        return 0;
    }
}

public class RlQuestRequireProgress : MonoBehaviour, IQuestCondition
{
    public int RequireLevel;

    public bool IsFulfill()
    {
        return GetProgress() >= RequireLevel;
    }

    public int GetProgress()
    {
        return ProgressSystem.Instance.Level;
    }
}

public class RlQuestRequireStatisticKillEnemy : MonoBehaviour, IQuestCondition
{
    public StaticDataEnemy Target;
    public int RequireKillAmount = 1;

    public bool IsFulfill()
    {
        return GetProgress() >= RequireKillAmount;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(Target);
    }
}

public class RlQuestRequireStatisticKillEnemyV2 : MonoBehaviour, IQuestCondition
{
    [Serializable]
    public class Wrapper
    {
        public StaticDataEnemy Target;
        public int RequireKillAmount = 1;
    }

    public Wrapper[] AllWrapper;

    /// <summary>
    /// Every wrapper must reach its own kill amount. An empty AllWrapper counts as fulfilled
    /// because All returns true on no elements.
    /// </summary>
    public bool IsFulfill()
    {
        return AllWrapper.All(wrapper =>
        {
            return StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>()
                .GetEnemyKillCount(wrapper.Target) >=
                   wrapper.RequireKillAmount;
        });
    }

    public int GetProgress()
    {
        return 0;
    }
}

public class RlQuestRequireStatisticValueAllGreaterEqualThan : MonoBehaviour, IQuestCondition
{
    public string[] Schemas;
    public int GreaterEqualThan;

    /// <summary>
    /// Progress counts the schemas whose statistic meets the threshold, so this holds only when all
    /// of them do. An empty Schemas array holds at once.
    /// </summary>
    public bool IsFulfill()
    {
        return GetProgress() >= Schemas.Length;
    }

    public int GetProgress()
    {
        // Each schema name goes through StatisticManager.GetValue. Example: values 5, 2 and 9 with
        // threshold 4 give progress 2 of 3, so the condition is not fulfilled.
        return Schemas.Select(StatisticManager.Instance.GetValue).Count(value => value >= GreaterEqualThan);
    }
}

public class RlQuestRequireStatisticValueGreaterEqualThan : MonoBehaviour, IQuestCondition
{
    public string Schema;
    public int GreaterEqualThan;

    public bool IsFulfill()
    {
        // Compares the statistic itself with the threshold, unlike the All variant, which counts
        // schemas.
        return GetProgress() >= GreaterEqualThan;
    }

    public int GetProgress()
    {
        return StatisticManager.Instance.GetValue(Schema);
    }
}

public class RlQuestRequireUnlock : MonoBehaviour, IQuestCondition
{
    public StaticDataLock[] RequireLocks;

    public bool IsFulfill()
    {
        // Progress is the number of listed locks already unlocked, so every one must be unlocked.
        return GetProgress() >= RequireLocks.Length;
    }

    public int GetProgress()
    {
        return RequireLocks.Count(lockData => LockSystem.Instance.IsUnlocked(lockData));
    }
}

public class RlQuestRewardBing : MonoBehaviour, IQuestReward
{
    public int RewardBingAmount = 1;

    public void CollectReward()
    {
        // Reads the current Bing amount and writes it back increased by RewardBingAmount.
        var m = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing) + RewardBingAmount;
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, m);
    }
}

public class RlQuestRewardSteamAchievement : MonoBehaviour, IQuestReward
{
    public string APIName;

    public void CollectReward()
    {
        HySteamHelper.TriggerAchievement(APIName);
    }
}

public class RlQuestRewardUnlock : MonoBehaviour, IQuestReward
{
    public StaticDataLock ToBeUnlock;

    public void CollectReward()
    {
        LockSystem.Instance.Unlock(ToBeUnlock);
    }
}

public class RlRadishOnSword : MonoBehaviour
{
    public ActorComponentBase CreateLogicOwner;
    public CreateLogic CreateExplosion;
    public GameObject RadishRendererGo;

    private bool _hasRadish;

    public void OnSwordSpawn()
    {
        // Rolls once per spawn. Random.value above 0.8 gives roughly a one-in-five chance that
        // this sword carries a radish.
        _hasRadish = Random.value > 0.8f;
        if (_hasRadish)
        {
            RadishRendererGo.SetActive(true);
        }
    }

    public void OnSwordHit()
    {
        if (_hasRadish)
        {
            // The explosion is created only for a sword that spawned with a radish. The renderer
            // is then hidden and the _hasRadish flag cleared, so later hits create no explosion.
            CreateExplosion.Run(CreateLogicOwner, (Vector2)CreateLogicOwner.EffectSocket.position, Vector2.right, null, null);
            RadishRendererGo.SetActive(false);
            _hasRadish = false;
        }
    }
}

public class RlRandomPointInSky : MonoBehaviour
{
    public Vector2 GetVector2Point()
    {
        // Starts from the camera's top-centre point, lifts it 3 units, then adds a random offset
        // from a 5 by 3 rectangle, dropping its z.
        return CameraManager.Instance.GetCurrentTopCenterPos() + Vector2.up * 3.0f +
               (Vector2)RandomUtil.RandomPointInRectangle(new Vector3(5.0f, 3.0f));
    }

    public Vector3 GetVector3Point()
    {
        // The implicit Vector2-to-Vector3 conversion sets z to 0.
        return GetVector2Point();
    }
}

public class RlRefreshSpriteByConsumeTime : MonoBehaviour, IPick
{
    public Sprite[] AllSprite;
    public float[] AllConsumeRatio;

    /// <summary>
    /// Walks AllConsumeRatio in order and shows the first sprite whose threshold the remaining
    /// ratio meets, so the first match wins. With thresholds 0.66, 0.33 and 0 and a remaining ratio
    /// of 0.5, the second sprite is shown. If nothing matches, the sprite stays unchanged.
    /// AllConsumeRatio needs at least as many entries as AllSprite.
    /// </summary>
    public void OnConsume(PickItem pickItem)
    {
        ActorComponentCollectable ac = pickItem.GetComponent<ActorComponentCollectable>();
        for (int i = 0; i < AllSprite.Length; i++)
        {
            if (ac.RemainConsumeRatio01 >= AllConsumeRatio[i])
            {
                pickItem.IconControl.sprite = AllSprite[i];
                return;
            }
        }
    }

    public void OnBreak(PickItem pickItem)
    {
    }

    public void OnCreate(PickItem pickItem)
    {
    }
}

public class RlReloadRadish : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler
{
    /// <summary>
    /// Subscribes to stack changes on the buff's subject, then runs the check once straight away,
    /// so a buff created below capacity starts reloading immediately.
    /// </summary>
    public void OnBuffCreate(RuntimeBuff instance)
    {
        instance.Subject.OnStackChange += OnStackChange;
        OnStackChange(instance);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        instance.Subject.OnStackChange -= OnStackChange;
    }

    /// <summary>
    /// Fires for every buff stack change on the subject, hence the Id filter. A reload is added
    /// only when RadishCount is below capacity and no RadishReloading buff is already present.
    /// </summary>
    private void OnStackChange(RuntimeBuff instance)
    {
        if (instance.StaticData.Id != StaticDataPkBuff.RadishCount)
            return;
        if (instance.StackCount >= DataStoreBuff.GetCapacity(instance.StaticData))
            return;
        if (instance.Subject.HasBuff(StaticDataPkBuff.RadishReloading))
            return;
        instance.Subject.AddBuff(StaticDataPkBuff.RadishReloading);
    }
}

public class RlRemoveCombatEvent : MonoBehaviour
{
    public bool FilterRunningState;
    public StaticDataCombatEvent.ColorTypeEnum FilterColorType;

    /// <summary>
    /// Filled by Check and consumed by Execute, so Execute depends on Check having run first.
    /// </summary>
    private CombatEventSystem.EventInfo[] _eventsToBeRemove;

    public void Check()
    {
        // When nothing matches, the sibling RlEventCan is told to prevent execution, using the
        // given bark key.
        _eventsToBeRemove = FindEvent();
        if (_eventsToBeRemove.Length == 0)
        {
            GetComponent<RlEventCan>().PreventExecute("bark_hlb_nocombatevent");
        }
    }

    public void Execute()
    {
        foreach (var evt in _eventsToBeRemove)
        {
            CombatEventSystem.Instance.EndEvent(evt);
        }
    }

    private CombatEventSystem.EventInfo[] FindEvent()
    {
        // Matches both Running and colour type against the filters. ToArray takes a snapshot, so
        // ending events in Execute does not change the sequence being iterated.
        return CombatEventSystem.Instance.CurrentEvents
            .Where(evt => evt.Running == FilterRunningState)
            .Where(evt => evt.StaticData.ColorType == FilterColorType)
            .ToArray();
    }
}

public class RlRemoveHate : MonoBehaviour
{
    public void Check()
    {
        // Prevents execution through the sibling RlEventCan when hate is zero or less. Execute
        // then lowers hate by exactly one.
        if (JiongSystem.Instance.CurrentHate <= 0)
        {
            GetComponent<RlEventCan>().PreventExecute("bark_hlb_nohate");
        }
    }

    public void Execute()
    {
        int hate = JiongSystem.Instance.CurrentHate;
        JiongSystem.Instance.ForceSetHate(hate - 1);
    }
}

public class RlRepeat : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent<ActorComponentBase> Output;

    /// <summary>
    /// Invokes Output count times with the same actor. A zero or negative count does nothing.
    /// </summary>
    public void Execute(ActorComponentBase actor, int count)
    {
        for (int i = 0; i < count; i++)
            Output.Invoke(actor);
    }
}

public class RlReplaceEnemy : MonoBehaviour
{
    public void Execute()
    {
    }
}

public class RlRestoreHlbHp : MonoBehaviour
{
    public int RestorationAmount = 3000;

    public void Execute()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        // Adds a flat amount to current HP. The recovery target is set to the same value so the
        // two stay in step, and then one bounce animation plays.
        var newValue = hlb.AcHp.CurrentHp + RestorationAmount;
        hlb.SetCurrentHp(newValue);
        hlb.SetTargetRecoveryHp(newValue);
        hlb.HlbPresentation.AnimationBounceOnce(1, 1);
    }
}

public class RlRestoreHlbHpPercent : MonoBehaviour
{
    public FlowInput2<int> Percentage;
    public UnityEngine.Events.UnityEvent Next;

    public void Execute()
    {
        // Percentage is a whole-number percent: 25 with MaxHp 1000 adds 250, and 33 with MaxHp 50
        // adds floor(16.5) = 16.
        var percentage = Percentage.Pull() / 100f;
        var hlb = BattleLogic.Instance.HuangLaoBing;
        var addValue = Mathf.FloorToInt(hlb.AcHp.MaxHp * percentage);
        var newValue = hlb.AcHp.CurrentHp + addValue;
        hlb.SetCurrentHp(newValue);
        hlb.SetTargetRecoveryHp(newValue);
        Next.Invoke();
    }
}

public class RlResupplyRadish : MonoBehaviour
{
    public void Execute()
    {
        var acBuff = BattleLogic.Instance.HuangLaoBing.AcBuff;
        // Adds the RadishCount buff once per unit of its capacity, whatever the current stack
        // count is.
        var capacity = DataStoreBuff.GetCapacity(StaticDataPkBuff.RadishCount);
        for (int i = 0; i < capacity; i++)
        {
            acBuff.AddBuff(StaticDataPkBuff.RadishCount);
        }
    }
}

public class RlRlx : MonoBehaviour
{
    public StaticDataBuff Buff;

    /// <summary>
    /// Sums FloatValue from whichever of the three Cannon_Rlx perks are held, reusing one logic
    /// variable for the later lookups. For example, holding Rlxs at 2 and Rlxhdb at 1.5 gives 3.5,
    /// which becomes Buff's override duration.
    /// </summary>
    public void OnAddBuff()
    {
        var hasPerk = false;
        float addValue = 0;
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.Cannon_Rlxs, out var logic))
        {
            addValue += logic.FloatValue;
            hasPerk = true;
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Cannon_Rlxx, out logic))
        {
            addValue += logic.FloatValue;
            hasPerk = true;
        }

        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.Cannon_Rlxhdb, out logic))
        {
            addValue += logic.FloatValue;
            hasPerk = true;
        }

        if (hasPerk)
        {
            var explosion = GetComponent<Explosion>();
            // HitActor may be missing, and non-enemy actors are skipped. An enemy without AcBuff
            // only triggers a logged warning.
            if (explosion.HitActor && explosion.HitActor.ActorType == ActorType.Enemy)
            {
                var ac = explosion.HitActor.AcBuff;
                if (ac)
                {
                    ac.AddBuffWithOverrideDuration(Buff, addValue);
                }
                else
                {
                    Debug.LogWarning("爆炸波及的对象上没有 acBuff，无法燃烧", explosion.HitActor);
                }
            }
        }
    }
}
