/*
 * Squashes and stretches a transform each frame from the actor's movement. Within 0.2 seconds of
 * an attraction it targets a fixed stretch; otherwise the target follows vertical speed, and the
 * transform eases toward that target. Animator is either set in the inspector or chosen by
 * AutoSetupAnimator.
 */
using EvroVel.Tool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;
using ALRARO;

[DisallowMultipleComponent]
public class ActorComponentClassicAnimation : MonoBehaviour
{
    #region Input
    [FormerlySerializedAs("AnimationRoot")] public Transform UpdateVerticalScaleBySpeedTrans;
    public bool UpdateVerticalScaleBySpeed = true;
    #endregion

    #region Comp
    public Animator Animator;
    #endregion

    #region Cache
    private ActorComponentBase _acBase;
    private ActorComponentMovement _acMovement;
    #endregion

    #region UnityFunc
    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acMovement = GetComponent<ActorComponentMovement>();
    }

    private void Update()
    {
        if (!UpdateVerticalScaleBySpeed)
        {
            return;
        }

        float verticalScale, horizontalScale;
        // Shortly after LastAttractedTime, the fixed target of 1.1 and 0.9 is used regardless of
        // speed.
        if (WbtTree.GeneralTimeSinceLoad - _acMovement.LastAttractedTime < 0.2f)
        {
            verticalScale = 1.1f;
            horizontalScale = 0.9f;
        }
        else
        {
            var speedY = _acMovement.Velocity.y;
            if (speedY > 0)
            {
                // Rising speeds from 0 to 20 map linearly onto 1 to 0.5 for one axis and 1 to 1.5
                // for the other; for example, speed 10 gives 0.75 and 1.25.
                verticalScale = Utility.Remap(speedY, 0, 20, 1, 0.5f);
                horizontalScale = Utility.Remap(speedY, 0, 20, 1, 1.5f);
            }
            else
            {
                // Falling speeds from 0 to -5 map onto 1 to 1.3 and 1 to 0.7, clamped at the ends.
                // For example, -2.5 gives 1.15 and 0.85, and anything faster than -5 stays at 1.3
                // and 0.7.
                verticalScale = Utility.ClampRemap(speedY, 0, -5, 1, 1.3f);
                horizontalScale = Utility.ClampRemap(speedY, 0, -5, 1, 0.7f);
            }
        }
        if (UpdateVerticalScaleBySpeedTrans)
        {
            // The value named verticalScale goes into local X and horizontalScale into local Y.
            var targetValue = new Vector3(verticalScale, horizontalScale, 1);
            // Each frame closes 10 × delta time of the remaining gap, which is about a sixth of it
            // at 60 frames per second.
            UpdateVerticalScaleBySpeedTrans.localScale = Vector3.Lerp(UpdateVerticalScaleBySpeedTrans.localScale, targetValue, 10*WbtTree.GeneralDeltaTime);
        }
    }
    #endregion

    #region AutoSetup
    private void AutoSetupAnimator()
    {
        var allAnimators = GetComponentsInChildren<Animator>();
        var otherAnimators = System.Linq.Enumerable.ToList(allAnimators);
        // Only the first animator whose name contains "Saiyan" is excluded. Exactly one animator
        // must remain; otherwise the count and each candidate are logged as errors and Animator is
        // left unchanged.
        var saiyan = System.Linq.Enumerable.FirstOrDefault(allAnimators, animator => animator.name.Contains("Saiyan"));
        if (saiyan)
        {
            otherAnimators.Remove(saiyan);
        }
        if (otherAnimators.Count == 1)
        {
            Animator = otherAnimators[0];
        }
        else
        {
            Debug.LogError($"AutoSetupAnimator {name} {otherAnimators.Count}");
            foreach (var animator in otherAnimators)
            {
                Debug.LogError(animator);
            }
        }
    }
    #endregion
}
