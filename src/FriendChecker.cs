/*
 * Each frame, this picks which nearby interactive FriendPanel the character is engaged with, then
 * drives that panel's states and the camera. A box overlap around this transform finds the panel.
 * It runs only when the character is fine or down and is also grounded, unless diarrhea is active.
 * The chosen panel is compared with the remembered one: the old panel fades out, the new panel
 * shows its bubble and the camera aims at it. After the character stays grounded and nearly still
 * for longer than CameraNearDelay, the full panel opens once and the camera switches to its near
 * mode. SetHlb must run before the first Update, because Update reads _hlb without a check.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

/// <summary>
/// 用于检查玩家是否靠近了功能性的按钮（触发气泡对话）
/// </summary>
public class FriendChecker : MonoBehaviour
{
    #region 常量

    /// <summary>
    /// Shared buffer for OverlapBoxNonAlloc, so at most 32 colliders are reported per frame and any
    /// extra ones are dropped.
    /// </summary>
    private readonly Collider2D[] _nonAlloc = new Collider2D[32];

    #endregion
    #region 序列化字段
    
    [Header("检测区域")]
    public Vector2 Offset = new Vector2(0f, 0f);
    /// <summary>
    /// Width and height of the box in world units, centred on transform position plus Offset.
    /// </summary>
    public Vector2 Size = new Vector2(0.5f, 1.5f);
    public bool ShowGizmo = false;
    /// <summary>
    /// Seconds to stay grounded and slow before the panel opens, counted with
    /// WbtTree.GeneralDeltaTime.
    /// </summary>
    public float CameraNearDelay = 0.1f;

    #endregion
    #region 私有字段

    private FriendPanel _currentFriendPanel;
    private HuangLaoBing _hlb;
    /// <summary>
    /// One-shot latch so the panel opens only once per approach; it is cleared whenever the target
    /// is switched, entered or left.
    /// </summary>
    private bool _cameraNearStartTriggered;
    private float _cameraNearDelayTimer;

    #endregion
    #region 属性

    public FriendPanel CurrentFriendPanel => _currentFriendPanel;

    #endregion
    #region MonoBehaviour 生命周期

    private void Update()
    {
        FriendPanel targetFriend = null;

        // 在精神状态下允许靠近功能性按钮，进入气泡对话
        var inFineState = _hlb.IsInFineState() || _hlb.IsInDownState();
        // 腹泻时不需要立足地面
        if (!DiarrheaSystem.Instance.IsDiarrheaing && !_hlb.Controller.IsGrounded())
        {
            // When the character is airborne without diarrhea, targetFriend stays null and any
            // current panel fades out below.
            inFineState = false;
        }
        
        if (inFineState)
        {
            // 检测进入触发范围的友好按钮
            int layerFriendPanelTrigger = HyLayer.Layer_FriendPanelTrigger;
            // Turns the layer index into a mask; for example, layer 9 gives 1 << 9 = 512.
            int paraFriendPanelTrigger = 1 << layerFriendPanelTrigger;
            var count =
                Physics2D.OverlapBoxNonAlloc((Vector2)transform.position + Offset, Size, 0, _nonAlloc,
                    paraFriendPanelTrigger);
            for (var i = 0; i < count; i++)
            {
                var col = _nonAlloc[i];
                // Panels are found through the collider's attached Rigidbody2D, so a trigger on
                // the right layer without one is skipped.
                var rb = col.attachedRigidbody;
                if (!rb) continue;
                var fp = rb.GetComponent<FriendPanel>();
                if (!fp || !fp.IsInteractive()) continue;
                targetFriend = fp;
                // The first match in overlap order wins; when several panels overlap, none is
                // compared by distance.
                break;
            }
        }

        // Three cases follow: switch, leave and enter. When the target equals the current panel,
        // or both are null, nothing changes here.
        if (targetFriend && _currentFriendPanel)
        {
            if (targetFriend != _currentFriendPanel)
            {
                _currentFriendPanel.ToFadeOutState();
                _currentFriendPanel = targetFriend;
                if (_currentFriendPanel.IsInteractive())
                {
                    _currentFriendPanel.ToShowBubbleState();
                    // Aims the camera at the panel's transform, raised by that panel's
                    // UpOffsetForCamera.
                    CameraManager.Instance.SetCamNearPara(_currentFriendPanel.transform,_currentFriendPanel.UpOffsetForCamera);
                    // 切换物体时重置延迟计时器
                    _cameraNearDelayTimer = 0f;
                    _cameraNearStartTriggered = false;
                }
            }
        }
        else if (!targetFriend && _currentFriendPanel)
        {
            _currentFriendPanel.ToFadeOutState();
            _currentFriendPanel = null;
            // Leaving a panel returns the camera to normal from the near setup.
            CameraManager.Instance.Layer3_ToNormal();
            // 离开交互物体时重置延迟计时器
            _cameraNearDelayTimer = 0f;
            _cameraNearStartTriggered = false;
        }
        else if (targetFriend && !_currentFriendPanel)
        {
            _currentFriendPanel = targetFriend;
            if (_currentFriendPanel.IsInteractive())
            {
                _currentFriendPanel.ToShowBubbleState();
                CameraManager.Instance.SetCamNearPara(_currentFriendPanel.transform,_currentFriendPanel.UpOffsetForCamera);
                // 进入交互物体时重置延迟计时器
                _cameraNearDelayTimer = 0f;
                _cameraNearStartTriggered = false;
            }
        }
        
        // 检查是否应该切换到 Layer3_ToFriendNear 模式
        if (_currentFriendPanel && _currentFriendPanel.IsInteractive() && 
            Mathf.Abs(_hlb.Controller.LastRealMoveVel.x) < 1f)
        {
            // 在地面且几乎不动时累积延迟计时
            if (_hlb.Controller.IsGrounded())
            {
                // The timer only moves while the character is grounded and horizontal speed is
                // under 1. For example, with CameraNearDelay 0.1 and a 0.02 s delta, frame five
                // reaches exactly 0.1, which is not yet greater, so the panel opens on frame six.
                // While the character moves faster, this block is skipped and the timer keeps its
                // value.
                _cameraNearDelayTimer += WbtTree.GeneralDeltaTime;
            }
            else
            {
                // Leaving the ground restarts the wait from zero.
                _cameraNearDelayTimer = 0f;
            }
            
            // 达到延迟且尚未触发时，显示面板并切换相机
            if (_cameraNearDelayTimer > CameraNearDelay && _currentFriendPanel && !_cameraNearStartTriggered)
            {
                // The latch is set before the calls, so a later frame cannot open the panel again
                // until a target change clears it.
                _cameraNearStartTriggered = true;
                _currentFriendPanel.ToShowPanelState();
                CameraManager.Instance.Layer3_ToFriendNear();
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the same box as the overlap query, and only while the object is selected.
        if (!ShowGizmo) return;
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + new Vector3(Offset.x, Offset.y), Size);
    }
    #endregion
    #region 公共方法

    /// <summary>
    /// Must be called before this component's first Update runs.
    /// </summary>
    public void SetHlb(HuangLaoBing hlb)
    {
        _hlb = hlb;
    }

    #endregion
}
