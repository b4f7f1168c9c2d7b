/*
 * Spawns a named create logic across the scene's platforms. Each platform is chosen with chance
 * Probility, then copies are placed at its centre and stepped outward by Width on both sides.
 * Every spawn sets an override position on the create-logic component just before Run, so each
 * OverridePosition and Run pair must stay together and in order.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateOnRandomPlatforms : FsmStateAction
    {
        public FsmString CreateLogicName;
        public FsmFloat Probility = 1;
        public FsmFloat Width = 1;
        private ActorComponentGetScenePlatforms _acScenePlatforms;
        private ActorComponentCreateLogic _acCreateLogic;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acCreateLogic = Owner.GetComponent<ActorComponentCreateLogic>();
                _acScenePlatforms = Owner.GetComponent<ActorComponentGetScenePlatforms>();
            }
        }

        public override void OnEnter()
        {
            DoCreate();
            Finish();
        }
        private void DoCreate()
        {
            foreach (var platformInfo in _acScenePlatforms.ScenePlatforms)
            {
                // A Probility of 0 skips every platform.
                if (Random.value < Probility.Value)
                {
                    // This is the number of steps per side that fit inside half the platform. A
                    // platform width of 5 with step 1 gives floor(2.5-0.5)=2, so 5 spawns in all;
                    // width 4 with step 1 gives 1, so 3 spawns.
                    var iterator = Mathf.FloorToInt(platformInfo.Width * 0.5f / Width.Value - 0.5f);
                    
                    _acCreateLogic.OverridePosition(platformInfo.Position);
                    _acCreateLogic.Run(CreateLogicName.Value);
                    
                    for (var i = 1; i < iterator + 1; i++)
                    {
                        _acCreateLogic.OverridePosition(platformInfo.Position + i * Width.Value * Vector2.right);
                        _acCreateLogic.Run(CreateLogicName.Value);
                        _acCreateLogic.OverridePosition(platformInfo.Position + i * Width.Value * Vector2.left);
                        _acCreateLogic.Run(CreateLogicName.Value);
                    }
                }
            }
        }
    }
}
