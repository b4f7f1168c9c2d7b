/*
 * This action's OnEnter is empty: it does nothing and does not call Finish.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoHitHlb : FsmStateAction
    {
        public override void OnEnter()
        {
        }

    }

}
