/*
 * Relays actor component events as named events to the PlayMaker FSMs on child objects that carry
 * ActorComponentBrain, including their sub-FSMs. Awake deactivates the brain objects. Init must
 * then run to subscribe to the HP, movement, enemy and NanShou components and the optional grab,
 * follower, creatable and hlb ones, and to collect the FSMs; StartFsm later activates them. After
 * the first Die, _alreadyBroadcastDie suppresses most further events, and only a later damage
 * death is relayed, as Overkill.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;
using _VeldaRia.Scripts.Alraro;

[DisallowMultipleComponent]
public class ActorComponentPlayMaker : MonoBehaviour
{
    const bool ManuallyStart = true;

    public bool Initialized { get; private set; }

    ActorComponentHp _acHp;
    ActorComponentMovement _acMovement;
    ActorComponentHurt _acHurt;
    
    ActorComponentDamageHlb _acDamageHlb;//伤害护身符是ActorComponentDamageHlb的buff
    ActorComponentGrabSubject _acGrabSubject; //抓取别人
    ActorComponentGrabObject _acGrabObject; //被抓
    ActorComponentFollower _acFollower;
    
    ActorComponentCreatable _acCreatable;
    ActorComponentEnemy _acEnemy;
    ActorComponentNanShou _acNanShou;

    PlayMakerFSM[] _fsmArr;
    GameObject[] _brainObjects;
    /// <summary>
    /// Set by the first Die, from either damage or run-off HP; it is never cleared here.
    /// </summary>
    bool _alreadyBroadcastDie;

    void Awake()
    {
        // If Init already ran, the brains were loaded and deactivated there.
        if (Initialized)
        {
            return;
        }

        LoadBrainObjects();
        foreach (var brain in _brainObjects)
        {
            brain.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Subscriptions exist only after Init, so there is nothing to remove before it.
        if (!Initialized)
        {
            return;
        }

        if (_acGrabSubject)
        {
            _acGrabSubject.OnGetOff -= OnGetOff;
        }

        if (_acGrabObject)
        {
            _acGrabObject.OnGetOff -= OnGetOff;
        }

        _acHp.OnGotDamageDead -= OnGotDamageDead;
        _acHp.OnGotDamageAlive -= OnGotDamageAlive;
        _acHp.OnNoDamageHurt -= OnNoDamageHurt;
        _acHp.OnRunOffHpDead -= OnRunOffHpDead;
        
        _acMovement.OnGotGround -= OnGotGround;
        
        if (_acFollower)
        {
            _acFollower.OnTargetDead -= OnTargetDead;
        }

        if (_acCreatable)
        {
            _acCreatable.OnOwnerDead -= OnOwnerDead;
        }
    }

    void OnOwnerDead()
    {
        BroadcastEvent("OwnerDead");
    }

    void OnDamageHlb()
    {
        BroadcastEvent("OnDamageHlb");
    }
    void OnBornFinish()
    {
        BroadcastEvent("BornFinish");
    }

    void OnTargetDead()
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }
        BroadcastEvent("FollowTargetDie");
    }
    void OnGetOff()
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }
        BroadcastEvent("GetOff");
    }

    void OnGotDamageDead(HitHurtEventData eventData)
    {
        if (_alreadyBroadcastDie)
        {
            // A death hit after death is reported as Overkill instead of a second Die.
            BroadcastEvent("Overkill");
            return;
        }

        _alreadyBroadcastDie = true;
        BroadcastEvent("Die");
    }

    void OnGotDamageAlive(HitHurtEventData eventData)
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }

        // A surviving damage hit sends Damage followed by Stun; a no-damage hurt sends only Stun.
        BroadcastEvent("Damage");
        BroadcastEvent("Stun");
    }

    void OnNoDamageHurt(HitHurtEventData data)
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }

        BroadcastEvent("Stun");
    }

    void OnRunOffHpDead(HitHurtEventData data)
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }

        _alreadyBroadcastDie = true;
        BroadcastEvent("Die");
    }

    void OnGotGround(Vector2 velBeforeGotOnGround)
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }

        BroadcastEvent("GotGround");
    }
    
    void OnGetExecuted()
    {
        if (_alreadyBroadcastDie)
        {
            return;
        }
        
        // GetExecuted lowers the lock count before raising OnGetExecuted, so this sees the count
        // left after the execution: 1 lock beforehand gives 0 here and the die event.
        if (_acNanShou.CurrentLockCount == 0)
        {
            //锁被打破才会死
            BroadcastEvent("OnGetExecutedDie");
        }
    }

    /// <summary>
    /// Relies on _fsmArr filled by Init; each sub-FSM also receives the event through Fsm.Event.
    /// </summary>
    public void BroadcastEvent(string eventName)
    {
        foreach (var fsm in _fsmArr)
        {
            fsm.SendEvent(eventName);

            foreach (var subsm in fsm.Fsm.SubFsmList)
            {
                subsm.Event(eventName);
            }
        }
    }

    /// <summary>
    /// 开启Brain（运行起fsm）
    /// </summary>
    public void StartFsm()
    {
        foreach (var obj in _brainObjects)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭Brain（关掉运行的fsm）
    /// </summary>
    public void StopFsm()
    {
        foreach (var obj in _brainObjects)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Hp, Movement, Enemy and NanShou components are required, since their events are subscribed
    /// without null checks; the others are optional. Brains are deactivated again, so the FSMs only
    /// run after StartFsm.
    /// </summary>
    public void Init()
    {
        _acHurt = GetComponent<ActorComponentHurt>();

        TryGetComponent(out _acDamageHlb);
        TryGetComponent(out _acGrabSubject);
        TryGetComponent(out _acGrabObject);
        if (_acDamageHlb)
        {
            _acDamageHlb.OnDamageHlb += OnDamageHlb;
        }
        if (_acGrabSubject)
        {
            _acGrabSubject.OnGetOff += OnGetOff;
        }
        if (_acGrabObject)
        {
            _acGrabObject.OnGetOff += OnGetOff;
        }

        _acHp = GetComponent<ActorComponentHp>();
        _acHp.OnGotDamageDead += OnGotDamageDead;
        _acHp.OnGotDamageAlive += OnGotDamageAlive;
        _acHp.OnNoDamageHurt += OnNoDamageHurt;
        _acHp.OnRunOffHpDead += OnRunOffHpDead; 
        
        _acMovement = GetComponent<ActorComponentMovement>();
        _acMovement.OnGotGround += OnGotGround;
        
        _acFollower = GetComponent<ActorComponentFollower>();
        if (_acFollower)
        {
            _acFollower.OnTargetDead += OnTargetDead;
        }
        
        LoadBrainObjects();
        foreach (var g in _brainObjects)
        {
            g.SetActive(false);
        }

        // Only PlayMakerFSM components on each brain object itself are collected, not ones further
        // down its children.
        _fsmArr = _brainObjects.SelectMany(brain => { return brain.GetComponents<PlayMakerFSM>(); }).ToArray();
        
        _acCreatable = GetComponent<ActorComponentCreatable>();
        if (_acCreatable)
        {
            _acCreatable.OnOwnerDead += OnOwnerDead;
        }
        
        _acEnemy = GetComponent<ActorComponentEnemy>();
        _acEnemy.OnBornFinish += OnBornFinish;
        
        _acNanShou = GetComponent<ActorComponentNanShou>();
        _acNanShou.OnGetExecuted += OnGetExecuted;
        
        Initialized = true;
    }

    void LoadBrainObjects()
    {
        // Loaded once and cached, so Awake and Init share the same array.
        if (_brainObjects != null)
        {
            return;
        }

        // The true argument includes inactive children, which matters because the brains are kept
        // deactivated.
        var brains = GetComponentsInChildren<ActorComponentBrain>(true);
        if (brains == null)
        {
            return;
        }

        _brainObjects = brains.Select(brain => brain.gameObject).ToArray();
    }
}
