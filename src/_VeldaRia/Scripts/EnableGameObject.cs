/*
 * A PlayMaker state action that, on entering its state, sets each listed GameObject active or
 * inactive according to Enable, then finishes.
 */
using HutongGames.PlayMaker;

namespace _VeldaRia.Scripts
{
    public class EnableGameObject : FsmStateAction
    {
        public FsmGameObject[] GameObject;
        public FsmBool Enable;

        public override void OnEnter()
        {
            foreach (var go in GameObject)
            {
                go.Value.SetActive(Enable.Value);
            }
                
            Finish();
        }
    }
}
