/*
 * Creates floating texts in response to combat and pickup events received over EventChannelBus. It
 * reuses PopupText objects from a simple stack pool. Awake publishes the static Instance,
 * subscribes the handlers and builds five spread directions. OnDestroy unsubscribes the same
 * handlers. Each handler builds a string, mostly through DamageNumToString, and calls Create.
 * Create takes or instantiates a PopupText, chooses a direction through GetDir, then calls Setup
 * and SetFollow in that order. A PopupText calls Return when its lifetime ends, which deactivates
 * it and pushes it back onto the pool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ALRARO;
using UnityEngine;
using ALRARO.VeldaRia;
using Random = UnityEngine.Random;

public class PopupTextSystem : MonoBehaviour
{

    /// <summary>
    /// Every popup created here lives for this many seconds.
    /// </summary>
    public float LifeTime = 0.9f;
    
    /// <summary>
    /// A direction counts as free again once this many seconds have passed since it was last used.
    /// </summary>
    private float DirTimerCd = 0.2f;

    /// <summary>
    /// Records one launch direction and the time it was last handed out.
    /// </summary>
    public class DirAndTimer
    {
        public Vector2 Dir;
        public float LastTime;
    }

    /// <summary>
    /// The list is rebuilt in Awake, so anything assigned in the Inspector is replaced.
    /// </summary>
    public List<DirAndTimer> _dirTimer = new List<DirAndTimer>();
    
    public GameObject Prefab;
    
    /// <summary>
    /// Raw damage integers are divided by this before display, so 1234 is shown as 12.3.
    /// </summary>
    public const float ShowNumDivider = 100;

    private void Awake()
    {
        // Instance is set before any handler can run. PopupText.Update relies on it when returning
        // itself.
        Instance = this;
        _pool = new List<PopupText>();

        EventChannelBus.Lib.OnEnemyGotHurt.AddListener(OnEnemyGotHurt);
        EventChannelBus.Lib.OnEnemyGotDamage.AddListener(EnemyGotDamage);
        EventChannelBus.Lib.OnEnemyRunOff.AddListener(OnEnemyRunOff);
        
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(HlbHurt);
        EventChannelBus.Lib.OnHlbRunOff.AddListener(HlbRunOff);
        EventChannelBus.Lib.OnHlbHeal.AddListener(HlbHeal);
        
        EventChannelBus.Lib.OnPickGotGroundWarning.AddListener(PickGotGroundWarning);

        _dirTimer = new List<DirAndTimer>();
        for (int i = 0; i < 5; i++)
        {
            DirAndTimer dirAndTimer = new DirAndTimer
            {
                Dir = Quaternion.Euler(0, 0, i * 360 / 5.0f) * Vector2.up,
                LastTime = 0,
            };
            _dirTimer.Add(dirAndTimer);
        }
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnEnemyGotHurt.RemoveListener(OnEnemyGotHurt);
        EventChannelBus.Lib.OnEnemyGotDamage.RemoveListener(EnemyGotDamage);
        EventChannelBus.Lib.OnEnemyRunOff.RemoveListener(OnEnemyRunOff);
        
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(HlbHurt);
        EventChannelBus.Lib.OnHlbRunOff.RemoveListener(HlbRunOff);
        EventChannelBus.Lib.OnHlbHeal.RemoveListener(HlbHeal);
        EventChannelBus.Lib.OnPickGotGroundWarning.RemoveListener(PickGotGroundWarning);
    }

    private List<PopupText> _pool;

    public static PopupTextSystem Instance { get; private set; }

    private void Create(Vector2 pos, string text, PopupText.TextStyleEnum style, Transform follow, bool critical = false)
    {
        PopupText popupText;

        if (_pool.Count > 0)
        {
            // The pool works as a stack: the most recently returned text is reused first.
            popupText = _pool[^1];
            _pool.RemoveAt(_pool.Count - 1);
            popupText.gameObject.SetActive(true);
        }
        else
        {
            // New instances are parented under this system's transform.
            var go = GameObject.Instantiate(Prefab, transform);
            popupText = go.GetComponent<PopupText>();
        }
        
        popupText.transform.position = pos;

        var dir = GetDir();
        // The chosen direction gets up to 0.3 of random jitter and is then normalised back to unit
        // length. Nearby popups therefore fan out without lining up exactly.
        dir += Random.insideUnitCircle * 0.3f;
        dir.Normalize();
        
        // Setup must come before SetFollow, because Setup clears the follow target.
        popupText.Setup(text, style, LifeTime, dir ,critical);
        popupText.SetFollow(follow);
    }

    /// <summary>
    /// Returns the first direction, in list order, that has not been used for DirTimerCd. If every
    /// direction is still recent, it takes the one after the last used. For example, with all five
    /// used in the last 0.2 s and index 2 used last, it picks index 3.
    /// </summary>
    private Vector2 GetDir()
    {
        DirAndTimer foundDirAndTimer = null;
        int foundIndex = -1;
        for (var index = 0; index < _dirTimer.Count; index++)
        {
            var dirAndTimer = _dirTimer[index];
            if (WbtTree.GeneralTimeSinceLoad - dirAndTimer.LastTime > DirTimerCd)
            {
                foundDirAndTimer = dirAndTimer;
                foundIndex = index;
                break;
            }
        }

        if (foundDirAndTimer == null)
        {
            // The modulo wraps the lookup back to 0 past the end. The stored foundIndex on the
            // next line is not wrapped, but the modulo is applied again at the next lookup.
            foundDirAndTimer = _dirTimer[(_lastUsedDirIndex + 1) % _dirTimer.Count];
            foundIndex = _lastUsedDirIndex + 1;
        }

        foundDirAndTimer.LastTime = WbtTree.GeneralTimeSinceLoad;
        _lastUsedDirIndex = foundIndex;

        return foundDirAndTimer.Dir;
    }

    public void Return(PopupText popupText)
    {
        popupText.gameObject.SetActive(false);
        _pool.Add(popupText);
    }

    private void OnEnemyGotHurt(EventChannelSO eventChannelSO)
    {
        HitHurtEventData data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();

        // Only for a hit that deals no damage and comes from a metal invoker. It shows one of
        // three fixed texts, chosen by whether the receiver's surface is metal, wood or anything
        // else.
        if (!data.Receiver.ReceiveDamage && data.Invoker.BoxSurfaceType == BoxSurfaceType.Metal)
        {
            var text = "啪";
            if (data.Receiver.BoxSurfaceType == BoxSurfaceType.Metal)
            {
                text = "铛";
            }else if (data.Receiver.BoxSurfaceType == BoxSurfaceType.Wood)
            {
                text = "咚";
            }
            
            Create(data.ContactPoint, text, PopupText.TextStyleEnum.WeaponDamageForEnemy,null);
        }
    }

    private void EnemyGotDamage(EventChannelSO eventChannelSO)
    {
        var data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();

        // A zero-damage event creates no popup.
        if (data.Damage == 0)
        {
            return;
        }

        // Critical hits are passed on, so PopupText adds its "!" and enlarges the font.
        var text = DamageNumToString(data.Damage);
        
        Create(data.ContactPoint, text, DamageTypeToTextStyle(data.DamageType),null, data.IsCritical);
    }

    private void HlbHurt(EventChannelSO eventChannelSO)
    {
        var data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();

        var text = DamageNumToString(data.Damage);
        
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        
        // Hurt, run-off and heal texts all spawn at the character's centre and follow its
        // CenterSocket.
        Create(hlb.CenterPosition, text, PopupText.TextStyleEnum.DamageForHlb, hlb.CenterSocket);
    }

    private void HlbRunOff(EventChannelSO eventChannelSO)
    {
        var data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();

        var text = DamageNumToString(data.Damage);
        
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        
        Create(hlb.CenterPosition, text, PopupText.TextStyleEnum.DamageForHlb, hlb.CenterSocket);
    }

    private void HlbHeal(EventChannelSO eventChannelSO)
    {
        // The heal event carries a bare int instead of HitHurtEventData. It is scaled the same way
        // as damage and prefixed with "+".
        var data = eventChannelSO.GetFirstParaValue<int>();
        var text = DamageNumToString(data);
        
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        
        Create(hlb.CenterPosition, "+" + text, PopupText.TextStyleEnum.HealForHlb, hlb.CenterSocket);
    }

    private void PickGotGroundWarning(EventChannelSO eventChannelSO)
    {
        int remain = eventChannelSO.GetParaValueByKey<int>("remain");
        var transform = eventChannelSO.GetParaValueByKey<Transform>("transform");

        // A negative remain count shows a fixed text instead of a number.
        string text = remain >= 0
            ? remain.ToString()
            : "硬";
        
        Create(transform.position, text, PopupText.TextStyleEnum.PickWarning, transform);
    }

    private void OnEnemyRunOff(EventChannelSO eventChannelSO)
    {
        var data = eventChannelSO.GetFirstParaValue<HitHurtEventData>();
        var text = DamageNumToString(data.Damage);
        var acHp = data.AcHp;
        var enemy = acHp.GetComponent<ActorComponentEnemy>();
        // Run-off damage is shown at the enemy's effect socket, without following and never as
        // critical.
        Create(enemy.AcBase.EffectSocket.position, text, DamageTypeToTextStyle(data.DamageType),
            null);
    }

    private string DamageNumToString(int damage)
    {

        float num = damage / ShowNumDivider;
 
        // InvariantCulture keeps '.' as the separator, which the split below depends on. The "0.0"
        // format rounds to one decimal.
        string text = num.ToString("0.0", CultureInfo.InvariantCulture);
        
        var split = text.Split('.');
        if (split.Length == 2)
        {
            // The decimal digit is drawn at 70% size. For example, 1234 becomes "12.3" and is
            // returned as "12.<size=70%>3".
            return split[0] + ".<size=70%>" + split[1];
        }
            
        if (split.Length == 1)
        {
            UnityEngine.Debug.LogError("Damage Num 不正常 " + split.Length + " text:" + text);
            return split[0];
        }
            
        UnityEngine.Debug.LogError("Damage Num 不正常 " + split.Length + " text:" + text);
        return ".";

    }

    /// <summary>
    /// Starts at 0, so the first fallback in GetDir takes index 1.
    /// </summary>
    private int _lastUsedDirIndex = 0;

    /// <summary>
    /// Maps a damage type to a text style. Default, both weapon types and the two Hlb types all
    /// share the weapon style, and an unlisted type throws.
    /// </summary>
    public PopupText.TextStyleEnum DamageTypeToTextStyle(DamageType damageType)
    {
        
        PopupText.TextStyleEnum style;

        switch (damageType)
        {
            
            case DamageType.Default:
                style = PopupText.TextStyleEnum.WeaponDamageForEnemy;
                break;
            case DamageType.Lightning:
                style = PopupText.TextStyleEnum.LightningDamageForEnemy;
                break;
            case DamageType.Poison:
                style = PopupText.TextStyleEnum.PoisonDamageForEnemy;
                break;
            case DamageType.Sword:
                style = PopupText.TextStyleEnum.SwordDamageForEnemy;
                break;
            case DamageType.Foot:
                style = PopupText.TextStyleEnum.FootDamageForEnemy;
                break;
            case DamageType.Duzi:
                style = PopupText.TextStyleEnum.DuziDamageForEnemy;
                break;
            case DamageType.Forehead:
                style = PopupText.TextStyleEnum.ForeheadDamageForEnemy;
                break;
            case DamageType.Radish:
                style = PopupText.TextStyleEnum.RadishDamageForEnemy;
                break;
            case DamageType.WeaponPrimary:
                style = PopupText.TextStyleEnum.WeaponDamageForEnemy;
                break;
            case DamageType.WeaponSecondary:
                style = PopupText.TextStyleEnum.WeaponDamageForEnemy;
                break;
            case DamageType.HlbBody:
                style = PopupText.TextStyleEnum.WeaponDamageForEnemy;
                break;
            case DamageType.HlbHat:
                style = PopupText.TextStyleEnum.WeaponDamageForEnemy;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(damageType), damageType, null);
        }

        return style;
    }
}
