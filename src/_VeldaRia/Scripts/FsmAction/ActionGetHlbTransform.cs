/*
 * On entry, stores HuangLaoBing's Transform from BattleLogic.Instance in an FSM object variable
 * and finishes at once, with no per-frame updates.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetHlbTransform : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(Transform))]
        public FsmObject StoreTransform;

        public override void OnEnter()
        {
            StoreTransform.Value = BattleLogic.Instance.HuangLaoBing.transform;
            Finish();
        }
    }
}
