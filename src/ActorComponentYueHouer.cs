/*
 * Turns the actor into a skeleton for 2.5 seconds when the mountain lightning event arrives while
 * it still has HP, swapping which hurt-box parent is active. During that time a tint alpha of 1 is
 * held on every render setter; afterwards the alpha fades to zero. Update drives the timer, the
 * fade and the hurt-box switch every frame.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

/// <summary>
/// 处理越厚儿的伤害换色问题
/// </summary>
public class ActorComponentYueHouer : MonoBehaviour
{
    public AlraroRenderDataSetter[] AllSetter;
    public GameObject SkeletonHurtBoxParent;
    public GameObject NonSkeletonHurtBoxParent;

    private ActorComponentHp _acHp;
    private ActorComponentPresentation _acPresentation;
    private const string PropertyName = "_TintColor";

    private bool _isSkeleton;
    private float _alpha;

    /// <summary>
    /// 越厚儿是骷髅状态的计时器
    /// </summary>
    private float _skeletonTimer;
    /// <summary>
    /// 越厚儿是骷髅状态的持续时间
    /// </summary>
    private const float SkeletonTime = 2.5f;

    private void Awake()
    {
        _acHp = GetComponent<ActorComponentHp>();
        _acHp.OnGotDamageDead += OnDead;
        _acHp.OnRunOffHpDead += OnDead;
        _acPresentation = GetComponent<ActorComponentPresentation>();
        // Starts in the normal state; the timer is set only when entering the skeleton state.
        SetSkeleton(false);
    }

    private void OnDead(HitHurtEventData eventdata)
    {

    }

    private void ApplyAlpha(float alpha)
    {
        foreach (var setter in AllSetter)
        {
            var color = new Color(1, 1, 1, alpha);
            setter.SetRuntimeMultiplier(PropertyName, color); //应用新的
        }
    }

    private void Update()
    {
        if (_isSkeleton)
        {
            _alpha = 1;
            _skeletonTimer -= WbtTree.GeneralDeltaTime;
            if (_skeletonTimer <= 0)
            {
                SetSkeleton(false);
            }
        }
        else
        {
            // Fades at 2 per second, so full alpha is gone 0.5 seconds after the skeleton state
            // ends.
            _alpha = Mathf.MoveTowards(_alpha, 0, WbtTree.GeneralDeltaTime * 2f);
        }

        // The tint is pushed only while the presentation reports IsFine; the alpha still changes
        // otherwise but is not applied.
        if (_acPresentation.IsFine())
        {
            ApplyAlpha(_alpha);
        }


        EvroVel.Tool.Utility.SetActive(SkeletonHurtBoxParent, _isSkeleton);
        EvroVel.Tool.Utility.SetActive(NonSkeletonHurtBoxParent, !_isSkeleton);
    }

    private void OnEnable()
    {
        EventChannelBus.Lib.OnMountain2Lightning.AddListener(OnMountain2Lightning);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnMountain2Lightning.RemoveListener(OnMountain2Lightning);
    }

    private void OnMountain2Lightning(EventChannelSO eventChannelSO)
    {
        // Actors at zero HP ignore the lightning.
        if (_acHp.HpRatio01 <= 0) return;
        SetSkeleton(true);
    }

    private void SetSkeleton(bool isSkeleton)
    {
        _isSkeleton = isSkeleton;
        if (_isSkeleton)
        {
            _skeletonTimer = SkeletonTime;
        }
    }
}
