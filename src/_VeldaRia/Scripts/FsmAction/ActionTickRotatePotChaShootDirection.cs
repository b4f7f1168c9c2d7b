/*
 * Swings a shoot socket around a center toward Direction while keeping it Length away. Each frame
 * the socket's current angle is read and moved toward Direction's angle by at most RotateSpeed
 * times the actor's local delta. The socket is then placed back on the circle. In World space the
 * center is ShootCenter's position; in Self space it is the parent's origin, through
 * localPosition.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRotatePotChaShootDirection : FsmStateAction
    {
        public FsmVector2 Direction;
        public FsmFloat Length;
        public FsmFloat RotateSpeed;
        public FsmGameObject ShootSocket;
        public FsmGameObject ShootCenter;
        public Space Space = Space.Self;

        private ActorComponentBase _acBase;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
            }
        }

        void RotateShootDirection()
        {
            switch (Space)
            {
                case Space.World:
                {
                    var shootCenter = ShootCenter.Value.transform.position;
                    var shootDir = (Vector2)(ShootSocket.Value.transform.position - shootCenter).normalized;
                    // Vector2.SignedAngle is in the range -180..180, so the rebuilt position
                    // can lie on either side of the center.
                    var ang1 = Vector2.SignedAngle(Vector2.right, shootDir);
                    var ang2 = Vector2.SignedAngle(Vector2.right, Direction.Value);
                    // E.g. current 90, target 0, RotateSpeed 90 and local delta 0.1 give 81,
                    // taking the shorter way round.
                    ang1 = Mathf.MoveTowardsAngle(ang1, ang2, RotateSpeed.Value * _acBase.LocalDeltaTime);
                    // The distance is reset to Length whatever it was, so a socket placed off the
                    // circle snaps onto it.
                    ShootSocket.Value.transform.position = shootCenter + Length.Value *
                        new Vector3(
                            Mathf.Cos(ang1 * Mathf.Deg2Rad),
                            Mathf.Sin(ang1 * Mathf.Deg2Rad),
                            0);
                }
                    break;
                case Space.Self:
                {
                    // ShootCenter plays no part in this branch.
                    var shootDir = (Vector2)ShootSocket.Value.transform.localPosition.normalized;
                    var ang1 = Vector2.SignedAngle(Vector2.right, shootDir);
                    var ang2 = Vector2.SignedAngle(Vector2.right, Direction.Value);
                    ang1 = Mathf.MoveTowardsAngle(ang1, ang2, RotateSpeed.Value * _acBase.LocalDeltaTime);
                    // Writing localPosition means the result follows the parent's rotation and
                    // scale.
                    ShootSocket.Value.transform.localPosition = Length.Value *
                        new Vector3(
                            Mathf.Cos(ang1 * Mathf.Deg2Rad),
                            Mathf.Sin(ang1 * Mathf.Deg2Rad),
                            0);
                }
                    break;
            }
        }

        public override void OnUpdate()
        {
            RotateShootDirection();
        }
    }
}
