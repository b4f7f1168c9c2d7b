/*
 * Moves a 2D actor by its own velocity each physics step rather than through the rigidbody's
 * simulation. FixedUpdate adds gravity, one-shot push velocity and any decaying attraction, then
 * passes x through the stage-bound helper. It probes for platforms with short raycasts from
 * RaycastOriginSocket to correct position and velocity, moves the rigidbody by the resulting
 * offset and updates rotation by the chosen mode. Other components drive it through the velocity
 * setters and pause it through keyed freezes. Events report landing and hitting the stage bound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    [DisallowMultipleComponent]
    public class ActorComponentMovement : MonoBehaviour
    {
        public event OnGotBoundedFunc OnGetBounded;
        public event OnGotGroundFunc OnGotGround;

        public bool FrozenAtAwake;
        public RotationUpdateTypeEnum RotationUpdateType = RotationUpdateTypeEnum.FixIdentity;
        public bool CheckNormalPlatform = true;
        public bool IgnoreAttracted;
        public bool CheckOneWayPlatform;

        [FormerlySerializedAs("MovementSocket")]
        public Transform RaycastOriginSocket;

        public float Gravity;
        public float RaycastLength = 0.25f;
        public bool LimitFallVelocityY;
        public float FallVelocityY = -15f;
        public bool Bounded = true;
        public bool IsOnGround => _isOnGround;
        public bool TeleportWhenUnder0 = true;
        public float BodyWidthForBounded = 1f;
        public bool IsManuallyUpdatePosition;

        private bool _isOnGround;
        private Rigidbody2D _rigidbody;
        private Vector2 _vel;
        private Vector2 _lastVel;
        private float _velMag;
        private float _angularVel;
        private ActorComponentBase _acBase;
        private ActorComponentPush _acPush;
        private ActorComponentBuff _acBuff;
        private ActorComponentEnemy _acEnemy;
        private ActorComponentNanShou _acNanShou;
        private Vector2 _attractedVelocity;
        private float _attractedDampSpeed;
        private float _attractedTimer;
        private float _lastAttractedTime;
        /// <summary>
        /// Movement is frozen while any key is held. Keys are distinct strings, so acquiring the
        /// same reason twice is undone by a single release.
        /// </summary>
        private readonly HashSet<string> _frozenKeys = new HashSet<string>();

        public Vector2 Position => transform.position;
        public Vector2 Right => transform.right;
        public Vector2 Up => transform.up;
        public float Rotation => transform.eulerAngles.z;
        public Vector2 Velocity => _vel;
        public Vector2 LastVelocity => _lastVel;
        public float VelMag => _velMag;
        public float AngularVelocity => _angularVel;
        public float LastAttractedTime => _lastAttractedTime;
        public bool Frozen => _frozenKeys.Count > 0;

        /// <summary>
        /// A null or empty reason gets a fresh GUID, which is returned so the caller can later
        /// release exactly that freeze.
        /// </summary>
        public string AcquireFrozen(string reason = null)
        {
            if (string.IsNullOrEmpty(reason))
            {
                reason = Guid.NewGuid().ToString();
            }

            _frozenKeys.Add(reason);
            return reason;
        }

        public void ReleaseFrozen(string reason)
        {
            if (!_frozenKeys.Contains(reason))
            {
                return;
            }

            _frozenKeys.Remove(reason);
        }

        public void ClearFrozen()
        {
            _frozenKeys.Clear();
        }

        private void Awake()
        {
            _acBase = GetComponent<ActorComponentBase>();
            _acPush = GetComponent<ActorComponentPush>();
            _acBuff = GetComponent<ActorComponentBuff>();
            _acEnemy = GetComponent<ActorComponentEnemy>();
            _acNanShou = GetComponent<ActorComponentNanShou>();
            _rigidbody = GetComponent<Rigidbody2D>();
            _isOnGround = false;
            // Without a socket, the raycasts start from the actor's own transform.
            if (!RaycastOriginSocket)
            {
                RaycastOriginSocket = transform;
            }
        }

        private void FixedUpdate()
        {
            // A frozen or paused actor keeps its velocity, position and rotation unchanged.
            if (Frozen)
            {
                return;
            }

            if (!WbtTree.IsGeneralScaleNotZero())
            {
                return;
            }

            // Once the socket is at or below y 0.1, the body is moved to (0, 10) with zero
            // velocity, and this step skips the rotation update.
            if (TeleportWhenUnder0 && RaycastOriginSocket.position.y <= 0.1f)
            {
                Vector2 resetPos = new Vector2(0, 10);
                _rigidbody.MovePosition(resetPos);
                _vel = Vector2.zero;
                _velMag = _vel.magnitude;
                Debug.LogWarning($"{name} 垂直位置小于 0，移动到 {resetPos}", gameObject);
                return;
            }

            // Kept from before this step so OnGotGround reports the landing velocity rather than
            // the velocity already zeroed by the ground contact.
            _lastVel = _vel;

            Vector2 currentPos = RaycastOriginSocket.position;
            Vector2 vel = _vel;
            // With manual positioning, the whole velocity, bound and ground step is skipped, but
            // rotation below still updates.
            if (!IsManuallyUpdatePosition)
            {
                // Gravity uses the actor's local delta, so the actor's time scale affects how fast
                // it falls.
                vel += Vector2.down * (Gravity * _acBase.LocalFixedDeltaTime);
                if (LimitFallVelocityY && vel.y < FallVelocityY)
                {
                    vel.y = FallVelocityY;
                }

                if (_acPush)
                {
                    // Push velocity is added once and then cleared, acting as a single impulse.
                    vel += _acPush.PushVelocity;
                    _acPush.ClearPushVelocity();
                }

                // While the timer runs, attraction replaces the velocity built above and shrinks
                // linearly toward zero. With a speed of 10 and a duration of 0.5, the damp speed
                // is 20 per second, so it reaches zero as the timer runs out. The timer counts
                // general time, while positions advance by the actor's local time.
                if (_attractedTimer > 0)
                {
                    _attractedTimer -= WbtTree.GeneralFixedDeltaTime;
                    _attractedVelocity = Vector2.MoveTowards(_attractedVelocity, Vector2.zero,
                        _attractedDampSpeed * WbtTree.GeneralFixedDeltaTime);
                    vel = _attractedVelocity;
                }

                // Position is integrated from the socket, and only the difference is applied to
                // the rigidbody, which keeps the socket's offset from the body.
                Vector2 targetPos = currentPos + vel * _acBase.LocalFixedDeltaTime;

                if (Bounded)
                {
                    Bounds bound = BattleLogic.Instance.CurrentStageBound;
                    // The x is replaced by what BoundedPosX returns from the current and target x,
                    // BodyWidthForBounded and the stage width. Its true result raises
                    // OnGetBounded.
                    bool posBounded = EvroVel.Tool.Utility.BoundedPosX(out float newTargetPosX, currentPos.x, targetPos.x,
                        BodyWidthForBounded, bound.size.x);
                    targetPos.x = newTargetPosX;

                    if (posBounded)
                    {
                        OnGetBounded?.Invoke();
                    }
                }

                bool nowOnGround = false;
                int layerMask = GetLayerMask();
                // With both platform checks off, the mask is zero, no raycasts run and the actor
                // is never grounded.
                if (layerMask != 0)
                {
                    DoPhysics(ref targetPos, ref vel, out _, out int verticalContact,
                        RaycastLength * transform.lossyScale.x, layerMask);
                    // Only a downward contact counts as ground; a ceiling contact reports +1.
                    nowOnGround = verticalContact < 0;
                }

                Vector2 deltaPos = targetPos - currentPos;
                _rigidbody.MovePosition(_rigidbody.position + deltaPos);

                _vel = vel;
                _velMag = _vel.magnitude;

                // OnGotGround fires only on the step that goes from air to ground, not on every
                // grounded step.
                if (_isOnGround != nowOnGround)
                {
                    _isOnGround = nowOnGround;
                    if (_isOnGround)
                    {
                        OnGotGround?.Invoke(_lastVel);
                    }
                }
            }

            switch (RotationUpdateType)
            {
                case RotationUpdateTypeEnum.Manual:
                    SetRotationZ(_rigidbody.rotation + _angularVel * _acBase.LocalFixedDeltaTime);
                    break;
                case RotationUpdateTypeEnum.FixIdentity:
                    SetRotationZ(0);
                    break;
                case RotationUpdateTypeEnum.AlongVelocity:
                    // Uses the local vel, which equals the stored velocity when positioning is
                    // manual.
                    Quaternion rotation = EvroVel.Tool.Utility.XLookRotation2D(vel);
                    SetRotationZ(rotation.eulerAngles.z);
                    break;
                case RotationUpdateTypeEnum.NoUpdate:
                    break;
                default:
                    // Throws for any value outside the four declared modes.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private int GetLayerMask()
        {
            int layerMask = 0;
            if (CheckNormalPlatform)
            {
                layerMask |= (int)HyLayer.LayerMask_OnlyNormalPlatform;
            }

            if (CheckOneWayPlatform)
            {
                layerMask |= (int)HyLayer.LayerMask_OnlyOneWayPlatform;
            }

            return layerMask;
        }

        public void SetVelocity(Vector2 vel)
        {
            _vel = vel;
            _velMag = _vel.magnitude;
        }

        /// <summary>
        /// Does nothing when IgnoreAttracted is set. Otherwise it records
        /// WbtTree.GeneralTimeSinceLoad as LastAttractedTime.
        /// </summary>
        public void SetAttractedVelocity(Vector2 vel, float duration)
        {
            if (IgnoreAttracted)
            {
                return;
            }

            _attractedVelocity = vel;
            _attractedTimer = duration;
            _attractedDampSpeed = vel.magnitude / duration;
            _lastAttractedTime = WbtTree.GeneralTimeSinceLoad;
        }

        public void SetVelocityX(float spdX)
        {
            _vel = new Vector2(spdX, _vel.y);
            _velMag = _vel.magnitude;
        }

        public void SetVelocityY(float spdY)
        {
            _vel = new Vector2(_vel.x, spdY);
            _velMag = _vel.magnitude;
        }

        /// <summary>
        /// Both this setter and SetAngularVelocity do nothing unless RotationUpdateType is Manual.
        /// </summary>
        public void SetRotationManually(float rotation)
        {
            if (RotationUpdateType != RotationUpdateTypeEnum.Manual)
            {
                return;
            }

            SetRotationZ(rotation);
        }

        /// <summary>
        /// Keeps the current y angle and resets x to zero, so only z changes in the 2D plane.
        /// </summary>
        public void SetRotationZ(float z)
        {
            Vector3 euler = transform.eulerAngles;
            transform.rotation = Quaternion.Euler(0, euler.y, z);
        }

        public void SetAngularVelocity(float angularVelocity)
        {
            if (RotationUpdateType != RotationUpdateTypeEnum.Manual)
            {
                return;
            }

            _angularVel = angularVelocity;
        }

        /// <summary>
        /// The vertical probe runs first, toward the vertical velocity; zero counts as down, so a
        /// resting actor keeps finding the floor. The horizontal probe then starts from the
        /// corrected position, and zero x velocity probes left. Each hit zeroes that velocity
        /// component and reports -1 for down or left, +1 for up or right.
        /// </summary>
        private static void DoPhysics(
            ref Vector2 pos,
            ref Vector2 vel,
            out int horizontalContact,
            out int verticalContact,
            float raycastDistance,
            int layerMask
        )
        {
            verticalContact = 0;
            horizontalContact = 0;
            Vector2 verticalRaycastDir = vel.y > 0 ? Vector2.up : Vector2.down;
            if (RaycastAndCorrectPos(ref pos, verticalRaycastDir, raycastDistance, layerMask))
            {
                verticalContact = verticalRaycastDir.y > 0 ? 1 : -1;
                vel.y = 0;
            }

            Vector2 horizontalRaycastDir = vel.x > 0 ? Vector2.right : Vector2.left;
            if (RaycastAndCorrectPos(ref pos, horizontalRaycastDir, raycastDistance, layerMask))
            {
                horizontalContact = horizontalRaycastDir.x > 0 ? 1 : -1;
                vel.x = 0;
            }
        }

        /// <summary>
        /// On a hit, the position is pushed back along the ray so the surface ends exactly
        /// raycastDistance away. With distance 0.25 and a hit at 0.1, pos moves back 0.15. Upward
        /// rays pass through one-way platforms.
        /// </summary>
        private static bool RaycastAndCorrectPos(ref Vector2 pos, Vector2 raycastDir, float raycastDistance,
            int layerMask)
        {
            RaycastHit2D hit = Physics2D.Raycast(pos, raycastDir, raycastDistance, layerMask);
            if (hit.collider)
            {
                if (hit.collider.gameObject.layer == HyLayer.Layer_OneWayPlatform &&
                    raycastDir.y > 0.01f)
                {
                    return false;
                }

                float restDistance = raycastDistance - hit.distance;
                pos = pos - raycastDir * restDistance;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets both the rigidbody's move target and the transform, so the new position reads back
        /// immediately.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            _rigidbody.MovePosition(position);
            transform.position = position;
        }

        /// <summary>
        /// The yellow sphere shows the probe reach from the socket; the cyan line shows the current
        /// velocity.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            if (RaycastOriginSocket)
            {
                Gizmos.DrawWireSphere(RaycastOriginSocket.position, RaycastLength * transform.lossyScale.x);
            }
            else
            {
                Gizmos.DrawWireSphere(transform.position, RaycastLength * transform.lossyScale.x);
            }

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, transform.position + (Vector3)_vel);
        }

        public delegate void OnGotBoundedFunc();

        public delegate void OnGotGroundFunc(Vector2 lastVel);

        public enum RotationUpdateTypeEnum
        {
            Manual,
            FixIdentity,
            AlongVelocity,
            NoUpdate,
        }
    }
}
