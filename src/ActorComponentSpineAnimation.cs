/*
 * Wraps a child Spine SkeletonAnimation. Update sets its time scale each frame from this
 * component's scale, the actor's local time scale and the global scale. PlayAnimation starts clips
 * on numbered tracks unless a track is locked, and RootMotionFace exposes facing as the skeleton's
 * X scale.
 */
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;

[DisallowMultipleComponent]
public class ActorComponentSpineAnimation : MonoBehaviour
{
    #region 变量

    private const float RAPID_CHANGE_TIME = 0.01f;
    

    [FormerlySerializedAs("_currentTimeScale")] 
    public float CurrentTimeScale = 1;
    
    /// <summary>
    /// Per-track countdown in seconds, restarted on each play and decremented in Update while not
    /// negative.
    /// </summary>
    private readonly Dictionary<int, float> _rapidChangeTimer = new(); // 用于 Editor 模式检测是否变通过快
    /// <summary>
    /// A set, so repeated AcquireLock calls count once and a single ReleaseLock unlocks the track.
    /// </summary>
    private readonly HashSet<int> _trackLock = new(); // 动画轨道锁，有锁的轨道不响应动画播放请求

    private Spine.AnimationState _animationState;
    private Skeleton _skeleton;
    private SkeletonAnimation _skeletonAnimation;
    private ActorComponentBase _acBase;

    public float RootMotionFace
    {
        // A negative value mirrors the skeleton horizontally.
        get => _skeleton.ScaleX;
        set => _skeleton.ScaleX = value;
    }

    #endregion

    #region Unity

    private void Awake()
    {
        _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        if (_skeletonAnimation)
        {
            _skeleton = _skeletonAnimation.Skeleton;
            _animationState = _skeletonAnimation.AnimationState;
        }

        _acBase = GetComponent<ActorComponentBase>();
    }

    private void Update()
    {
        // Overwrites timeScale every frame, so a value set by SetTimeScale lasts only until the
        // next Update, where CurrentTimeScale is multiplied in again.
        _skeletonAnimation.timeScale = CurrentTimeScale * _acBase.LocalTimeScale * WbtTree.GeneralScale;

        foreach (var key in _rapidChangeTimer.Keys.ToArray())
        {
            if (_rapidChangeTimer[key] >= 0)
                _rapidChangeTimer[key] -= Time.deltaTime;
        }
    }

    #endregion

    #region Public

    public void SetTimeScale(float timeScale)
    {
        CurrentTimeScale = timeScale;
        _skeletonAnimation.timeScale = timeScale;
    }

    public TrackEntry PlayAnimation(int trackId, string animationName, bool loop, bool reverse = false,
        float startTime = 0)
    {
        // A locked track refuses the request, logs which clip holds it and returns null, so
        // callers have to handle a null entry.
        if (_trackLock.Contains(trackId))
        {
            var currentName = _animationState.GetCurrent(trackId).Animation.Name;
            Debug.LogWarning($"动画轨道 {trackId} 被 {currentName} 占用，不播放 {animationName}");
            return null;
        }
        

        if (Application.isEditor)
        {
            if (_rapidChangeTimer.TryGetValue(trackId, out var time) && time > 0)
            {
                var currentName = _animationState.GetCurrent(trackId).Animation.Name;
            }
        }

        _rapidChangeTimer[trackId] = RAPID_CHANGE_TIME;


        var trackEntry = _animationState.SetAnimation(trackId, animationName, loop);
        trackEntry.Reverse = reverse;
        // The start time is set after SetAnimation, and Update(0) applies that pose at once
        // without advancing time.
        trackEntry.TrackTime = startTime;
        _skeletonAnimation.Update(0f);

        return trackEntry;
    }

    public void AcquireLock(int trackId)
    {
        _trackLock.Add(trackId);
    }

    public void ReleaseLock(int trackId)
    {
        _trackLock.Remove(trackId);
    }

    #endregion
}
