/*
 * Activates every listed game object on entry and finishes, then deactivates them all when the
 * state exits, so they stay active only while this state is current.
 */
using HutongGames.PlayMaker;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoToggleGameObject : FsmStateAction
    {
        public FsmGameObject[] GameObject;

        public override void OnEnter()
        {
            foreach (var go in GameObject)
            {
                go.Value.SetActive(true);
            }

            Finish();
        }

        public override void OnExit()
        {
            foreach (var go in GameObject)
            {
                go.Value.SetActive(false);
            }
        }
        
    }
}
