/*
 * Turns all hurt boxes of the owner's hurt component on or off according to Enable, then finishes.
 * The type is marked obsolete.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [Obsolete]
    public class ActionDoEnableHurtBox : FsmStateAction
    {
        public FsmBool Enable;
        
        private ActorComponentHurt _acHurt;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acHurt = Owner.GetComponent<ActorComponentHurt>();
            }
        }

        public override void OnEnter()
        {
            // If the owner has no hurt component, nothing changes but the action still finishes.
            if (_acHurt)
            {
                _acHurt.EnableAllBoxes(Enable.Value);
            }
            Finish();
        }
    }
}
