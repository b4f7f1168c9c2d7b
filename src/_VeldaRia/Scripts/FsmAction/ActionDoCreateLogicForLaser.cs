/*
 * Runs a named create logic through the brain's create-logic component. Its callback ties the
 * created object's Laser to two follow targets. Finish is called right after RunWithCallBack
 * returns, so the action does not wait for anything done inside the callback.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateLogicForLaser : FsmStateAction
    {
        public FsmString CreateLogicName;
        public FsmGameObject StartFollow;
        public FsmGameObject EndFollow;

        private ActorComponentCreateLogic _acCreateLogic;

        /// <summary>
        /// Both targets default to variable mode, so the editor binds them to FSM variables.
        /// </summary>
        public override void Reset()
        {
            StartFollow = new FsmGameObject()
            {
                UseVariable = true
            };
            EndFollow = new FsmGameObject()
            {
                UseVariable = true
            };
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acCreateLogic = brain.AcCreateLogic;
            }
        }


        public override void OnEnter()
        {
            _acCreateLogic.RunWithCallBack(CreateLogicName.Value, e =>
            {
                // The created object must carry a Laser component; otherwise only an error is
                // logged and nothing is linked.
                if (e.TryGetComponent(out Laser laser))
                {
                    // The start and end objects are read when the callback runs, not when the
                    // state is entered.
                    laser.SetFollow(StartFollow.Value.transform, EndFollow.Value.transform);
                }
                else
                {
                    Debug.LogError("CreateLaser 必须存在带有 Laser 组件的 Spell");
                }
            });
            Finish();
        }
    }
}
