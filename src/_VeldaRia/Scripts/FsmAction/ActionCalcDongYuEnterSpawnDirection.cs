/*
 * Writes a horizontal unit direction into Direction that points back toward x = 0 from the owner's
 * side, then finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCalcDongYuEnterSpawnDirection : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmVector2 Direction;

        public override void OnEnter()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // An owner at exactly x = 0 takes the else branch and gets right.
            if (Fsm.Owner.gameObject.transform.position.x > 0)
            {
                Direction.Value = Vector2.left;
            }
            else
            {
                Direction.Value = Vector2.right;
            }

            Finish();
        }
    }
}
