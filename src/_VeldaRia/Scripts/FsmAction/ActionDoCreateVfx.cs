/*
 * Spawns a visual effect at the owner's effect socket plus Offset and scales it from Radius. It
 * can hand the spawned object back through an FSM variable before finishing. The base component
 * comes from the brain in Awake during play.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateVfx : FsmStateAction
    {
        public Vector2 Offset;
        public FsmFloat Radius;
        public VfxPtrSO Vfx;
        public FsmBool IsFollowBase = false;
        public FsmObject GetVfx;
        
        private ActorComponentBase _acBase;

        private VfxObject _vo;

        public override void Reset()
        {
            Radius = new FsmFloat(0.5f);
            GetVfx = new FsmObject() { UseVariable = true };
        }
        
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acBase = brain.AcBase;
            }
        }

        public override void OnEnter()
        {
            // With IsFollowBase set, the model transform is passed as the last argument; otherwise
            // null is passed.
            _vo = VfxManager.SpawnEffect(Vfx,
                                             _acBase.EffectSocket.position + (Vector3)Offset, 
                                    Quaternion.identity,
                                            IsFollowBase.Value ? _acBase.Model : null);

            // Radius is half the uniform scale, so the default of 0.5 gives scale 1.
            _vo.transform.localScale = 2 * Vector3.one * Radius.Value;

            // GetVfx starts in variable mode; if it is left as None, the spawned object is not
            // stored.
            if (!GetVfx.IsNone)
            {
                GetVfx.Value = _vo;
            }
            
            Finish();
        }
    }
}
