/*
 * Each update, checks whether the HuangLaoBing weapon is aimed at the owner and sends one of two
 * named events to Target.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionCheckHlbWeaponAim : FsmStateAction
    {
        public FsmString TrueEvent;
        public FsmString FalseEvent;
        public FsmFloat AimAngle = 120f;

        public FsmEventTarget Target = FsmEventTarget.Self;

        private ALRARO.VeldaRia.ActorComponentMovement _acMovement;

        private bool IsHlbAimAt { get; set; }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acMovement = Owner.GetComponent<ALRARO.VeldaRia.ActorComponentMovement>();
            }
        }

        public override void OnUpdate()
        {
            var hlbAimDir = ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing.HandleWeapon.CurrentAimDir;
            var hlbPos = (Vector2)ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing.CenterSocket.position;
            var dirThis = (_acMovement.Position - hlbPos).normalized;
            var angle = Vector2.SignedAngle(hlbAimDir, dirThis);

            // Half the cone lies on each side: with AimAngle 120 the check passes when the signed
            // angle between the aim and the direction to this actor is strictly between -60 and
            // 60.
            IsHlbAimAt = Mathf.Abs(angle) < 0.5f * AimAngle.Value;
            Fsm.Event(Target, IsHlbAimAt ? TrueEvent.Value : FalseEvent.Value);
        }
    }
}
