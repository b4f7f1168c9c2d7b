/*
 * Sends IsTrue while the owner's movement reports it is on the ground and IsFalse otherwise, on
 * entry and then each update when EveryFrame is set. The renamed fields keep values saved under
 * their old names.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [Serializable]
    public class ActionCheckIsGround : FsmStateAction
    {
        [FormerlySerializedAs("TrueEvent")] public FsmEvent IsTrue;
        [FormerlySerializedAs("FalseEvent")] public FsmEvent IsFalse;
        public bool EveryFrame;
        private ActorComponentMovement _actorComponentMovement;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var acBrain = Owner.GetComponent<ActorComponentBrain>();
                // Movement comes from the brain's cached reference and is fetched only in play
                // mode, because Awake also runs while editing.
                _actorComponentMovement = acBrain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            DoCheckIsOnGround();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                DoCheckIsOnGround();
            }
        }

        private void DoCheckIsOnGround()
        {
            Fsm.Event(_actorComponentMovement.IsOnGround
                ? IsTrue
                : IsFalse);
        }
    }
}
