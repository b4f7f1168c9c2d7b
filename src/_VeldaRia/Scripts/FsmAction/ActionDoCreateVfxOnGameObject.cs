/*
 * Spawns a visual effect at a target game object's position plus Offset and scales it to twice
 * Radius. It can store the effect in a VfxObject variable before finishing. Nothing is cached in
 * Awake, so Target is read fresh on each entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoCreateVfxOnGameObject : FsmStateAction
    {
        [RequiredField] public FsmGameObject Target;
        public Vector2 Offset;
        public FsmFloat Radius;
        public VfxPtrSO Vfx;
        public bool Follow;
        [ObjectType(typeof(VfxObject))]
        [UIHint(UIHint.Variable)]
        public FsmObject GetVfx;
        
        private VfxObject _vo;

        public override void Reset()
        {
            Radius = new FsmFloat(0.5f);
            GetVfx = new FsmObject() { UseVariable = true };
        }

        public override void Awake()
        {

        }

        public override void OnEnter()
        {
            // When Follow is set, the target's transform is passed to the spawner; otherwise null
            // is passed.
            _vo = VfxManager.SpawnEffect(Vfx,
                Target.Value.transform.position + (Vector3)Offset, 
                Quaternion.identity,
                Follow? Target.Value.transform : null);

            // With the default Radius of 0.5 the scale is 1.
            _vo.transform.localScale = 2 * Vector3.one * Radius.Value;

            if (!GetVfx.IsNone)
            {
                GetVfx.Value = _vo;
            }
            
            Finish();
        }
    }
}
