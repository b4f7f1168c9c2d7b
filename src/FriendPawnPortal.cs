/*
 * Drives a portal's lights, animators and air wall through a small state machine updated each
 * frame. It stays Idle until ToPrepare is called. In Prepare it waits for HuangLaoBing's center to
 * be inside TriggerActive while grounded. StartUp then returns to Prepare if HuangLaoBing leaves,
 * or after 0.5 seconds calls PortalDie, raises the air wall and becomes Active for good. Awake
 * also hooks the FriendPawn's come-out and face events to change the skin and place the platform.
 */
using System;
using EvroVel.EventChannelBus.Runtime;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class FriendPawnPortal : MonoBehaviour
{
    private enum StateEnum
    {
        Idle,
        Prepare,
        StartUp,
        Active
    }
    
    public SimpleSkin SimpleSkin;
    public Collider2D TriggerActive;
    
    public Animator PawnAnimator;
    public Animator PlatformAnimator;
    
    public SpriteRenderer LightStartUp;
    public SpriteRenderer LightActive;
    
    public GameObject AirWallGo;
    
    private FriendPawn _friendPawn;

    private StateEnum _state;
    private float _timer;

    /// <summary>
    /// The air wall and both lights start hidden; the lights fade in only during StartUp and
    /// Active.
    /// </summary>
    private void Awake()
    {
        AirWallGo.gameObject.SetActive(false);
        LightStartUp.color = Color.clear;
        LightActive.color = Color.clear;
        
        _friendPawn = GetComponent<FriendPawn>();
        _friendPawn.OnComeOut += () =>
        {
            SimpleSkin.ChangeSkin(RunManager.Instance.GetCurrentLevel().ThemeSO.MapFriendSkinIndex);
        };
        _friendPawn.OnSetFace += (leftOrRight) =>
        {
            // True puts the platform 3 units left at normal scale; false puts it 3 units right and
            // mirrors it on x.
            PlatformAnimator.transform.localPosition = Vector3.right * (leftOrRight ? -3 : 3);
            PlatformAnimator.transform.localScale = new Vector3(leftOrRight ? 1 : -1, 1, 1);
        };
    }

    public void ToPrepare()
    {
        _timer = 0;
        _state = StateEnum.Prepare;
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        switch (_state)
        {
            case StateEnum.Idle:
                // A lerp factor of 5 times the delta moves part of the remaining way each frame;
                // with a GeneralDeltaTime of 1/60, each frame covers 1/12 of the way to clear.
                LightStartUp.color = Color.Lerp(LightStartUp.color, Color.clear, 5 * WbtTree.GeneralDeltaTime);
                LightActive.color = Color.Lerp(LightActive.color, Color.clear, 5 * WbtTree.GeneralDeltaTime);
                
                PawnAnimator.SetBool("Attack", false);
                PawnAnimator.SetBool("Prepare", false);
                PlatformAnimator.SetBool("Active", false);
                
                _timer += WbtTree.GeneralDeltaTime;
                break;
            case StateEnum.Prepare:
                LightActive.color = Color.Lerp(LightActive.color, Color.clear, 5 * WbtTree.GeneralDeltaTime);
                LightStartUp.color = Color.Lerp(LightStartUp.color, Color.clear, 5 * WbtTree.GeneralDeltaTime);
                
                PawnAnimator.SetBool("Prepare", true);
                PawnAnimator.SetBool("Attack", false);
                PlatformAnimator.SetBool("Active", false);
                
                // Entering StartUp needs HuangLaoBing to be grounded, while staying in it only
                // needs the center inside the trigger.
                if (CheckHlb(TriggerActive, true))
                {
                    PawnAnimator.SetBool("Attack", true);
                    _timer = 0;
                    _state = StateEnum.StartUp;
                }
                break;
            case StateEnum.StartUp:
                LightActive.color = Color.Lerp(LightActive.color, Color.clear, 5 * WbtTree.GeneralDeltaTime);
                LightStartUp.color = Color.Lerp(LightStartUp.color, Color.white, 5 * WbtTree.GeneralDeltaTime);

                _timer += WbtTree.GeneralDeltaTime;
                //out of trigger
                if (!CheckHlb(TriggerActive, false))
                {
                    // Leaving at 0.35 s or later, but before 0.5 s, fires the scare event and
                    // bark; leaving earlier returns to Prepare silently.
                    if (_timer >= 0.35f)
                    {
                        EventChannelBus.Lib.OnHlbPortalScare.Trigger();
                    
                        BarkSystem.Instance.Bark("huanglaobing", "friend_portal_scare");
                    }
                    
                    _timer = 0;
                    _state = StateEnum.Prepare;
                    return;
                }
                
                // Reaching 0.5 s inside the trigger activates the portal; nothing leads out of
                // Active afterwards.
                if (_timer >= 0.5f)
                {
                    BattleLogic.Instance.HuangLaoBing.PortalDie();

                    AirWallGo.gameObject.SetActive(true);
                    PlatformAnimator.SetBool("Active", true);
                    
                    _timer = 0;
                    _state = StateEnum.Active;
                }
                break;
            case StateEnum.Active:
                LightActive.color = Color.Lerp(LightActive.color, Color.white, 30f * WbtTree.GeneralDeltaTime);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    

    /// <summary>
    /// Tests HuangLaoBing's center point against the collider, and when asked also requires its
    /// controller to report grounded.
    /// </summary>
    private bool CheckHlb(Collider2D triggerCol, bool mustOnGround)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        Vector2 hlbPos = hlb.CenterPosition;
        bool result = triggerCol.OverlapPoint(hlbPos);
        if (mustOnGround)
        {
            result &= hlb.Controller.IsGrounded();
        }

        return result;
    }
}
