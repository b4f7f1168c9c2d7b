/*
 * On entry, asks the camera manager for a big or a small shake at ShakeOrigin, chosen by
 * IsShakeBig, and finishes at once.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCameraShake : FsmStateAction
    {
        public FsmBool IsShakeBig = false;
        [RequiredField] public FsmVector2 ShakeOrigin;

        public override void OnEnter()
        {
            if (IsShakeBig.Value)
            {
                CameraManager.Instance.ShakeBig(ShakeOrigin.Value);
            }
            else
            {
                CameraManager.Instance.ShakeSmall(ShakeOrigin.Value);
            }

            Finish();
        }
    }
}
