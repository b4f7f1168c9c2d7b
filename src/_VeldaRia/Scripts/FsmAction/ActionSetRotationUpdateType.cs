/*
 * On enter, applies the chosen RotationUpdateType to the ActorComponentMovement fetched from the
 * owner in play-mode Awake, then finishes. The mode stays in place after exit because nothing here
 * restores it.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetRotationUpdateType : FsmStateAction
    {
        public ActorComponentMovement.RotationUpdateTypeEnum RotationUpdateType;


        private ActorComponentMovement _acMovement;


        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ActorComponentMovement>();
            }
        }

        public override void OnEnter()
        {
            _acMovement.RotationUpdateType = RotationUpdateType;
            Finish();
        }
    }
}
