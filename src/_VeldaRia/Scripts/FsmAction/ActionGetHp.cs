/*
 * Reads the current HP, and HP as a fraction of the maximum, from the ActorComponentHp reached
 * through the ActorComponentBrain on the chosen game object. The target is resolved once in Awake
 * with GetOwnerDefaultTarget. The values are then stored on entry and, while EveryFrame is true,
 * on each update.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Serializable]
    public class ActionGetHp : FsmStateAction
    {
        [CheckForComponent(typeof(ActorComponentBrain))]
        public FsmOwnerDefault GameObject;

        public FsmInt StoreHp;
        /// <summary>
        /// 取值范围为（0，1）
        /// </summary>
        public FsmFloat StoreHpRatio;

        public FsmBool EveryFrame;

        private ActorComponentHp _acHp;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                // The target is resolved only while the application is playing; outside play mode
                // _acHp stays unset.
                var brain = Fsm.GetOwnerDefaultTarget(GameObject).GetComponent<ActorComponentBrain>();
                _acHp = brain.AcHp;
            }
        }

        public override void OnEnter()
        {
            GetValue();

            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                GetValue();
            }
        }

        private void GetValue()
        {
            if (!StoreHp.IsNone)
            {
                StoreHp.Value = _acHp.CurrentHp;
            }

            if (!StoreHpRatio.IsNone)
            {
                // Casting to float before dividing avoids integer division; 30 of 120 stores 0.25.
                StoreHpRatio.Value = (float)_acHp.CurrentHp / _acHp.MaxHp;
            }
        }
    }
}
