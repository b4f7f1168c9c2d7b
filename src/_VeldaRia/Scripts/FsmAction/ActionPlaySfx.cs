/*
 * Posts the audio event named SfxName, either globally or on the owning game object depending on
 * IsGlobal, then finishes in the same frame.
 */
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionPlaySfx : HutongGames.PlayMaker.FsmStateAction
    {
        public string SfxName;

        public bool IsGlobal;


        public override void OnEnter()
        {
            if (IsGlobal)
            {
                HyAudio.PostEventGlobal(SfxName);
            }
            else
            {
                HyAudio.PostEvent(SfxName, this.Owner);
            }

            this.Finish();
        }
    }
}
