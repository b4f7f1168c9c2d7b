/*
 * Drives how the HuangLaoBing character looks and sounds, frame by frame, from its state, its
 * movement and the player's input. Awake caches child components and subscribes to the global
 * hurt, death and jump channels and to the controller's OnGotGround callback, and OnDestroy
 * removes each of these. Update measures vertical speed from the change in position. From that it
 * sets animator parameters, face layers, squash and stretch, hat offset, body spin, tint and hat
 * visibility. While falling it stores a speed ratio that the landing handler later turns into a
 * bounce. Public setters let other code toggle animator bools, trails, the hat, a shiver and
 * visibility.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO;

public class HuangLaoBingPresentation : MonoBehaviour
{
    [Header("子物体引用")] public SpriteRenderer HatRenderer;
    public Transform HatRendererTrans;
    public Transform HeadRendererTrans;
    public Transform BodyRendererTrans;
    public Transform PresentationTrans;
    public Transform RideRotateTrans;
    [SerializeField] private Animator Animator;
    /// <summary>
    /// Dark end of the invincibility flash; Update lerps between this colour and white.
    /// </summary>
    [SerializeField] private Color InvincibleColor = new(0.2f, 0.2f, 0.2f, 0.9f);
    private VfxObject _walkingDustVo;
    public FacePresentation FacePresentation;
    public SpriteRenderer HeadRenderer;
    public SpriteRenderer BodyRenderer;
    public SpriteRenderer ForeScarfRenderer;
    /// <summary>
    /// Normalized vertical speed from the last frame spent moving down; OnHlbGotGround turns it
    /// into bounce strength and speed.
    /// </summary>
    private float _lastFrameVerticalSpeedRatio;

    /// <summary>
    /// Requested hat visibility; Update applies it each frame unless the ForceToWearHat combat
    /// event exists, which hides the hat.
    /// </summary>
    private bool _showHat = true;

    /// <summary>
    /// Head and body tints used while TargetRecoveryHp exceeds current HP and the invincibility
    /// flash is not showing.
    /// </summary>
    private Color AngryHeadColor = new(1f, 0.5f, 0.5f);
    private Color AngryBodyColor = new(1f, 0.77f, 0.75f);


    private FacePresentation _facePresentation;
    private AlraroRenderDataSetter[] _allPerRendererDataSetter;
    private AlraroRenderDataSetter _headRenderDataSetter;
    private AlraroRenderDataSetter _bodyRenderDataSetter;
    private WbtAnimator _wbtAnimator;
    private ALRARO.VeldaRia.HuangLaoBing _hlb;
    private HlbAnimationEvent _hlbAnimationEvent;
    /// <summary>
    /// ShiverOnce sets this to 1, and Update lowers it by ShiverRatioChangeSpeed per second, so a
    /// full shiver fades in about a third of a second.
    /// </summary>
    private float _shiverRatio;
    private const float ShiverRatioChangeSpeed = 3f;
    public WbtAnimator WbtAnimator => _wbtAnimator;
    public HlbAnimationEvent HlbAnimationEvent => _hlbAnimationEvent;

    #region Audio

    /// <summary>
    /// Animator parameter names are hashed once, so per-frame SetBool and SetFloat calls skip the
    /// string lookup.
    /// </summary>
    [Header("Audio")] private static readonly int HorizontalSpeed = Animator.StringToHash("HorizontalSpeed");
    private static readonly int JustGotGrounded = Animator.StringToHash("JustGotGrounded");
    private static readonly int IsJumping = Animator.StringToHash("IsJumping");
    private static readonly int Crouch = Animator.StringToHash("Crouch");
    private static readonly int BounceSpeed = Animator.StringToHash("BounceSpeed");
    private static readonly int Stun = Animator.StringToHash("Stun");
    private static readonly int Down = Animator.StringToHash("Down");
    private static readonly int JustGotStun = Animator.StringToHash("JustGotStun");
    private static readonly int ShiverRatio = Animator.StringToHash("ShiverRatio");
    private static readonly int FakeFall = Animator.StringToHash("FakeFall");
    private static readonly int Sneeze = Animator.StringToHash("Sneeze");
    private static readonly int SneezeMultiplier = Animator.StringToHash("SneezeMultiplier");
    private static readonly int Stretch = Animator.StringToHash("Stretch");
    private static readonly int RollExecute = Animator.StringToHash("RollExecute");

    #endregion

    #region Ready

    /// <summary>
    /// HeadRendererTrans, BodyRendererTrans and Animator are dereferenced here, so they must be
    /// assigned in the inspector before Awake runs.
    /// </summary>
    private void Awake()
    {
        _hlb = GetComponent<ALRARO.VeldaRia.HuangLaoBing>();
        _facePresentation = GetComponentInChildren<FacePresentation>();
        _allPerRendererDataSetter = GetComponentsInChildren<AlraroRenderDataSetter>();
        _headRenderDataSetter = HeadRendererTrans.GetComponent<AlraroRenderDataSetter>();
        _bodyRenderDataSetter = BodyRendererTrans.GetComponent<AlraroRenderDataSetter>();
        _wbtAnimator = Animator.GetComponent<WbtAnimator>();
        _hlbAnimationEvent = GetComponentInChildren<HlbAnimationEvent>();
        _allTrails = GetComponentsInChildren<SpriteTrail.SpriteTrail>();

        // Every listener added here is removed in OnDestroy; otherwise the global bus would keep
        // calling into a destroyed component.
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(OnHlbHurt);
        EventChannelBus.Lib.OnHlbDied.AddListener(OnHlbDied);
        EventChannelBus.Lib.OnHlbJumpBase.AddListener(OnHlbJump);
        EventChannelBus.Lib.OnHlbJumpDouble.AddListener(OnHlbJump);
        _hlb.Controller.OnGotGround += OnHlbGotGround;
    }

    private void Start()
    {
        // The dust effect is parented to the character and kept alive with AutoDestroy off; Update
        // then only switches its emission on and off.
        _walkingDustVo = VfxManager.SpawnEffect(VfxManager.PtrLib.WalkingDust, _hlb.transform.position,
            Quaternion.identity, _hlb.transform);
        _walkingDustVo.AutoDestroy = false;
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(OnHlbHurt);
        EventChannelBus.Lib.OnHlbDied.RemoveListener(OnHlbDied);
        EventChannelBus.Lib.OnHlbJumpBase.RemoveListener(OnHlbJump);
        EventChannelBus.Lib.OnHlbJumpDouble.RemoveListener(OnHlbJump);
        _hlb.Controller.OnGotGround -= OnHlbGotGround;
    }

    #endregion


    /// <summary>
    /// Previous frame's position, used to derive vertical speed from actual movement.
    /// </summary>
    private Vector2 _lastUpdatePos;

    public void Update()
    {
        Vector2 updatePos = _hlb.transform.position;
        Vector2 diff = updatePos - _lastUpdatePos;
        _lastUpdatePos = updatePos;

        // For example, rising 0.1 units in a 1/60 s frame is 6 units per second, which gives 6/13
        // ≈ 0.46; falling at 26 units per second gives -2, clamped to -1. A zero deltaTime yields
        // 0 instead of dividing by zero.
        float yDirNormalized = Time.deltaTime > 0f ? Mathf.Clamp(diff.y / Time.deltaTime / 13f, -1f,
            1f) : 0f; // velocity.y 在空中应该表现的值：处于起跳初速度时 1 ，不受重力，受限最大速度时 -1 ，受重力

        // Holding the primary skill key shows the Angry face on layer 0; releasing it returns to
        // Fine.
        bool keepExpression = HyInputManager.GetSkillKey(HlbHandleSkill.SkillSlot.Primary, GetKeyTypeEnum.Stay);
        _facePresentation.SetLayer0(keepExpression
            ? FacePresentation.PawnFaceTypeLayer0.Angry
            : FacePresentation.PawnFaceTypeLayer0.Fine);

        // Intermission shares the Down pose and death shares the Stun pose; FakeFall is always
        // cleared. If no state matches, the bools keep last frame's values.
        if (_hlb.IsInIntermissionState())
        {
            Animator.SetBool(FakeFall, false);
            Animator.SetBool(Down, true);
            Animator.SetBool(Stun, false);
        }
        else if (_hlb.IsInFineState())
        {
            Animator.SetBool(FakeFall, false);
            Animator.SetBool(Down, false);
            Animator.SetBool(Stun, false);
        }
        else if (_hlb.IsInStunState())
        {
            Animator.SetBool(FakeFall, false);
            Animator.SetBool(Down, false);
            Animator.SetBool(Stun, true);
        }
        else if (_hlb.IsInDownState())
        {
            Animator.SetBool(FakeFall, false);
            Animator.SetBool(Down, true);
            Animator.SetBool(Stun, false);
        }
        else if (_hlb.IsInDieState())
        {
            Animator.SetBool(FakeFall, false);
            Animator.SetBool(Down, false);
            Animator.SetBool(Stun, true);
        }

        // Layer 1 is chosen here, but the shiver check further down can still override it with Sad
        // in the same frame.
        if (_hlb.IsInStunState())
        {
            _facePresentation.SetLayer1(FacePresentation.PawnFaceTypeLayer1.Sad);
        }
        else if (_hlb.IsInDieState())
        {
            _facePresentation.SetLayer1(FacePresentation.PawnFaceTypeLayer1.Blank);
        }
        else if (_hlb.IsInIntermissionState())
        {
            _facePresentation.SetLayer1(FacePresentation.PawnFaceTypeLayer1.Dizzy);
        }
        else
        {
            _facePresentation.SetLayer1(FacePresentation.PawnFaceTypeLayer1.None);
        }

        #region Rotate

        // Stick input is reduced to -1, 0 or 1 and flipped when facing left, then spun at 960
        // degrees per second; in the air 0.666 lowers that to about 639. RideRotateTrans is
        // rotated when assigned, otherwise the body renderer.
        if (_hlb.Controller.HorizontalMoveAbilityEnable)
        {
            float input = InputSign(HyInputManager.GetLeftStick());
            input *= _hlb.Face == HlbFaceDirEnum.Right ? 1 : -1;
            if (!_hlb.Controller.IsGrounded())
            {
                input *= 0.666f; // 空中因为没受摩擦，转速会过大
            }
            input *= _hlb.Controller.HorizontalInputMultiplier;
            if (RideRotateTrans)
            {
                RideRotateTrans.Rotate(0, 0, -input * 960 * WbtTree.GeneralDeltaTime);
            }
            else
            {
                BodyRendererTrans.Rotate(0, 0, -input * 960 * WbtTree.GeneralDeltaTime);
            }
        }


        #endregion

        #region 「落地」拉伸

        // Once grounded, scale eases back to one at 1 unit per second and the hat returns to its
        // origin at 8 units per second.
        if (_hlb.Controller.IsGrounded())
        {
            Vector3 targetScale = Animator.transform.localScale;
            Animator.transform.localScale = Vector3.MoveTowards(targetScale, Vector3.one, 1 * WbtTree.GeneralDeltaTime);
            Vector3 targetCapPos = HatRendererTrans.localPosition;
            HatRendererTrans.localPosition =
                Vector3.MoveTowards(targetCapPos, Vector3.zero, 8 * WbtTree.GeneralDeltaTime);
        }
        else if (_hlb.IsInStunState() || _hlb.IsInDieState())
        {
            Animator.transform.localScale = Vector3.one;
            HatRendererTrans.localPosition = Vector3.zero;
        }
        else
        {
            Vector3 targetScale = Animator.transform.localScale;
            // For 0.2 s after LastGetUpFlowTime a fixed squash of 1.15 by 0.85 is used, whatever
            // the vertical speed.
            if (WbtTree.GeneralTimeSinceLoad - _hlb.LastGetUpFlowTime < 0.2f)
            {
                targetScale.x = 1.15f;
                targetScale.y = 0.85f;
            }
            else if (yDirNormalized < -0.5f)
            {
                targetScale.x = 1.3f;
                targetScale.y = 0.7f;
            }
            else if (yDirNormalized < 0f)
            {
                // Between -0.5 and 0 the shape is interpolated, for example -0.25 gives 1.15 wide
                // by 0.85 tall.
                targetScale.x = EvroVel.Tool.Utility.Remap(yDirNormalized, -0.5f, 0f, 1.3f, 1);
                targetScale.y = EvroVel.Tool.Utility.Remap(yDirNormalized, -0.5f, 0f, 0.7f, 1f);
            }
            else
            {
                // Rising narrows and lengthens the body: 0.5 gives 0.75 by 1.25, and 1 gives 0.5
                // by 1.5.
                targetScale.x = EvroVel.Tool.Utility.Remap(yDirNormalized, 0, 1, 1, 0.5f);
                targetScale.y = EvroVel.Tool.Utility.Remap(yDirNormalized, 0, 1, 1, 1.5f);
            }

            // The factor is 0.5 at 60 fps, so the scale covers half the remaining gap each frame;
            // Vector3.Lerp clamps factors above 1.
            Animator.transform.localScale =
                Vector3.Lerp(Animator.transform.localScale, targetScale, WbtTree.GeneralDeltaTime * 30);

            Vector3 targetCapPos = HatRendererTrans.localPosition;
            // The hat sits 0.3 above its origin at full fall and 0.3 below at full rise, with no
            // easing.
            targetCapPos.y = EvroVel.Tool.Utility.Remap(yDirNormalized, -1, 1, 0.3f, -0.3f);
            HatRendererTrans.localPosition = targetCapPos;
        }

        #endregion

        #region Horizontal Speed

        // Unlike the spin, the raw stick value is used. It is flipped by facing and cut to 40% in
        // the air, and the animator value then moves toward it at 5 per second.
        float horizontalSpeed = HyInputManager.GetLeftStick();
        horizontalSpeed *= _hlb.Face == HlbFaceDirEnum.Right ? 1 : -1;
        // 空中时减慢走路动画
        if (!_hlb.Controller.IsGrounded())
        {
            horizontalSpeed *= 0.4f;
        }

        float currentSpeed = Animator.GetFloat(HorizontalSpeed);
        currentSpeed = Mathf.MoveTowards(currentSpeed, horizontalSpeed, 5 * WbtTree.GeneralDeltaTime);
        Animator.SetFloat(HorizontalSpeed, currentSpeed);

        _shiverRatio = Mathf.MoveTowards(_shiverRatio, 0f, WbtTree.GeneralDeltaTime * ShiverRatioChangeSpeed);
        Animator.SetFloat(ShiverRatio, _shiverRatio);

        // Maps shiver 0..1 to a multiplier of 1..2, so the effect is strongest at the moment of
        // ShiverOnce.
        _headRenderDataSetter.SetRuntimeMultiplier("_Scope",
            EvroVel.Tool.Utility.Remap(_shiverRatio, 0f, 1f, 1f, 2f)); // 額の膨張効果

        // Placed after the state-based face choice so a shiver shows Sad even in the Fine state.
        if (_shiverRatio > 0f)
        {
            _facePresentation.SetLayer1(FacePresentation.PawnFaceTypeLayer1.Sad);
        }

        #endregion

        EvroVel.Tool.Utility.EnableParticleSystem(_walkingDustVo.ParticleSystem, _hlb.Controller.IsGrounded());
        // Recorded only while moving down, so when grounding stops the fall, the landing handler
        // still sees the last falling value.
        if (_hlb.Controller.IsMovingDown())
        {
            _lastFrameVerticalSpeedRatio = yDirNormalized;
        }

        Color targetHeadMultiplier = Color.white;
        Color targetBodyMultiplier = Color.white;

        // The flash is skipped when GeneralScale is below 1. Color.Lerp clamps the negative half
        // of the sine to InvincibleColor, and one cycle lasts 2π/30 ≈ 0.21 s.
        bool invincible = _hlb.IsInvincible && WbtTree.GeneralScale >= 1;
        bool recoveryRed = _hlb.TargetRecoveryHp > _hlb.AcHp.CurrentHp;

        if (invincible)
        {
            float ratio = Mathf.Sin(WbtTree.GeneralTimeSinceLoad * 30);
            targetHeadMultiplier = targetBodyMultiplier = Color.Lerp(InvincibleColor, Color.white, ratio);
        }
        else if (recoveryRed)
        {
            targetHeadMultiplier = AngryHeadColor;
            targetBodyMultiplier = AngryBodyColor;
        }

        // When neither condition holds, both tints go back to white, which clears any earlier
        // flash or red.
        _headRenderDataSetter.SetRuntimeMultiplier("_TintColor", targetHeadMultiplier);
        _bodyRenderDataSetter.SetRuntimeMultiplier("_TintColor", targetBodyMultiplier);

        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.ForceToWearHat))
        {
            EvroVel.Tool.Utility.SetActive(HatRenderer.gameObject, false);
        }
        else
        {
            EvroVel.Tool.Utility.SetActive(HatRenderer.gameObject, _showHat);
        }
    }


    /// <summary>
    /// Fires the landing trigger with layer 1 weight set to the strength; used by landings and by
    /// ShowHat.
    /// </summary>
    public void AnimationBounceOnce(float bounceStrength, float bounceSpeed)
    {
        Animator.SetTrigger(JustGotGrounded);
        Animator.SetLayerWeight(1, bounceStrength);
        Animator.SetFloat(BounceSpeed, bounceSpeed);
    }

    /// <summary>
    /// Values within 0.1 of zero count as no input; anything else becomes -1 or 1.
    /// </summary>
    private int InputSign(float input)
    {
        if (Mathf.Abs(input) < 0.1f) return 0;
        return (int)Mathf.Sign(input);
    }

    /// <summary>
    /// The explosion is spawned without a parent at the body, and the ink is spawned facing along
    /// the head's up vector and parented to the head.
    /// </summary>
    private void OnHlbDied(EventChannelSO eventChannelSO)
    {
        VfxManager.SpawnEffect(VfxManager.PtrLib.BlackExplosion, BodyRendererTrans.position, Quaternion.identity,
            null);
        VfxManager.SpawnEffect(VfxManager.PtrLib.InkBlood, HeadRendererTrans.position,
            Quaternion.LookRotation(HeadRendererTrans.up), HeadRendererTrans);
    }

    /// <summary>
    /// Uses the same effects as death plus the stun trigger.
    /// </summary>
    private void OnHlbHurt(EventChannelSO eventChannelSO)
    {
        VfxManager.SpawnEffect(VfxManager.PtrLib.BlackExplosion, BodyRendererTrans.position, Quaternion.identity,
            null);
        VfxManager.SpawnEffect(VfxManager.PtrLib.InkBlood, HeadRendererTrans.position,
            Quaternion.LookRotation(HeadRendererTrans.up), HeadRendererTrans);
        Animator.SetTrigger(JustGotStun);
    }


    /// <summary>
    /// Subscribed to both the base and the double jump channels.
    /// </summary>
    private void OnHlbJump(EventChannelSO eventChannelSO)
    {
        VfxManager.SpawnEffect(VfxManager.PtrLib.Jump, transform.position, Quaternion.identity, transform);
        HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_JUMP, base.gameObject);
    }

    private void OnHlbGotGround(float speed)
    {
        // A ratio of -1 gives strength 1 and speed 1, and -0.75 or above gives 0.6 and 2. For
        // example, -0.875 gives 0.8 and 1.5, so faster falls bounce larger and slower.
        float strength = EvroVel.Tool.Utility.ClampRemap(_lastFrameVerticalSpeedRatio, -1f, -0.75f, 1f, 0.6f);
        float speedMultiplier = EvroVel.Tool.Utility.ClampRemap(_lastFrameVerticalSpeedRatio, -1f, -0.75f, 1f, 2f);
        AnimationBounceOnce(strength, speedMultiplier);
        VfxManager.SpawnEffect(VfxManager.PtrLib.GetGround, transform.position, Quaternion.identity, null);
        // Landing speeds of 5 to 15 map to an RTPC of 0 to 1, so 10 gives 0.5; it is set before
        // the event is posted so the sound uses it.
        float groundBounceRTPC = EvroVel.Tool.Utility.ClampRemap(speed, 5, 15, 0f, 1f);
        HyAudio.SetRTPC(AK.GAME_PARAMETERS.GP_HLB_GETGROUND, groundBounceRTPC, base.gameObject);
        HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_GET_GROUND, base.gameObject);
    }


    #region Public Function

    public void SetSneeze(bool b, float speedMultiplier)
    {
        Animator.SetBool(Sneeze, b);
        Animator.SetFloat(SneezeMultiplier, speedMultiplier);
    }

    public void SetRollExecute(bool b)
    {
        Animator.SetBool(RollExecute, b);
    }

    public void SetStretch(bool b)
    {
        Animator.SetBool(Stretch, b);
    }

    public void SetCrouching(bool b)
    {
        Animator.SetBool(Crouch, b);
    }

    /// <summary>
    /// Stops animator-driven motion, while Update keeps writing parameters.
    /// </summary>
    public void EnableAnimator(bool b)
    {
        Animator.enabled = b;
    }

    /// <summary>
    /// Showing the hat plays a full-strength bounce, and hiding it does not.
    /// </summary>
    public void ShowHat(bool b)
    {
        _showHat = b;
        if (_showHat)
        {
            AnimationBounceOnce(1f, 1f);
        }
    }


    public void ShiverOnce()
    {
        _shiverRatio = 1f;
    }

    #region Trail

    /// <summary>
    /// Filled in Awake; null! only silences the nullable warning until then.
    /// </summary>
    private SpriteTrail.SpriteTrail[] _allTrails = null!;

    public void ShowTrail(bool b)
    {
        foreach (SpriteTrail.SpriteTrail trail in _allTrails)
        {
            if (b)
            {
                trail.EnableTrail();
            }
            else
            {
                trail.DisableTrail();
            }
        }
    }

    #endregion

    /// <summary>
    /// Passing false hides the face object and the head and body renderers; the hat and scarf
    /// renderers are not changed here.
    /// </summary>
    public void SetTransparent(bool visible)
    {
        this.FacePresentation.gameObject.SetActive(visible);
        HeadRenderer.enabled = visible;
        BodyRenderer.enabled = visible;
    }

    #endregion
}
