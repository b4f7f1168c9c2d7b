/*
 * On entry, sets the owner's angular velocity to the given value through its movement component,
 * then finishes.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionSetAngularVelocity : FsmStateAction
{
    public FsmFloat AngularVelocity = 0.0f;

    private ActorComponentMovement _acMovement;

    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acMovement = brain.AcMovement;
    }

    public override void OnEnter()
    {
        _acMovement.SetAngularVelocity(AngularVelocity.Value);
        Finish();
    }
}
