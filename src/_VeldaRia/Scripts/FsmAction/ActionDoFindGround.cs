/*
 * Searches for ground starting from SetOrigin, using the owner's find-ground component, and stores
 * the found position in StoreGroundPos.
 */
using _VeldaRia.Scripts.Alraro;
using HutongGames.PlayMaker;
using UnityEngine;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoFindGround : FsmStateAction
    {
        public FsmVector2 StoreGroundPos;
        public FsmVector2 SetOrigin;
        
        private ActorComponentFindGround _actorComponentFindGround;
        
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _actorComponentFindGround = Owner.GetComponent<ActorComponentFindGround>();
            }
        }

        public override void OnEnter()
        {
            // The action finishes only on success. On failure it logs an error, stores nothing and
            // does not call Finish.
            if (_actorComponentFindGround.FindGround(SetOrigin.Value, out var pos))
            {
                StoreGroundPos.Value = pos;
                Finish();
            }
            else
            {
                Debug.LogError("Not Find Ground");
            }
        }
    }
}
