/*
 * Stops every effect on a stored VfxObject and clears the variable. This happens right away when
 * Delay is None, or after the delay has counted down across updates.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoStopVfx : FsmStateAction
    {
        [ObjectType(typeof(VfxObject))]
        public FsmObject VfxObj;

        public FsmFloat Delay;
        private float _timer;

        public override void Reset()
        {
            Delay = new FsmFloat() {UseVariable = true};
        }

        public override void OnEnter()
        {
            if (Delay.IsNone)
            {
                StopVfx();
                Finish();
                return;
            }

            _timer = Delay.Value;
        }

        public override void OnUpdate()
        {
            if (_timer > 0)
            {
                // The timer counts down by the shared general delta time, so a Delay of 0 still
                // waits for the first update.
                _timer -= ALRARO.WbtTree.GeneralDeltaTime;
                return;
            }

            StopVfx();
            Finish();
        }

        private void StopVfx()
        {
            // Clearing the variable means a later run on the same variable finds nothing and does
            // nothing.
            if (VfxObj.Value)
            {
                ((VfxObject) VfxObj.Value).StopAll();
                VfxObj.Value = null;
            }
        }
    }
}
