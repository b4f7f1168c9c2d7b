/*
 * Each frame casts a ray straight down from a socket shifted sideways, and fires TrueEvent if any
 * hit lies on an enabled platform layer, FalseEvent otherwise. Awake fetches the actor's base
 * component through the brain so that the fallback socket is available. GetLayerMask builds the
 * cast mask from the same two flags the hit loop tests, so the cast and the layer check agree.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickRaycastGround : FsmStateAction
    {
        public Transform RaycastSocket;
        public bool CheckNormalPlatform = true;
        public bool CheckOneWayPlatform = true;
        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;
        public float OffsetX = 1.0f;
        public float RaycastLength = 2.0f;
        /// <summary>
        /// Fixed buffer for RaycastNonAlloc: at most four hits per cast are examined, and any extra
        /// hits are dropped.
        /// </summary>
        private readonly RaycastHit2D[] _result = new RaycastHit2D[4];

        private ActorComponentBase _acBase;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
            }
        }
        
        public override void OnUpdate()
        {
            // Without RaycastSocket the actor's EffectSocket is used; OffsetX shifts along world
            // right, e.g. a socket at (3, 0) with OffsetX 1 casts from (4, 0).
            var pos = (Vector2)(RaycastSocket ? RaycastSocket : _acBase.EffectSocket).position + Vector2.right * OffsetX;
            var layerMask = GetLayerMask();
            var hits = Physics2D.RaycastNonAlloc(pos, Vector2.down, _result, RaycastLength, layerMask);
            
            Debug.DrawRay(pos, Vector2.down * RaycastLength, Color.yellow);
            var findGround = false;
            if (hits > 0)
            {
                for (var i = 0; i < hits; i++)
                {
                    var results = _result[i];
                    if (CheckNormalPlatform && results.collider.gameObject.layer == HyLayer.Layer_NormalPlatform)
                    {
                        findGround = true;
                    }
                    if (CheckOneWayPlatform && results.collider.gameObject.layer == HyLayer.Layer_OneWayPlatform)
                    {
                        findGround = true;
                    }
                }
            }
            if (findGround)
            {
                Fsm.Event(TrueEvent);
            }
            else
            {
                Fsm.Event(FalseEvent);
            }
        }

        int GetLayerMask()
        {
            // With both flags off the mask stays 0, so nothing is hit and FalseEvent fires every
            // frame.
            var mask = 0;
            if (CheckNormalPlatform)
            {
                mask |= (int)HyLayer.LayerMask_OnlyNormalPlatform;
            }
            if (CheckOneWayPlatform)
            {
                mask |= (int)HyLayer.LayerMask_OnlyOneWayPlatform;
            }

            return mask;
        }
    }
}
