/*
 * Runs an enemy's life cycle on top of its sibling hit, hurt, HP, movement, PlayMaker and
 * presentation components. Start_Co freezes the enemy and turns off its boxes, plays a born phase
 * of up to BornTime seconds, starts the state machine, enables hitting, and enables hurt boxes
 * after a short invincibility delay. HP callbacks scale weapon damage, forward hurt, damage and
 * run-off events to the global event bus, and on zero HP run the death logic. That logic fires the
 * died event and destroys the object one frame or 0.35 seconds later.
 */
using System;
using System.Collections;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ActorComponentEnemy : MonoBehaviour
{
    private ActorComponentBase _acBase;
    public ActorComponentBase AcBase => _acBase;
    public bool IgnoreParalysed;
    [Header("越大越容易被击退")]
    public float PositionKnockBackScale = 1;
    public float RotationKnockBackScale = 1;

    /// <summary>
    /// Upper bound in seconds on the born wait in Start_Co, measured on WbtTree's general clock.
    /// </summary>
    public const float BornTime = 3;
    public bool NeverSkipBorn;
    [Header("出生后无敌多久")]
    public float BornInvincibleTime = 0.1f;
    [Header("当 hp 为 0 时，执行 die logic")]
    public bool RunDieLogicWhenHp0 = true;
    public bool ImmediatelyDestroyWhenDie;

    public int DropCoin;
    public HuangBiDropType DropType;

    [Header("出生时候的角度")]
    public float BornStartAngle;
    [Header("出生时随机朝向")]
    public bool RandomFaceOnBorn;
    
    private ActorComponentHurt _acHurt;
    private ActorComponentHit _acHit;
    private ActorComponentHp _acHp;
    private ActorComponentPlayMaker _acPlaymaker;
    /// <summary>
    /// Read by Start_Co's checks and on every frame of its born loop, so SetSkipBorn can skip the
    /// born phase or end it early.
    /// </summary>
    private bool _skipBorn;
    private ActorComponentMovement _acMovement;
    private ActorComponentPresentation _acPresentation;
    public EnemyManager.WhoCreateTypeEnum WhoCreateType { get; set; }
    
    public StaticDataEnemy EnemyData { get; set; }
    public event System.Action OnBornFinish;

    /// <summary>
    /// Guards DieLogic so the HP-death callbacks and ForceRunDieLogic together start the destroy
    /// coroutine only once.
    /// </summary>
    private bool _dieLogicExecuted;
    void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
        _acHit = GetComponent<ActorComponentHit>();
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
        _acHp = GetComponent<ActorComponentHp>();
        _acHp.OnBeforeRunOff += OnBeforeRunOff;
        _acHp.OnRunOffHpAlive += OnRunOffAlive;
        _acHp.OnRunOffHpDead += OnRunOffHpDead;
        _acHp.OnBeforeGotDamage += OnBeforeGotDamage;
        _acHp.OnGotDamageAlive += OnGotDamageAlive;
        _acHp.OnGotDamageDead += OnGotDamageDead;
        _acPlaymaker = GetComponent<ActorComponentPlayMaker>();
        _acPresentation = GetComponent<ActorComponentPresentation>();
    }

    private void OnEnable()
    {
        // Resets the scale each time the object is enabled, before announcing the spawn on the
        // event bus.
        transform.localScale = Vector3.one;
        EventChannelBus.Lib.OnGameObjectSpawn.Trigger(gameObject);
    }

    void Start()
    {
        StartCoroutine(Start_Co());
    }

    private IEnumerator Start_Co()
    {
        _acMovement.AcquireFrozen("born");
        _acHurt.EnableAllBoxes(false);
        if (_acHit)
        {
            _acHit.EnableHit = false;
        }
        ActorComponentCreatable acCreatable = GetComponent<ActorComponentCreatable>();
        // Objects carrying ActorComponentCreatable, or ones told to skip, get no born rotation or
        // born presentation.
        if (!acCreatable && !_skipBorn)
        {
            _acMovement.SetRotationZ(BornStartAngle);
            _acPresentation.BornStart();
        }
        if (RandomFaceOnBorn)
        {
            var tmp = _acBase.Model.localScale;
            // Randomly negates the model's y scale while keeping its size, which mirrors the
            // model.
            tmp.y = Mathf.Abs(tmp.y) * (UnityEngine.Random.value > 0.5f ? -1 : 1);
            _acBase.Model.localScale = tmp;
        }
        float time = WbtTree.GeneralTimeSinceLoad;
        // Waits while 3 seconds or less have passed. A Creatable component or a skip request exits
        // on the first check.
        while (!acCreatable && !_skipBorn && WbtTree.GeneralTimeSinceLoad - time <= BornTime)
        {
            yield return null;
        }
        
        _acPresentation.BornComplete();
        _acMovement.ReleaseFrozen("born");
        // Init runs only if the FSM was not already initialized, so StartFsm always has an
        // initialized FSM.
        if (!_acPlaymaker.Initialized)
        {
            _acPlaymaker.Init();
        }

        _acPlaymaker.StartFsm();
        
        // Hitting is re-enabled before hurt boxes, so for BornInvincibleTime the enemy can deal
        // damage but not receive it.
        if (_acHit)
        {
            _acHit.EnableHit = true;
        }
        
        time = WbtTree.GeneralTimeSinceLoad;
        while (WbtTree.GeneralTimeSinceLoad - time < BornInvincibleTime)
        {
            yield return null;
        }
        _acHurt.EnableAllBoxes(true);
        OnBornFinish?.Invoke();
    }

    void OnDestroy()
    {
        _acHurt.OnGetHurt -= OnGetHurt;
        _acHp.OnBeforeRunOff -= OnBeforeRunOff;
        _acHp.OnRunOffHpAlive -= OnRunOffAlive;
        _acHp.OnRunOffHpDead -= OnRunOffHpDead;
        _acHp.OnBeforeGotDamage -= OnBeforeGotDamage;
        _acHp.OnGotDamageAlive -= OnGotDamageAlive;
        _acHp.OnGotDamageDead -= OnGotDamageDead;
    }

    private void ModifyDamage(HitHurtEventData eventData)
    {
        DamageType damageType = eventData.DamageType;
        if (damageType == DamageType.Default|| damageType == DamageType.Throw)
        {
            // Only Default and Throw damage is scaled. The attribute is a percentage, so a value
            // of 150 yields a coefficient of 1.5.
            float modifyCoefficient = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierWeapon).GetModifiedValue()/ 100;
            eventData.ModifyDamage(modifyCoefficient);
        }
    }

    private void OnGetHurt(HitHurtEventData data)
    {
        EventChannelBus.Lib.OnEnemyGotHurt.Trigger(data);
        _acPresentation.GetHurt(data);
    }
    
    /// <summary>
    /// Raised from ActorComponentHp.HpRunOff, which has already subtracted the damage before this
    /// event.
    /// </summary>
    private void OnBeforeRunOff(HitHurtEventData eventdata)
    {
        ModifyDamage(eventdata);
    }
    private void OnRunOffAlive(HitHurtEventData data)
    {
        EventChannelBus.Lib.OnEnemyRunOff.Trigger(data);
    }
    /// <summary>
    /// Both zero-HP paths always forward the event. The death logic and dead presentation run only
    /// when RunDieLogicWhenHp0 is set.
    /// </summary>
    private void OnRunOffHpDead(HitHurtEventData data)
    {
        EventChannelBus.Lib.OnEnemyRunOff.Trigger(data);
        if (RunDieLogicWhenHp0)
        {
            DieLogic();
            _acPresentation.GetDead(data);
        }
    }
    /// <summary>
    /// ActorComponentHp raises this before subtracting eventData.Damage, so the multiplier call
    /// runs ahead of the HP change and ahead of the bus listeners.
    /// </summary>
    private void OnBeforeGotDamage(HitHurtEventData eventData)
    {
        ModifyDamage(eventData);
        EventChannelBus.Lib.OnEnemyGotDamageBefore.Trigger(eventData);
    }
    private void OnGotDamageAlive(HitHurtEventData eventData)
    {
        EventChannelBus.Lib.OnEnemyGotDamage.Trigger(eventData);
    }
    private void OnGotDamageDead(HitHurtEventData eventData)
    {
        EventChannelBus.Lib.OnEnemyGotDamage.Trigger(eventData);
        if (RunDieLogicWhenHp0)
        {
            DieLogic();
            _acPresentation.GetDead(eventData);
        }
    }

    void DieLogic()
    {
        if (_dieLogicExecuted) return;
        _dieLogicExecuted = true;
        StartCoroutine(DieLogic_Co());
    }

    /// <summary>
    /// Sets HP to 0 directly, which raises no HP events. The dead presentation gets null because no
    /// hit caused the death.
    /// </summary>
    public void ForceRunDieLogic()
    {
        _acHp.ManuallySetCurrentHp(0);
        DieLogic();
        _acPresentation.GetDead(null);
    }

    /// <summary>
    /// Disables hitting and hurt boxes first so a dying enemy neither deals nor takes hits. It then
    /// announces the death and waits one frame, or 0.35 general-clock seconds, before destroying
    /// the object.
    /// </summary>
    IEnumerator DieLogic_Co()
    {
        if (_acHit)
        {
            _acHit.EnableHit = false;
        }
        _acHurt.EnableAllBoxes(false);
        EventChannelBus.Lib.OnEnemyDied.Trigger(this);
        if (ImmediatelyDestroyWhenDie)
        {
            yield return null;
        }
        else
        {
            yield return WbtTree.WaitForSeconds(0.35f, WbtTree.ScaleType.General);
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Only raises OnEnemyDied. HP, boxes and the GameObject are left untouched.
    /// </summary>
    public void TriggerEnemyDie()
    {
        EventChannelBus.Lib.OnEnemyDied.Trigger(this);
    }

    /// <summary>
    /// Has no effect when NeverSkipBorn is set.
    /// </summary>
    public void SetSkipBorn()
    {
        if (NeverSkipBorn)
        {
            return;
        }
        _skipBorn = true;
    }
}
