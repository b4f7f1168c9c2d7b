/*
 * Steers the actor by writing a unit direction into the gamepad left stick each frame, chosen by
 * SetType: toward the Hlb center, toward TargetPos, along Dir, along DirX/DirY, or horizontally
 * toward or away from the Hlb center. Unless Infinite is set, OnEnter draws a random duration
 * between MinTime and MaxTime and each update counts it down. When it runs out, FinishEvent is
 * sent and the action finishes. OnExit zeroes the stick.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    
    [HutongGames.PlayMaker.Tooltip("设置 gamepad 的 left stick。")]
    public class ActionTickSetGamepadLeftStick : FsmStateAction
    {
        public enum SetTypeEnum
        {
            ToHlb,
            ToTargetPos,
            Direction,
            ToHlbOnlyX,
            DirectionXY,
            ToHlbOnlyXReverse,
        }

        public SetTypeEnum SetType = SetTypeEnum.Direction;
        
        /// <summary>
        /// HideIf refers to the public predicate methods below by name, so renaming those methods
        /// stops the fields from hiding in the editor.
        /// </summary>
        [HideIf("SetType_Not_ToTargetPos")]
        public FsmVector2 TargetPos = new FsmVector2();

        [HideIf("SetType_Not_Direction")]
        public FsmVector2 Dir = new FsmVector2();


        [HideIf("SetType_Not_DirectionXY")]
        public FsmFloat DirX = null;
        
        [HideIf("SetType_Not_DirectionXY")]
        public FsmFloat DirY = null;

        [ActionSection("持续时间:")]
        public bool Infinite;

        [HideIf("Infinite_True")]
        public FsmFloat MinTime = 1.0f;

        [HideIf("Infinite_True")]
        public FsmFloat MaxTime = 1.0f;
        
        [HideIf("Infinite_True")]
        public FsmEvent FinishEvent = null;


        private float _timer;
        
        private ActorComponentGamepad _acGamepad;
        private ActorComponentMovement _acMovement;

        public bool SetType_Not_ToTargetPos()
        {
            return SetType != SetTypeEnum.ToTargetPos;
        }
        
        public bool SetType_Not_Direction()
        {
            return SetType != SetTypeEnum.Direction;
        }

        public bool SetType_Not_DirectionXY()
        {
            return SetType != SetTypeEnum.DirectionXY;
        }

        public bool Infinite_True()
        {
            return Infinite;
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acGamepad = brain.AcGamepad;
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            if (!Infinite)
            {
                // Drawn once per entry; with MinTime equal to MaxTime, e.g. both 1, the duration
                // is exactly that value.
                _timer = Random.Range(MinTime.Value, MaxTime.Value);
            }
        }

        public override void OnUpdate()
        {
            switch (SetType)
            {
                case SetTypeEnum.ToHlb:
                {
                    var hlbCenterPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
                    // Normalized, so distance does not change stick strength; standing on the
                    // center gives a zero stick.
                    _acGamepad.LeftStick = (hlbCenterPos - _acMovement.Position).normalized;
                    break;
                }
                case SetTypeEnum.ToTargetPos:
                    _acGamepad.LeftStick = (TargetPos.Value - _acMovement.Position).normalized;
                    break;
                case SetTypeEnum.Direction:
                    _acGamepad.LeftStick = Dir.Value.normalized;
                    break;
                case SetTypeEnum.ToHlbOnlyX:
                {
                    var hlbCenterPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
                    var dir = hlbCenterPos - _acMovement.Position;
                    // Y is zeroed before normalizing, so the stick is (1, 0), (-1, 0) or zero;
                    // e.g. center (5, 3) seen from (2, 0) gives (3, 0), then (1, 0).
                    dir.y = 0;
                    dir.Normalize();
                    _acGamepad.LeftStick = dir;
                    break;
                }
                case SetTypeEnum.DirectionXY:
                {
                    _acGamepad.LeftStick = new Vector2(DirX.Value, DirY.Value).normalized;
                }
                    break;
                case SetTypeEnum.ToHlbOnlyXReverse:
                {
                    var hlbCenterPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
                    var dir = hlbCenterPos - _acMovement.Position;
                    dir.y = 0;
                    dir.Normalize();
                    // Same as ToHlbOnlyX but negated, so it points away: (1, 0) becomes (-1, 0).
                    _acGamepad.LeftStick = -dir;
                    break;
                }
                default:
                    // Reached only by an enum value outside the declared members.
                    throw new System.ArgumentOutOfRangeException();
            }
            
            if (!Infinite)
            {
                // Counts down in WbtTree's general delta time, not in the actor's local time that
                // the rotation actions use.
                _timer -= WbtTree.GeneralDeltaTime;
                if (_timer <= 0)
                {
                    Fsm.Event(FinishEvent);
                    Finish();
                }
            }
        }

        public override void OnExit()
        {
            // Releases the stick so the actor stops steering once the state ends, whether it
            // finished or was interrupted.
            _acGamepad.LeftStick = Vector2.zero;
        }


    }
}
