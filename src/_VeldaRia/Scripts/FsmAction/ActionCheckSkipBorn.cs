/*
 * Marked obsolete. In play mode it caches the owner's PlayMaker actor component, but entering does
 * nothing, so it neither sends events nor finishes on its own.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [Obsolete]
    public class ActionCheckSkipBorn : FsmStateAction
    {
        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;

        private ActorComponentPlayMaker _acPlayMaker;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acPlayMaker = Owner.GetComponent<ActorComponentPlayMaker>();
            }
        }

        public override void OnEnter()
        {
        }
    }
}
