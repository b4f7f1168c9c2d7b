/*
 * Switches between layered Cinemachine mixing cameras. Tween drives one child of a parent mixing
 * camera to weight 1 and every sibling to 0, either instantly or with speed-based tweens. At most
 * one tween runs per child camera, so a new transition cancels the old one on the same camera.
 * ResetMixingTree snaps Root to Title, Playing to Free and Free to Normal.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using ALRARO;

/// <summary>
/// 挂在MixingTree上
/// </summary>
public class HyCameraMixingTree : MonoBehaviour
{
    public CinemachineMixingCamera Layer0_Root;
    
    public CinemachineVirtualCamera Layer1_Title;
    public CinemachineMixingCamera Layer1_Playing;
    
    public CinemachineVirtualCamera Layer2_Execute;
    public CinemachineVirtualCamera Layer2_CloseUp;
    public CinemachineVirtualCamera Layer2_BossEnter;
    public CinemachineMixingCamera Layer2_Free;
    
    public CinemachineVirtualCamera Layer3_FriendNear;
    public CinemachineVirtualCamera Layer3_Normal;
    
    /// <summary>
    /// Keyed by child camera. An entry is removed when its tween completes or when a later Tween
    /// call kills it.
    /// </summary>
    private Dictionary<CinemachineVirtualCameraBase, Tween> _runningTween = new Dictionary<CinemachineVirtualCameraBase, Tween>();
    public void Tween(CinemachineMixingCamera parent, CinemachineVirtualCameraBase child, float maxDuration, Ease ease = Ease.InOutSine)
    {
        var cams = parent.ChildCameras;
        // A duration of zero or less sets the weights instantly and creates no tweens.
        if (maxDuration <= 0)
        {
            foreach (var cam in cams)
            {
                var weight = cam == child ? 1 : 0;
                parent.SetWeight(cam, weight);
            }
            
            return;
        }

        // The tween is speed-based, at 1/maxDuration weight units per second, so only a full
        // 0-to-1 change takes maxDuration. For example, maxDuration 0.5 gives speed 2, so a change
        // from 0.3 to 1 takes 0.35 seconds.
        var speed = 1 / maxDuration;
        foreach (var cameraBase in cams)
        {
            if (_runningTween.TryGetValue(cameraBase, out var runningTween))
            {
                // Kill(false) does not fire OnComplete, so the dictionary entry is removed here by
                // hand.
                runningTween.Kill(false);
                _runningTween.Remove(cameraBase);
            }
            var target        = cameraBase == child ? 1 : 0;
            var current       = parent.GetWeight(cameraBase);
            Tween tweenWeight = WbtDOTween.Float(WbtTree.ScaleType.Moment, current, target, speed, f =>
                {
                    parent.SetWeight(cameraBase, f);
                })
                .OnComplete(() => {_runningTween.Remove(cameraBase);})
                .SetEase(ease)
                .SetSpeedBased();
            _runningTween.Add(cameraBase, tweenWeight);
        }
    }
    
    
    [UsedImplicitly]
    public void ResetMixingTree()
    {
        // A zero duration snaps all three layers at once.
        Tween(Layer0_Root, Layer1_Title, 0);
        Tween(Layer1_Playing, Layer2_Free, 0);
        Tween(Layer2_Free, Layer3_Normal, 0);
    }

}
