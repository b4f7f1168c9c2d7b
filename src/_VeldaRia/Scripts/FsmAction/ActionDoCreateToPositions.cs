/*
 * Fires Num copies of a named create logic. Each copy is aimed from that logic's socket toward one
 * stored point, by overriding the launch direction before each Run.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateToPositions : FsmStateAction
    {
        public FsmString CreateLogicName;
        public FsmInt Num;

        [ArrayEditor(VariableType.Vector2)] 
        public FsmArray StorePositions = new FsmArray();

        private ActorComponentCreateLogic _acCreateLogic;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acCreateLogic = Owner.GetComponent<ActorComponentCreateLogic>();
            }
        }

        public override void OnEnter()
        {
            var start = (Vector2)_acCreateLogic.GetSocketPosition(CreateLogicName.Value).position;
            
            for (var i = 0; i < Num.Value; i++)
            {
                // Only the first Num entries are read, so Num must not exceed the array length. A
                // socket at (0,0) and a point at (3,4) give direction (0.6,0.8).
                var dir = ((Vector2)StorePositions.vector4Values[i] - start).normalized;

                _acCreateLogic.OverrideVelocityDirection(dir);
                _acCreateLogic.Run(CreateLogicName.Value);
            }
            Finish();
        }
    }
}
