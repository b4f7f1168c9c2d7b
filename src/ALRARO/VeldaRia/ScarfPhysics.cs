/*
 * Drives a two-point scarf each frame. The root snaps to a followed transform and the tail chases
 * another one in one of two modes. A soft distance constraint then pulls the tail back to within a
 * radius of the root, and the child ScarfRender redraws the stretched sprite. Initialize must
 * supply the follow transforms before the first Update, because a missing root follow destroys the
 * whole object. The constraint radius eases toward the value set by SetRadiusMultiplier.
 */
using Shared.Runtime;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class ScarfPhysics : MonoBehaviour
    {
        public enum ScarfState
        {
            FakeFall,
            Physics
        }

        [SerializeField]
        private Transform ScarfRoot;

        [SerializeField]
        private Transform ScarfTail;

        [SerializeField]
        private float Gravity = 1.0f;

        [SerializeField]
        private float Elasticity = 1.0f;

        [SerializeField]
        private float ConstraintRadius = 1.0f;

        [SerializeField]
        private float ConstraintSoft = 1.0f;

        [SerializeField]
        private float SoftBase = 0.1f;

        [SerializeField]
        private float FakeFallOffset = 2.0f;

        private ScarfRender _scarfRenderer;

        private Transform _scarfRootFollow;

        private Transform _scarfTailFollow;

        /// <summary>
        /// The current multiplier starts at 0, so the constraint radius starts at zero and grows
        /// toward this target.
        /// </summary>
        private float _targetRadiusMultiplier = 1.0f;

        public ScarfState State;
        
        private float _currentRadiusMultiplier;

        public void SetRadiusMultiplier(float multiplier)
        {
            _targetRadiusMultiplier = multiplier;
        }
        
        private void Awake()
        {
            _scarfRenderer = GetComponentInChildren<ScarfRender>();
            State = ScarfState.FakeFall;
        }

        private void Update()
        {
            // Also catches a followed transform that has been destroyed. Destroy takes effect at
            // the end of the frame, so returning here skips the rest of this step.
            if (!_scarfRootFollow)
            {
                Destroy(gameObject);
                return;
            }

            switch (State)
            {
                case ScarfState.FakeFall:
                    RunFakeFall();
                    break;

                case ScarfState.Physics:
                    RunPhysics();
                    break;
            }

            ApplyConstraint();
            _scarfRenderer.Refresh();

            // Mathf.Lerp clamps its factor to 1, so with a delta of 1/30 s or more the multiplier
            // snaps to the target; at 0.01 s it covers 30% of the gap. Easing after
            // ApplyConstraint means the constraint always uses the previous frame's value.
            _currentRadiusMultiplier = Mathf.Lerp(_currentRadiusMultiplier, _targetRadiusMultiplier, 30.0f * WbtTree.GeneralDeltaTime);
        }

        public void ForceUpdate()
        {
            Update();
        }

        public void Initialize(Transform rootFollow, Transform tailFollow)
        {
            _scarfRootFollow = rootFollow;
            _scarfTailFollow = tailFollow;
        }

        private void RunFakeFall()
        {
            //直接跟随 root
            ScarfRoot.position = _scarfRootFollow.position;

            //自上而下自由落体。tail 单独飘到 FakeFallOffset
            Vector2 delta = new Vector2 { x = Elasticity, y = 5 };
            // Compared with the unshifted tail follow, so the extra speed applies only when the
            // tail is below the follow itself, not below the offset target.
            if (ScarfTail.position.y < _scarfTailFollow.position.y)
            {
                delta.y += Elasticity;
            }

            Vector3 tailPos = ScarfTail.position;
            Vector3 tailFollowPos = _scarfTailFollow.position + FakeFallOffset * Vector3.up;
            // Horizontal and vertical moves are separate MoveTowards calls, each capped by its own
            // speed per second, so the two axes converge at different rates.
            tailPos = Vector3.MoveTowards(tailPos, new Vector3(tailFollowPos.x, tailPos.y, tailFollowPos.z), delta.x * WbtTree.GeneralDeltaTime);
            tailPos = Vector3.MoveTowards(tailPos, new Vector3(tailPos.x, tailFollowPos.y, tailFollowPos.z), delta.y * WbtTree.GeneralDeltaTime);

            ScarfTail.position = tailPos;
        }

        private void RunPhysics()
        {
            //直接跟随 root
            ScarfRoot.position = _scarfRootFollow.position;

            //锚点自由落体
            Vector2 delta = new Vector2 { x = Elasticity, y = Gravity };
            if (ScarfTail.position.y < _scarfTailFollow.position.y)
            {
                delta.y += Elasticity;
            }

            Vector3 tailPos = ScarfTail.position;
            Vector3 tailFollowPos = _scarfTailFollow.position;
            tailPos = Vector3.MoveTowards(tailPos, new Vector3(tailFollowPos.x, tailPos.y, tailFollowPos.z), delta.x * WbtTree.GeneralDeltaTime);
            tailPos = Vector3.MoveTowards(tailPos, new Vector3(tailPos.x, tailFollowPos.y, tailFollowPos.z), delta.y * WbtTree.GeneralDeltaTime);

            ScarfTail.position = tailPos;
        }

        private void ApplyConstraint()
        {
            float currentConstraintRadius = ConstraintRadius * _currentRadiusMultiplier;
            float overflow = ((ScarfTail.position - ScarfRoot.position).magnitude - currentConstraintRadius);
            if (overflow > 0)
            {
                // Pull speed grows with the square of the overshoot. Example: overflow 0.5,
                // ConstraintSoft 1 and SoftBase 0.1 give 0.1 + 100 × 0.25 = 25.1 units per second
                // toward the point on the radius.
                float moveDelta = SoftBase + 100.0f * (1.0f / ConstraintSoft) * overflow * overflow;
                Vector3 pos0 = ScarfRoot.position;
                Vector3 pos1 = ScarfTail.position;
                pos1 = Vector3.MoveTowards(pos1, pos0 + currentConstraintRadius * (pos1 - pos0).normalized, moveDelta * WbtTree.GeneralDeltaTime);
                ScarfTail.position = pos1;
            }
        }

        public void SetSprite(Sprite sprite)
        {
            _scarfRenderer.GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }
}
