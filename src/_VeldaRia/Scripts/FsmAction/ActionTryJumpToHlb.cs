/*
 * Holds two jump solvers that turn a jump's vertical launch speed into a horizontal speed aimed at
 * a target. ActionCalcJumpForceX estimates flight time from rising and falling gravity and divides
 * the clamped horizontal gap by it. ActionCalcJumpVelocityLeiHouerBoss leads a tracked target by
 * its horizontal velocity over an estimated flight time, then lets Kinematic solve the horizontal
 * component. Both compute once in OnEnter, write their result and finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

// ReSharper disable once CheckNamespace
namespace _VeldaRia.Scripts.FsmAction
{
    /// <summary>
    /// 计算X轴左右移速度（给一定的Y轴跳跃速度，换算它跳跃器X轴方向速度）
    /// 该方法中必要参数有：<br/>
    /// 初速度<br/>
    /// 上升加速度与下降加速度（使用自己的 Gravity，还是 Up 与 Down 加速度）
    /// </summary>
    public class ActionCalcJumpForceX : FsmStateAction
    {
        public FsmOwnerDefault Root;

        public FsmFloat JumpSpeedY = 20f;
        public FsmFloat MaxStompDistance = 10f;

        /// <summary>
        /// 边界范围
        /// </summary>
        public FsmFloat BoundaryLeft;

        public FsmFloat BoundaryRight;

        /// <summary>
        /// 上升过程重力环境设置
        /// </summary>
        [HideIf(nameof(HideGravityProperty))]
        public FsmFloat GravityUp;

        /// <summary>
        /// 下降过程重力环境设置
        /// </summary>
        [HideIf(nameof(HideGravityProperty))]
        public FsmFloat GravityDown;

        public bool UseAcMovementGravity = true;

        /// <summary>
        /// 踩踏的目标位置
        /// </summary>
        public FsmVector2 JumpTarget;

        /// <summary>
        /// 踩踏所需的 X 轴速度
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmFloat StoreSpeedX;

        private ActorComponentMovement _acMovement;

        /// <summary>
        /// The gravity fields are hidden in the inspector while the movement component's own
        /// gravity is in use.
        /// </summary>
        public bool HideGravityProperty() => UseAcMovementGravity;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            var gameObject = Fsm.GetOwnerDefaultTarget(Root);
            // The start point comes from Root's transform, while the gravity comes from the
            // owner's movement component, and these can be different objects.
            var selfPoint = gameObject.transform.position;
            var targetPoint = JumpTarget.Value;
            var thisFrameStompForceX = TryStompTarget(JumpSpeedY.Value, selfPoint, targetPoint);

            StoreSpeedX.Value = thisFrameStompForceX;

            Finish();
        }

        private float TryStompTarget(float jumpForceY, Vector2 selfPoint, Vector2 targetPoint)
        {
            float gravityUp;
            float gravityDown;
            if (UseAcMovementGravity)
            {
                gravityUp = _acMovement.Gravity;
                gravityDown = _acMovement.Gravity;
            }
            else
            {
                gravityUp = GravityUp.Value;
                gravityDown = GravityDown.Value;
            }

            // The target x is first kept within BoundaryLeft..BoundaryRight, then the gap is
            // limited to MaxStompDistance either way. With target 30, right bound 20, self 5 and
            // max 10, the gap is 10.
            float dX = Mathf.Clamp(
                Mathf.Clamp(targetPoint.x, BoundaryLeft.Value, BoundaryRight.Value) - selfPoint.x,
                -MaxStompDistance.Value,
                MaxStompDistance.Value);
            // Rise time is vy/gUp, and the fall from the peak height vy²/(2·gUp) under gDown takes
            // vy/√(gUp·gDown). With vy 20 and both gravities 40, that is 0.5 + 0.5 = 1 second, so
            // a gap of 10 needs speed 10.
            float t = jumpForceY / gravityUp;
            float s = jumpForceY / Mathf.Sqrt(gravityUp * gravityDown);
            float tTotal = t + s;
            return dX / tTotal;
        }
    }

    public class ActionCalcJumpVelocityLeiHouerBoss : FsmStateAction
    {
        public VelocityTracker VelocityTracker;
        public FsmFloat JumpHeight;
        public FsmFloat GravityUp;
        public FsmFloat GravityDown;
        public FsmFloat MaxVelocityX;

        [UIHint(UIHint.Variable)]
        public FsmVector2 StoreVelocity;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            var target = VelocityTracker.Target.position;
            var targetVelocity = VelocityTracker.GetVelocity();
            // Vertical target motion is dropped so that only horizontal movement is led.
            targetVelocity.y = 0;
            var thisPosition = Owner.transform.position;
            var jumpVelocityY = Kinematic.JumpVelocityY(JumpHeight.Value);
            // This uses the same rise-plus-fall time as ActionCalcJumpForceX. The integer overload
            // of Random.Range returns -1 or 0, so the estimate is either cut by one second or left
            // as it is.
            var time = jumpVelocityY / GravityUp.Value +
                       jumpVelocityY / Mathf.Sqrt(GravityUp.Value * GravityDown.Value) + Random.Range(-1, 1);

            Debug.Log($"Target velocity: {targetVelocity}");
            var velocityX = Kinematic.JumpVelocityXZ(
                target + targetVelocity * time - thisPosition,
                jumpVelocityY,
                GravityUp.Value,
                GravityDown.Value).x;

            // A NaN from the solver becomes 0, so the jump goes straight up instead of carrying
            // NaN into the velocity.
            if (float.IsNaN(velocityX))
            {
                velocityX = 0;
            }

            // The horizontal result is kept within ±MaxVelocityX and paired with the vertical
            // launch speed.
            velocityX = Mathf.Clamp(velocityX, -MaxVelocityX.Value, MaxVelocityX.Value);

            StoreVelocity.Value = new Vector2(velocityX, jumpVelocityY);
            Finish();
        }
    }
}
