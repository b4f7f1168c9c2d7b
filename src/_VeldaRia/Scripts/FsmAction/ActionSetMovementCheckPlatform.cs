/*
 * Copies two plain flags into the movement component taken from the owner's ActorComponentBrain:
 * whether it checks normal platforms and whether it checks one-way platforms.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetMovementCheckPlatform : FsmStateAction
    {
        public bool CheckNormalPlatform;

        public bool CheckOneWayPlatform;


        private ActorComponentMovement _acMovement;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var c = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = c.AcMovement;
            }
        }


        public override void OnEnter()
        {
            // Both flags are written on every entry, so an unticked flag switches that check off
            // rather than leaving it as it was.
            _acMovement.CheckNormalPlatform = CheckNormalPlatform;
            _acMovement.CheckOneWayPlatform = CheckOneWayPlatform;
            Finish();
        }
    }
}
