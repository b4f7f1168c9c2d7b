/*
 * Sets the audio RTPC named SfxName to Value on the owning game object once on enter, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetRtpc : FsmStateAction
    {
        public FsmFloat Value;
        public string SfxName;

        public override void OnEnter()
        {
            HyAudio.SetRTPC(SfxName, Value.Value, Owner);
            this.Finish();
        }
    }
}
