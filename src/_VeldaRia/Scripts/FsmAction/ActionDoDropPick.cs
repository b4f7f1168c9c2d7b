/*
 * Spawns the configured StaticDataPick through the shared PickSystem at the owner's effect socket
 * on state entry, then finishes. Only the base component is fetched from the brain in Awake; the
 * spawn point is read at entry time.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionDoDropPick : FsmStateAction
    {
        public StaticDataPick StaticDataPick;

        private ActorComponentEnemy _actorComponentEnemy;
        private ActorComponentBase _acBase;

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
            DoDrop();
            Finish();
        }

        private void DoDrop()
        {
            PickSystem.Instance.SpawnPick(StaticDataPick, _acBase.EffectSocket.position);
        }
    }
}
