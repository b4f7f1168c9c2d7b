/*
 * Sets the owner actor's velocity through its movement component, once on enter or every frame.
 * The Vector2 and the separate X and Y values each override the current velocity only when they
 * are not None. X and Y are applied after the vector, so they win per axis. In local space, the
 * velocity is split onto the component's Right and Up axes, overridden there, and rebuilt from
 * them.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[System.Serializable]
public class ActionSetVelocity : FsmStateAction
{
    /// <summary>
    /// Resolved in Awake from the owner's brain component, and only while playing; SetVelocity
    /// depends on it.
    /// </summary>
    private ActorComponentMovement _acMovement = default;

    [Tooltip("Use a Vector2 value for the velocity and/or set individual axis below. " +
             "If set to None, keeps current velocity.")]
    public FsmVector2 Vector;

    [Tooltip("Set the x value of the velocity." +
             " If None keep current x velocity.")]
    public FsmFloat X;

    [Tooltip("Set the y value of the velocity." +
             " If None keep current y velocity.")]
    public FsmFloat Y;

    [Tooltip("Set velocity in local or word space.")]
    public Space Space;

    [Tooltip("Repeat every frame.")]
    public bool EveryFrame;

    public override void Reset()
    {
        Vector = new FsmVector2 { UseVariable = true };
        X = new FsmFloat { UseVariable = true };
        Y = new FsmFloat { UseVariable = true };
        Space = Space.World;
        EveryFrame = false;
    }

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            var acBrain = Owner.GetComponent<ActorComponentBrain>();
            _acMovement = acBrain.AcMovement;
        }
    }

    public override void OnEnter()
    {
        SetVelocity();
        if (!EveryFrame)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        SetVelocity();
    }

    private void SetVelocity()
    {
        if (Space == Space.World)
        {
            var vel = _acMovement.Velocity;
            // override current
            if (!Vector.IsNone)
            {
                vel = Vector.Value;
            }
            if (!X.IsNone)
            {
                vel.x = X.Value;
            }
            if (!Y.IsNone)
            {
                vel.y = Y.Value;
            }

            _acMovement.SetVelocity(vel);
        }
        else
        {
            var vel = _acMovement.Velocity;
            // The dot products give the components along Right and Up. For example, velocity (0,5)
            // with Right (0,1) and Up (-1,0) gives localX 5 and localY 0. Overriding Y with 2 then
            // rebuilds 5*(0,1)+2*(-1,0) = (-2,5).
            float localX = Vector2.Dot(vel, _acMovement.Right);
            float localY = Vector2.Dot(vel, _acMovement.Up);
            // override current
            if (!Vector.IsNone)
            {
                localX = Vector.Value.x;
                localY = Vector.Value.y;
            }
            if (!X.IsNone)
            {
                localX = X.Value;
            }
            if (!Y.IsNone)
            {
                localY = Y.Value;
            }
            vel = localX * _acMovement.Right + localY * _acMovement.Up;
            _acMovement.SetVelocity(vel);
        }
    }
}
