/*
 * In play-mode Awake, resolves the target game object (the owner by default) and caches
 * AcDamageHlb from its ActorComponentBrain. On enter it passes Enable to SetTradeProtect and
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    [System.Serializable]
    public class ActionSetTradeProtect : FsmStateAction
    {
        /// <summary>
        /// The editor check flags any target without an ActorComponentBrain, which Awake depends
        /// on.
        /// </summary>
        [CheckForComponent(typeof(ActorComponentBrain))]


        public FsmOwnerDefault GameObject;

        public FsmBool Enable;
        private ActorComponentDamageHlb _actorComponentDamageHlb;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var go = Fsm.GetOwnerDefaultTarget(GameObject);
                var c = go.GetComponent<ActorComponentBrain>();
                _actorComponentDamageHlb = c.AcDamageHlb;
            }
        }

        public override void OnEnter()
        {
            _actorComponentDamageHlb.SetTradeProtect(Enable.Value);
            Finish();
        }
    }
}
