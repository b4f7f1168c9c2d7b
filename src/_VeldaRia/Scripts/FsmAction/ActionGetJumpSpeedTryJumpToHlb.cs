/*
 * Picks a launch speed and angle that let the owner's jump arc reach HuangLaoBing's center, then
 * stores the resulting velocity. OnEnter starts at TryJumpSpeed and asks
 * Kinematic.AngleRequiredToHit2D for the two solving angles. It raises the speed until a hit is
 * possible, the MaxJumpSpeed cap is passed, or the speed is no longer positive. When no solution
 * is found, a fixed angle facing the target is used instead. All of this happens in one call,
 * after which the action finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetJumpSpeedTryJumpToHlb : FsmStateAction
    {
        public FsmFloat DefaultAngle = 45;
        public FsmVector2 StoreVelocity;

        public FsmFloat StoreSpeedX;
        public FsmFloat StoreSpeedY;

        public FsmFloat TryJumpSpeed;

        public FsmFloat MaxJumpSpeed;

        public FsmBool UseLowAngle;

        private ActorComponentMovement _acMovement;
        private float _speed;
        private float _angle;
        bool _isClampByMaxSpeed = false;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }

            // The cap applies only when MaxJumpSpeed is bound, and this is checked once here in
            // Awake rather than on each entry.
            _isClampByMaxSpeed = !MaxJumpSpeed.IsNone;
        }

        public override void OnEnter()
        {
            var deltaPos = BattleLogic.Instance.HuangLaoBing.CenterPosition - _acMovement.Position;

            bool found = false;
            bool canHit = false;

            _speed = TryJumpSpeed.Value;

            // Without a cap this loop only ends once a hit is possible or the speed is not positive;
            // raising speed by 20% per try, e.g. 10, 12, 14.4, eventually reaches any reachable target.
            while (!found)
            {
                // Gravity is passed as a magnitude, so its sign on the movement component does not
                // matter; the low and high results are used as degrees further down.
                canHit = Kinematic.AngleRequiredToHit2D(
                    deltaPos,
                    _speed,
                    Mathf.Abs(_acMovement.Gravity),
                    out var low,
                    out var high);
                _angle = UseLowAngle.Value ? low : high;

                if (!canHit)
                {
                    _speed = 1.2f * _speed;
                }

                // Passing the cap stops the search and clamps the speed back to MaxJumpSpeed while
                // canHit stays false, so the fallback angle is used at the capped speed. For
                // example, start 10 with cap 12: 10 fails and becomes 12, which is not above 12
                // and is tried; it fails again and becomes 14.4, which is clamped to 12.
                if (_isClampByMaxSpeed && _speed > MaxJumpSpeed.Value)
                {
                    found = true;
                    _speed = Mathf.Clamp(_speed, 0, MaxJumpSpeed.Value);
                }
                else if (canHit || _speed <= 0f)
                {
                    found = true;
                }
            }

            if (!canHit)
            {
                if (DefaultAngle.IsNone)
                {
                    // With no DefaultAngle, the fallback is 45 degrees toward the right or 135
                    // toward the left, chosen by the sign of the horizontal gap; a gap of exactly
                    // 0 goes left.
                    _angle = deltaPos.x > 0 ? 45 : 135;
                }
                else
                {
                    var defaultAngle = Mathf.Clamp(DefaultAngle.Value, 0f, 90f);
                    // The default angle is clamped to 0..90 and mirrored for targets on the left,
                    // so 30 becomes 150.
                    _angle = deltaPos.x > 0 ? defaultAngle : 180 - defaultAngle;
                }
            }

            if (!StoreVelocity.IsNone)
            {
                // The angle in degrees becomes a unit vector scaled by the speed; 45 degrees at
                // speed 10 gives about (7.07, 7.07).
                StoreVelocity.Value = _speed *
                                      new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
            }

            if (!StoreSpeedX.IsNone)
            {
                StoreSpeedX.Value = StoreVelocity.Value.x;
            }

            if (!StoreSpeedY.IsNone)
            {
                StoreSpeedY.Value = StoreVelocity.Value.y;
            }

            Finish();
        }
    }
}
