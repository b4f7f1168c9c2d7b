/*
 * On enter, turns the owner toward the centre of BattleLogic's HuangLaoBing and finishes. The aim
 * is applied as a manual rotation, and the previous rotation update type is restored afterwards.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetRotationAimHlb : FsmStateAction
    {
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
            SetRotation();
            Finish();
        }

        private void SetRotation()
        {
            var before = _acMovement.RotationUpdateType;
            _acMovement.RotationUpdateType =  ActorComponentMovement.RotationUpdateTypeEnum.Manual;
            var hlb = BattleLogic.Instance.HuangLaoBing;
            var hlbPos = hlb.CenterPosition;
            var myPos = _acMovement.Position;

            var dir = hlbPos - myPos;
            // Using dir rotated by 90 degrees as the up vector makes the local right axis point
            // along dir. For example, dir (0,1) yields z = 90.
            var rot = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, 90) * (Vector3) dir);
            var z = rot.eulerAngles.z;
            _acMovement.SetRotationManually(z);
            _acMovement.RotationUpdateType = before;
        }
    }
}
