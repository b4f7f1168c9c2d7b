/*
 * Finds a launch angle and speed that let a shot from CenterPosition reach the Hlb center under
 * Gravity, and stores a unit direction and the speed in FSM variables. Each attempt asks Kinematic
 * for two candidate angles and keeps the low or the high one according to UseLowAngle. OnEnter
 * solves once and finishes, unless EveryFrame keeps re-solving.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickTryShootHlb : FsmStateAction
    {
        public FsmVector2 StoreShootDirection;
        public FsmFloat StoreShootSpeed;
        public FsmFloat Gravity;
        public FsmFloat TryShootSpeed;
        public FsmVector2 CenterPosition;
        public FsmBool UseLowAngle;
        public FsmBool EveryFrame;

        private float _speed;
        private float _angle;
        
        public override void OnEnter()
        {
            TryShoot();
            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                TryShoot();
            }
        }

        void TryShoot()
        {
            var delta = BattleLogic.Instance.HuangLaoBing.CenterPosition - CenterPosition.Value;
            var success = false;
            _speed = TryShootSpeed.Value;
            // An unreachable target raises the speed by 20% per attempt, e.g. 10, 12, 14.4, until
            // a solution exists or the speed is not positive.
            while (!success && _speed > 0f)
            {
                // The absolute value of Gravity is passed, so its sign in the FSM does not matter.
                var success1 = Kinematic.AngleRequiredToHit2D(delta, _speed, Mathf.Abs(Gravity.Value), out var ang1,
                    out var ang2);
                _angle = UseLowAngle.Value ? ang1 : ang2;
                success = success1;
                if (!success)
                {
                    _speed = 1.2f * _speed;
                }
            }
            
            // The angle is in degrees: 0 gives (1, 0) and 90 gives (0, 1). If TryShootSpeed is not
            // positive, the loop is skipped and the angle from the previous call is stored.
            StoreShootDirection.Value = new Vector2(
                Mathf.Cos(_angle * Mathf.Deg2Rad),
                Mathf.Sin(_angle * Mathf.Deg2Rad));
            StoreShootSpeed.Value = _speed;
        }
    }
}
