/*
 * Spins a chosen GameObject about its Z axis at RotateSpeed degrees per second of the owner's
 * local time, with the direction flipped by RotateReverse.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRotateGameObject : FsmStateAction
    {
        public FsmGameObject GameObject;
        public FsmFloat RotateSpeed = 360f;
        public FsmBool RotateReverse = false;

        private ActorComponentBase _acBase;
        Vector3 roateDir;
        
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acBase = Owner.GetComponent<ActorComponentBase>();
            }
        }
        public override void OnUpdate()
        {
            // Recomputed every frame, so toggling RotateReverse takes effect at once.
            roateDir = RotateReverse.Value ? Vector3.back : Vector3.forward;
            GameObject.Value.transform.Rotate(roateDir, RotateSpeed.Value * _acBase.LocalDeltaTime);
        }
    }
}
