/*
 * Controls a pick item in the world by wiring ActorComponentCollectable events to gameplay and
 * presentation. Init gathers the IPick commands from RuntimeLogic, so RuntimeLogic must be set
 * before Init, and Init must run before Consume or a break. Collecting consumes the item: it adds
 * the diarrhea value, runs each command's OnConsume and announces food, then plays the sound,
 * effect and eaten animation. Hitting the ground counts bounces and breaks the item after too
 * many. A knock back flashes a scope effect that fades out in Update.
 */
using System;
using EvroVel.Tool;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class PickItem : MonoBehaviour
{
    public StaticDataPick Pick;
    public SpriteRenderer IconControl;
    public SpriteRenderer FrameControl;

    [NonSerialized]
    public GameObject RuntimeLogic;
    /// <summary>
    /// Filled by Init, then iterated by Consume and Broke.
    /// </summary>
    private IPick[] _commands;

    private static readonly int Bounce = Animator.StringToHash("Bounce");
    private static readonly int Eaten = Animator.StringToHash("Eaten");
    
    private Animator _animator;
    private AlraroRenderDataSetter _alraroRds;
    private float _hurtPresentProgress01;

    private ActorComponentCollectable _acCollectable;
    
    private const float HURT_PRESENT_DURATION = 1f;
    
    private WarningController _warningController;

    void Awake()
    {
        _acCollectable = GetComponent<ActorComponentCollectable>();
        
        _acCollectable.OnSpawned += HandleSpawned;
        _acCollectable.OnCollect += HandleCollect;
        _acCollectable.OnRecycle += HandleRecycle;
        _acCollectable.OnKnockBack += HandleKnockBack;
        _acCollectable.OnGotGround += OnGotGround;

        _animator = GetComponentInChildren<Animator>();
        _alraroRds = GetComponentInChildren<AlraroRenderDataSetter>();
        _warningController = GetComponentInChildren<WarningController>();
    }

    void Update()
    {
        // Progress drops by 1 per unit of WbtTree.GeneralDeltaTime, so a knock back that sets it
        // to 1 fades out after one unit.
        _hurtPresentProgress01 = Mathf.MoveTowards(_hurtPresentProgress01, 0f, 
            WbtTree.GeneralDeltaTime * HURT_PRESENT_DURATION);

        // Maps progress 0..1 to a shader scope multiplier of 1..4, so 0.5 gives 2.5.
        float scopeSize = Utility.Remap(_hurtPresentProgress01, 0f, 1f, 
            1f, 4f);
        _alraroRds.SetRuntimeMultiplier("_Scope",scopeSize);
    }

    void HandleSpawned()
    {
        _warningController.ToNormalState();
    }
    
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        IconControl.sprite = Pick.Icon;
        // Pushes consume time and scale from the pick data into the collectable, so Awake must
        // have run before Refresh.
        _acCollectable.SetConsumeTime(Pick.ConsumeTime);
        _acCollectable.SetScale(Pick.Scale);
        Utility.SetActive(FrameControl.gameObject,
            Pick.ShowFrame);
    }

    public void Init()
    {
        _commands = RuntimeLogic.GetComponents<IPick>();
        foreach (IPick command in _commands)
        {
            command.OnCreate(this);
        }

        // The collectable keeps its own protect time unless the pick opts to override it.
        if (Pick.OverrideProtectTime)
        {
            _acCollectable.ProtectTime = Pick.ProtectTime;
        }
    }

    public void Consume()
    {
        DiarrheaSystem.Instance.ChangeDiarrheaValue(Pick.DiarrheaValue);
        foreach (var command in _commands)
        {
            command.OnConsume(this);
        }
        
        // 通知食物已被消耗（拿取）
        if (Pick.Type == PickType.Food)
        {
            EventChannelBus.Lib.OnAcquireFood.Trigger(Pick);
            
            EventChannelBus.Instance.EventChannelLib.ForceRefreshDrugCard.Trigger();
        }
    }

    void OnGotGround(int bounceCount)
    {
        _animator.SetTrigger(Bounce);
        HyAudio.PostEvent(AK.EVENTS.PLAY_PICKBOUNCE,gameObject);
        // Bounces up to NormalBounceCount are harmless. Each later bounce warns with the remaining
        // count, and the item breaks at zero. With Normal 2 and Warning 3, bounce 3 leaves 2 and
        // bounce 5 leaves 0 and breaks.
        if (bounceCount>Pick.NormalBounceCount)
        {
            _warningController.ToWarningState();
            int remain = Pick.WarningBounceCount + Pick.NormalBounceCount -
                         bounceCount;
            EventChannelBus.Lib.OnPickGotGroundWarning.AddPara("remain",remain)
                .AddPara("transform",transform).Trigger();
            
            if (remain <= 0)
            {
                // A break runs each command's OnBreak instead of OnConsume, then recycles the
                // item. The consume effect plays at the item's own spot without a parent.
                Broke();
                _acCollectable.Recycle();
                if (Pick.VfxOnConsume)
                {
                    VfxManager.SpawnEffect(Pick.VfxOnConsume,
                        transform.position, Quaternion.identity,
                        null);
                }
            }
        }
    }
    
    void Broke()
    {
        foreach (var command in _commands)
        {
            command.OnBreak(this);
        }
    }
    
    void HandleCollect()
    {
        Consume();
        
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // The sound plays on the HuangLaoBing character, and the effect is attached to its mouth
        // socket.
        if (Pick.SfxOnConsume.IsValid())
        {
            HyAudio.PostEvent(Pick.SfxOnConsume,hlb.gameObject);
        }
        if (Pick.VfxOnConsume)
        {
            VfxManager.SpawnEffect(Pick.VfxOnConsume,
                hlb.MouthSocket.position, Quaternion.identity,
                hlb.MouthSocket);
        }
        
        _animator.SetTrigger(Eaten);
    }

    void HandleRecycle()
    {
        // Runs on the collectable's recycle event and barks the pick's FeedbackKey line.
        BarkSystem.Instance.Bark("huanglaobing",Pick.FeedbackKey);
    }

    void HandleKnockBack(Vector2 dir)
    {
        _hurtPresentProgress01 = 1f;
        _animator.SetTrigger(Bounce);
        HyAudio.PostEvent(AK.EVENTS.PLAY_PICKBOUNCE,gameObject);
    }
}
