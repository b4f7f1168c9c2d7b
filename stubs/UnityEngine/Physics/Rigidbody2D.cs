// Stand-in for UnityEngine's Rigidbody2D and 2D joints (Unity engine): bodies that Physics2D.Simulate moves by velocity, gravity and springs.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    // The body's position and rotation are its transform's (x, y and z angle); a step writes them back to the transform.
    public class Rigidbody2D : Component
    {
        private RigidbodyType2D _bodyType = RigidbodyType2D.Dynamic;
        private bool _simulated = true;
        private Vector2 _velocity;
        private float _angularVelocity;
        private float _gravityScale = 1f;
        private float _mass = 1f;
        private bool _freezeRotation;
        private bool _hasMoveTarget;
        private Vector2 _moveTarget;
        private Vector2 _force;

        public RigidbodyType2D bodyType
        {
            get => _bodyType;
            set => _bodyType = value;
        }

        public bool isKinematic
        {
            get => _bodyType == RigidbodyType2D.Kinematic;
            set => _bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        // A body taken out of the simulation leaves the physics world: a pending MovePosition is dropped.
        public bool simulated
        {
            get => _simulated;
            set
            {
                _simulated = value;
                _hasMoveTarget &= value;
            }
        }

        public Vector2 velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        public float angularVelocity
        {
            get => _angularVelocity;
            set => _angularVelocity = value;
        }

        public float gravityScale
        {
            get => _gravityScale;
            set => _gravityScale = value;
        }

        public float mass
        {
            get => _mass;
            set => _mass = value > 0f ? value : 0.0001f;
        }

        public bool freezeRotation
        {
            get => _freezeRotation;
            set => _freezeRotation = value;
        }

        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        // Moves the body to the position during the next simulation step.
        public void MovePosition(Vector2 position)
        {
            _moveTarget = position;
            _hasMoveTarget = true;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                _velocity = new Vector2(_velocity.x + force.x / _mass, _velocity.y + force.y / _mass);
            }
            else
            {
                _force = new Vector2(_force.x + force.x, _force.y + force.y);
            }
        }

        internal bool IsLive()
        {
            return this != null && _simulated && gameObject.activeInHierarchy;
        }

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            Physics2D.Register(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.Unregister(this);
            base.OnEngineDestroy();
        }

        /// <summary>
        /// Step only integrates gravity, force and velocity into the transform; unlike Unity, it
        /// never resolves contacts between colliders, so bodies pass through one another instead of
        /// colliding.
        /// </summary>
        internal void Step(float dt, Vector2 gravity)
        {
            Vector2 force = _force;
            _force = new Vector2(0f, 0f);
            if (_bodyType == RigidbodyType2D.Static)
            {
                _hasMoveTarget = false;
                return;
            }
            if (_hasMoveTarget)
            {
                _hasMoveTarget = false;
                position = _moveTarget;
                return;
            }
            float vx = _velocity.x, vy = _velocity.y;
            float av = _angularVelocity;
            if (_bodyType == RigidbodyType2D.Dynamic)
            {
                vx += (gravity.x * _gravityScale + force.x / _mass) * dt;
                vy += (gravity.y * _gravityScale + force.y / _mass) * dt;
            }
            if (_freezeRotation)
            {
                av = 0f;
            }
            _velocity = new Vector2(vx, vy);
            _angularVelocity = av;
            if (vx != 0f || vy != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + vx * dt, p.y + vy * dt, p.z);
            }
            if (av != 0f)
            {
                rotation = rotation + av * dt;
            }
        }
    }

    public abstract class Joint2D : Behaviour
    {
        private Rigidbody2D _connectedBody;

        public Rigidbody2D connectedBody
        {
            get => _connectedBody;
            set => _connectedBody = value;
        }

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            Physics2D.Register(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.Unregister(this);
            base.OnEngineDestroy();
        }

        internal bool IsLive()
        {
            return this != null && enabled && gameObject.activeInHierarchy;
        }

        internal abstract void ApplyForces(float dt);
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        private Vector2 _anchor;
        private Vector2 _connectedAnchor;
        private bool _autoConfigureConnectedAnchor;

        public Vector2 anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        public Vector2 connectedAnchor
        {
            get => _connectedAnchor;
            set => _connectedAnchor = value;
        }

        public bool autoConfigureConnectedAnchor
        {
            get => _autoConfigureConnectedAnchor;
            set => _autoConfigureConnectedAnchor = value;
        }

        internal Vector2 WorldAnchor()
        {
            Vector3 w = transform.TransformPoint(new Vector3(_anchor.x, _anchor.y, 0f));
            return new Vector2(w.x, w.y);
        }

        internal Vector2 WorldConnectedAnchor()
        {
            Rigidbody2D other = connectedBody;
            if (other == null)
            {
                return _connectedAnchor;
            }
            Vector3 w = other.transform.TransformPoint(new Vector3(_connectedAnchor.x, _connectedAnchor.y, 0f));
            return new Vector2(w.x, w.y);
        }

        internal void AutoConfigureAnchor()
        {
            if (!_autoConfigureConnectedAnchor)
            {
                return;
            }
            Vector2 a = WorldAnchor();
            Rigidbody2D other = connectedBody;
            if (other == null)
            {
                _connectedAnchor = a;
            }
            else
            {
                Vector3 l = other.transform.InverseTransformPoint(new Vector3(a.x, a.y, 0f));
                _connectedAnchor = new Vector2(l.x, l.y);
            }
            _autoConfigureConnectedAnchor = false;
        }
    }

    // A damped spring between the anchors (Unity's frequency and damping ratio); frequency 0 holds the distance rigidly.
    public class SpringJoint2D : AnchoredJoint2D
    {
        private float _distance = 1f;
        private bool _autoConfigureDistance = true;
        private float _frequency = 1f;
        private float _dampingRatio;

        public float distance
        {
            get => _distance;
            set => _distance = Math.Max(0.005f, value);
        }

        public bool autoConfigureDistance
        {
            get => _autoConfigureDistance;
            set => _autoConfigureDistance = value;
        }

        public float frequency
        {
            get => _frequency;
            set => _frequency = Math.Max(0f, value);
        }

        public float dampingRatio
        {
            get => _dampingRatio;
            set => _dampingRatio = Math.Clamp(value, 0f, 1f);
        }

        internal override void ApplyForces(float dt)
        {
            Rigidbody2D a = attachedRigidbody;
            if (a == null || !a.IsLive())
            {
                return;
            }
            Rigidbody2D b = connectedBody;
            if (b != null && !b.IsLive())
            {
                return;
            }
            AutoConfigureAnchor();
            Vector2 pa = WorldAnchor(), pb = WorldConnectedAnchor();
            float dx = pb.x - pa.x, dy = pb.y - pa.y;
            float len = MathF.Sqrt(dx * dx + dy * dy);
            if (_autoConfigureDistance)
            {
                _distance = Math.Max(0.005f, len);
                _autoConfigureDistance = false;
            }
            if (len < 1e-6f)
            {
                return;
            }
            bool aDyn = a.bodyType == RigidbodyType2D.Dynamic;
            bool bDyn = b != null && b.bodyType == RigidbodyType2D.Dynamic;
            if (!aDyn && !bDyn)
            {
                return;
            }
            float nx = dx / len, ny = dy / len;
            float ma = aDyn ? a.mass : 0f, mb = bDyn ? b.mass : 0f;
            float invA = aDyn ? 1f / ma : 0f, invB = bDyn ? 1f / mb : 0f;
            float mEff = 1f / (invA + invB);
            Vector2 va = a.velocity, vb = b != null ? b.velocity : new Vector2(0f, 0f);
            float relVel = (vb.x - va.x) * nx + (vb.y - va.y) * ny;
            float stretch = len - _distance;
            float impulse;
            if (_frequency <= 0f)
            {
                // Rigid: remove the separating speed and the predicted stretch within this step.
                impulse = mEff * (relVel + stretch / dt);
            }
            else
            {
                float omega = 2f * MathF.PI * _frequency;
                float k = mEff * omega * omega;
                float c = 2f * mEff * _dampingRatio * omega;
                impulse = (k * stretch + c * relVel) * dt;
            }
            // Unlike Unity, whose spring pushes at the anchor points and so can also spin the
            // bodies, the impulse here changes only linear velocity and never angular velocity,
            // even when an anchor lies off the body's centre.
            if (aDyn)
            {
                a.velocity = new Vector2(va.x + nx * impulse * invA, va.y + ny * impulse * invA);
            }
            if (bDyn)
            {
                b.velocity = new Vector2(vb.x - nx * impulse * invB, vb.y - ny * impulse * invB);
            }
        }
    }
}
