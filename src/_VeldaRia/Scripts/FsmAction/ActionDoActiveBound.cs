/*
 * On entry, writes the corners of a Width by Height box centered on the owner's position into
 * GetMin and GetMax, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoActiveBound : FsmStateAction
    {
        public FsmFloat Width = 5f;
        public FsmFloat Height = 5f;

        public FsmVector2 GetMin;
        public FsmVector2 GetMax;

        private ActorComponentMovement _acMove;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMove = Owner.GetComponent<ActorComponentMovement>();
            }
        }

        public override void OnEnter()
        {
            var pos = _acMove.Position;
            // Position (2,2) with the default 5 by 5 gives min (-0.5,-0.5) and max (4.5,4.5).
            GetMin.Value = pos - 0.5f * new Vector2(Width.Value, Height.Value);
            GetMax.Value = pos + 0.5f * new Vector2(Width.Value, Height.Value);
            Finish();
        }
    }
}
