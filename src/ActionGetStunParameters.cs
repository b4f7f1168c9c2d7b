/*
 * On entry, derives a knock-back velocity and angular velocity from the last hurt parameters,
 * scaled by the enemy's knock-back scales, or zero if no hurt is recorded. Both are halved when
 * SaiyanPointBeforeApplyDamage was positive or the lock count is above zero.
 */
using System;
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

[Serializable]
public class ActionGetStunParameters : FsmStateAction
{
    private const float StunDampRatio = 0.5f;
    
    [CheckForComponent(typeof(ActorComponentBrain))]
    public FsmOwnerDefault GameObject;

    public FsmVector2 StoreVelocity;
    public FsmFloat StoreAngularVelocity;

    private ActorComponentHurt _acHurt;
    private ActorComponentMovement _acMovement;
    
    private ActorComponentHp _acHp;
    private ActorComponentNanShou _acNanShou;
    private ActorComponentEnemy _acEnemy;


    public override void Awake()
    {
        if (!UnityEngine.Application.isPlaying) { return; }
        
        // Components come from the chosen owner-default target rather than from the FSM owner.
        ActorComponentBrain brain = Fsm.GetOwnerDefaultTarget(GameObject).GetComponent<ActorComponentBrain>();
        _acMovement = brain.AcMovement;
        _acHurt = brain.AcHurt;

        _acHp = brain.AcHp;
        _acEnemy = brain.AcEnemy;
        _acNanShou = brain.AcNanShou;
    }

    public override void OnEnter()
    {
        if (_acHurt.LastHurtParameters != null)
        {
            StoreVelocity.Value = _acHurt.LastHurtParameters.Impact * _acEnemy.PositionKnockBackScale;
            
            // This is the z of the cross product of the lever arm (contact minus position) and the
            // impact: a contact 1 unit right with impact (0,2) gives 1*2 - 0*0 = 2, a
            // counter-clockwise spin.
            float angularVelocity = UnityEngine.Vector3.Cross(_acHurt.LastHurtParameters.ContactPoint - _acMovement.Position, _acHurt.LastHurtParameters.Impact).z;
            StoreAngularVelocity.Value = angularVelocity * _acEnemy.RotationKnockBackScale;
        }
        else
        {
            StoreVelocity.Value = UnityEngine.Vector2.zero;
            StoreAngularVelocity.Value = 0;
        }

        // Applied after either branch, so zero outputs stay zero.
        if (_acHp.LastPara.SaiyanPointBeforeApplyDamage > 0 || _acNanShou.CurrentLockCount > 0)
        {
            StoreVelocity.Value *= StunDampRatio;
            StoreAngularVelocity.Value *= StunDampRatio;
        }
        
        Finish();
    }
}
