/*
 * Places ShootSocket at Length units from ShootCenter along the normalized Direction. It runs once
 * on enter, or every frame when EveryFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionSetPotChaShootDirection : FsmStateAction
    {
        public FsmVector2 Direction;

        public FsmFloat Length;

        public FsmGameObject ShootSocket;

        public FsmGameObject ShootCenter;

        public FsmBool EveryFrame;

        private void SetShootDirection()
        {
            // Example: centre (1,2,0), Direction (0,5) and Length 2 put the socket at (1,4,0). The
            // z value comes from the centre because the 2D offset has z 0.
            ShootSocket.Value.transform.position = ShootCenter.Value.transform.position + Length.Value * (Vector3)Direction.Value.normalized;
        }

        public override void OnEnter()
        {
            SetShootDirection();

            if (!EveryFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame.Value)
            {
                SetShootDirection();
            }
        }
    }
}
