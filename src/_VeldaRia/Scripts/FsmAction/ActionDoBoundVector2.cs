/*
 * Clamps StoreVector2 into the box from BoundMin to BoundMax, one axis at a time, and finishes:
 * (7,-3) with bounds (0,0) and (5,5) becomes (5,0).
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoBoundVector2 : FsmStateAction
    {
        public FsmVector2 StoreVector2;
        public FsmVector2 BoundMin;
        public FsmVector2 BoundMax;

        public override void OnEnter()
        {
            var storeVecClampedX = Mathf.Clamp(StoreVector2.Value.x, BoundMin.Value.x, BoundMax.Value.x);
            var storeVecClampedY = Mathf.Clamp(StoreVector2.Value.y, BoundMin.Value.y, BoundMax.Value.y);
            StoreVector2.Value = new Vector2(storeVecClampedX, storeVecClampedY);
            Finish();
        }
    }
}
