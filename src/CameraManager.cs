/*
 * Central camera controller, reachable through the static Instance set in Awake. It caches the
 * effect components on its own GameObject and the confiners under MixingTree. Once SetHuangLaoBing
 * has supplied the player, it keeps three tracking points updated every frame: player, reticle and
 * current friend. Public methods either tween MixingTree between its layered virtual cameras or
 * fire combinations of shake, radial blur, vignette, lens distortion and bloom at a world position
 * converted to viewport space. SetCamNearPara and Layer3_ToNormal share the friend-tracking state
 * that Update reads.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;using ALRARO;
using ALRARO.VeldaRia;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Tick moves CurrentValue toward TargetValue by at most deltaTime * MoveSpeed and never
    /// overshoots; for example, 1 toward 0 at speed 2.857 with deltaTime 0.1 gives about 0.714.
    /// With MoveSpeed 0 the value stays put.
    /// </summary>
    [System.Serializable]
    public class SliderWrapper
    {
        public float CurrentValue, TargetValue, MoveSpeed;
        public void Tick(float deltaTime)
        {
            CurrentValue = Mathf.MoveTowards(CurrentValue, TargetValue, deltaTime * MoveSpeed);
        }
    }
    
    public static CameraManager Instance
    {
        get;
        private set;
    }

    public HyCameraMixingTree MixingTree;
    CinemachineConfiner2D[] _confinerArr;
    [HeaderAttribute("Other:")]
    public Transform PointHuangLaoBing, PointReticle, PointCurrentFriend;Transform _currentFriendTrans;
    public float PointCurrentFriendMoveSpeed = 8f;    
    float _upOffsetForNearCamera;
    HuangLaoBing _huangLaoBing;
    public Camera MainCam, UiCam;
    
    CameraEffect_RadialBlur _radialBlur;
    CameraEffect_ColorLut _colorLut;
    CameraEffect_Vignette _vignette;
    CameraEffect_Shake _shake;
    CameraEffect_CheapFocus _focus;
    CameraEffect_LensDistortion _lensDistortion;
    CameraEffect_Bloom _bloom;
    CinemachineBrain _brain;

    public IntermissionEffect Intermission;
    
    private void Awake()
    {
        Instance = this;
        _brain = GetComponentInChildren<CinemachineBrain>();
        
        TryGetComponent(out _colorLut);
        TryGetComponent(out _vignette);
        TryGetComponent(out _radialBlur);
        TryGetComponent(out _shake);
        TryGetComponent(out _focus);
        TryGetComponent(out _lensDistortion);
        TryGetComponent(out _bloom);
        
        // Confiners are collected once, so any added under MixingTree later are not resized by
        // SetConfiner.
        _confinerArr = MixingTree.GetComponentsInChildren<CinemachineConfiner2D>();
        ResetMixingTree();
    }

    private void Update()
    {
        // Nothing is tracked until SetHuangLaoBing supplies the player, and tracking freezes while
        // the game is paused.
        if (!_huangLaoBing)
            return;
        if (MomentController.Instance.GamePause)
            return;
        PointHuangLaoBing.position = _huangLaoBing.transform.position;
        PointReticle.position = HyInputManager.CurrentMouseWorldPos;
        // Follows the friend, raised by the near-camera offset, or falls back to the player point
        // when no friend is set. Storing the target as a Vector2 and passing it to MoveTowards
        // sets its z to 0.
        Vector2 targetPoint = _currentFriendTrans
            ? _currentFriendTrans.position + _upOffsetForNearCamera * Vector3.up
            : PointHuangLaoBing.position;
        // The point moves at most PointCurrentFriendMoveSpeed units per second on the general
        // clock; for example, 8 * 0.02 = 0.16 units in a 20 ms frame.
        PointCurrentFriend.position = Vector3.MoveTowards(PointCurrentFriend.position, targetPoint, PointCurrentFriendMoveSpeed * WbtTree.GeneralDeltaTime);
    }
    
    public Vector2 GetCurrentTopCenterPos()
    {
        // Orthographic size is half the view height, so this gives the centre of the top edge of
        // the main camera's view.
        return MainCam.transform.position + Vector3.up * MainCam.orthographicSize;
    }
    
    public void SetHuangLaoBing(HuangLaoBing hlb)
    {
        _huangLaoBing = hlb;
    }

    public void ResetPlayNormalCamera()
    {
        // Requires SetHuangLaoBing to have been called first.
        MixingTree.Layer3_Normal.ForceCameraPosition(_huangLaoBing.transform.position, Quaternion.identity);
    }

    public void ResetMixingTree()
    {
        MixingTree.ResetMixingTree();
    }

    public void SetConfiner(Vector2 size)
    {
        foreach (CinemachineConfiner2D confiner in _confinerArr)
        {
            Collider2D collider2D = confiner.m_BoundingShape2D;
            // The box is sized to the requested area with its bottom edge at the collider's
            // origin: size (20, 10) spans x −10..10 and y 0..10.
            BoxCollider2D boxCollider2D = collider2D.GetComponentInChildren<BoxCollider2D>();
            boxCollider2D.size = new Vector2(size.x, size.y);
            boxCollider2D.offset = new Vector2(0, size.y / 2);
            // The composite shape is rebuilt and the confiner cache is cleared so the new bounds
            // are actually used.
            collider2D.GetComponent<CompositeCollider2D>().GenerateGeometry();
            confiner.InvalidateCache();
        }
    }

    public void SetCamPlayNormalOrthoSize(float size)
    {
        MixingTree.Layer3_Normal.m_Lens.OrthographicSize = size;
    }
    
    public void SetCamNearPara(Transform follow, float upOffsetForCamera)
    {
        // Read by Update to steer PointCurrentFriend, and cleared again by Layer3_ToNormal.
        _currentFriendTrans = follow;
        _upOffsetForNearCamera = upOffsetForCamera;
    }

    public void Layer2_ToCloseUp(Transform target, float zoomDuration, float size = 5f)
    {
        MixingTree.Layer2_CloseUp.m_Lens.OrthographicSize = size;
        MixingTree.Layer2_CloseUp.Follow = target;
        MixingTree.Tween(MixingTree.Layer1_Playing, MixingTree.Layer2_CloseUp, zoomDuration);
    }
    public void Layer2_SetCloseUpTarget(Transform target)
    {
        MixingTree.Layer2_CloseUp.Follow = target;
    }
    public void Layer2_ToCloseUp(Vector2 pos, float zoomDuration, float size = 5f)
    {
        MixingTree.Layer2_CloseUp.m_Lens.OrthographicSize = size;
        // Follow is cleared so the close-up camera stays at pos instead of tracking a previous
        // target.
        MixingTree.Layer2_CloseUp.Follow = null;
        MixingTree.Layer2_CloseUp.transform.position = pos;
        MixingTree.Tween(MixingTree.Layer1_Playing, MixingTree.Layer2_CloseUp, zoomDuration);
    }
    public void Layer2_ToFree(float zoomDuration, Ease ease = Ease.InOutSine)
    {
        MixingTree.Tween(MixingTree.Layer1_Playing, MixingTree.Layer2_Free, zoomDuration, ease);
    }
    public void Layer2_ToExecute(Transform target, float durationMul)
    {
        MixingTree.Layer2_Execute.Follow = target;
        // The blend time scales from 0.2 s; for example, durationMul 1.5 gives 0.3 s.
        MixingTree.Tween(MixingTree.Layer1_Playing, MixingTree.Layer2_Execute, .2f * durationMul);
    }
    public void Layer2_ToBossEnter(Transform target)
    {
        MixingTree.Layer2_BossEnter.transform.position = target.position;
        MixingTree.Tween(MixingTree.Layer1_Playing, MixingTree.Layer2_BossEnter, .3f, Ease.InCubic);
    }
    public void Layer3_ToFriendNear()
    {
        MixingTree.Tween(MixingTree.Layer2_Free, MixingTree.Layer3_FriendNear, .7f);
    }
    public void Layer3_ToNormal()
    {
        _currentFriendTrans = null;
        MixingTree.Tween(MixingTree.Layer2_Free, MixingTree.Layer3_Normal, .7f);
    }
    public void Layer1_ToPlaying()
    {
        MixingTree.Tween(MixingTree.Layer0_Root, MixingTree.Layer1_Playing, 1f);
    }
    public void FocusStart(Vector2 pos, Vector2 size)
    {
        _focus.Toggle(true);
        _focus.SetCenter(pos, size);
    }
    public void FocusStop()
    {
        _focus.Toggle(false);
    }
    /// <summary>
    /// Shake amplitude and blur spread pair up per strength: big is 0.6 and 0.1, small is 0.3 and
    /// 0.03. UiShake uses the UI camera for the viewport conversion.
    /// </summary>
    public void ShakeBig(Vector2 worldPos)
    {
        _shake.Trigger(.6f);
        Vector2 viewportPos = MainCam.WorldToViewportPoint(worldPos);
        _radialBlur.Trigger(.1f, viewportPos);
    }
    public void UiShake(Vector2 worldPos)
    {
        _shake.Trigger(1f);
        Vector2 viewportPos = UiCam.WorldToViewportPoint(worldPos);
        _radialBlur.Trigger(.1f, viewportPos);
    }
    public void ShakeSmall(Vector2 worldPos)
    {
        _shake.Trigger(.3f);
        Vector2 viewportPos = MainCam.WorldToViewportPoint(worldPos);
        _radialBlur.Trigger(.03f, viewportPos);
    }
    public void StartExecutedEffect(Vector2 worldPos)
    {
        Vector2 viewportPos = MainCam.WorldToViewportPoint(worldPos);
        // Blur only, at half decay speed, so it lasts 0.7 s instead of 0.35 s.
        _radialBlur.Trigger(.05f, viewportPos, .5f);
    }
    public void DoExecutedEffect(Vector2 worldPos)
    { 
        _shake.Trigger(.33f);
        Vector2 viewportPos = MainCam.WorldToViewportPoint(worldPos);
        _radialBlur.Trigger(.1f, viewportPos);
    }
    public void ChangeColor(bool on)
    {
        _colorLut.Toggle(on);
    }
    public void SetVignette(bool onOff, float mul = 1f)
    {
        _vignette.Toggle(onOff, mul);
    }
    public void SetVignetteCenter(Vector2 worldPos)
    {
        Vector3 center = MainCam.WorldToViewportPoint(worldPos);
        _vignette.SetCenter(center);
    }
    public void PunchFriendUiCeremony(Vector2 worldPos, bool lightOrHeavy)
    {
        Vector3 center = MainCam.WorldToViewportPoint(worldPos);
        _lensDistortion.SetCenter(center);
        // MaxIntensity and BackTime must be set before Trigger, which applies the new value
        // immediately. Light is −0.1 fading back over 0.4 s, and heavy is −0.2 over 0.8 s.
        _lensDistortion.MaxIntensity = lightOrHeavy ? -.1f : -.2f;
        _lensDistortion.BackTime = lightOrHeavy ? .4f : .8f;
        _lensDistortion.Trigger(1, 0);
        _bloom.Trigger(1, 0);
    }
    public void SlowlyAddFriendUiCeremony(Vector2 worldPos)
    {
        Vector3 center = MainCam.WorldToViewportPoint(worldPos);
        _lensDistortion.SetCenter(center);
        _lensDistortion.MaxIntensity = -.25f;
        _lensDistortion.BackTime = .5f;
        // Grows from no distortion to the full −0.25 over 0.5 s and holds there until another
        // trigger.
        _lensDistortion.Trigger(0, 1);
        _bloom.Trigger(0, 0.4f);
    }
    public void EatCan(Vector2 worldPos)
    {
        Vector3 center = MainCam.WorldToViewportPoint(worldPos);
        _lensDistortion.SetCenter(center);
        _lensDistortion.MaxIntensity = -.1f;
        _lensDistortion.BackTime = .3f;
        _lensDistortion.Trigger(1, 0);
        _bloom.Trigger(1, 0);
    }
}
