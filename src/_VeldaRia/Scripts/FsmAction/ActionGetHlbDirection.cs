/*
 * Computes the unit direction from an origin to HuangLaoBing's center and writes it into FSM
 * variables, as a vector and as one sign per axis. The direction can be turned by a random angle
 * first. Awake caches the owner's movement component through its ActorComponentBrain, and that
 * component supplies the origin when OriginGameObject is none. OnEnter stores the values once and
 * finishes unless EveryFrame is set, in which case OnUpdate repeats the store each frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetHlbDirection : FsmStateAction
    {
        public FsmGameObject OriginGameObject;

        public bool AllowZero = true;

        public bool EveryFrame;

        [HasFloatSlider(0, 360)] public float RandomScatterAngle = 0f;

        [ActionSection("Result: ")]
        [UIHint(UIHint.Variable)]
        public FsmVector2 StoreDir;

        [UIHint(UIHint.Variable)]
        public FsmFloat StoreDirX;

        [UIHint(UIHint.Variable)]
        public FsmFloat StoreDirY;

        private ActorComponentMovement _acMovement;
        private Vector2 _toHlb;

        public override void Reset()
        {
            // The field is set to use a variable but has none bound, so the origin counts as none
            // by default and the owner's own movement position is used.
            OriginGameObject = new FsmGameObject()
            {
                UseVariable = true
            };
            AllowZero = true;
        }

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                var brain = Owner.GetComponent<ActorComponentBrain>();
                _acMovement = brain.AcMovement;
            }
        }

        public override void OnEnter()
        {
            StoreDirValue();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                StoreDirValue();
            }
        }

        private void StoreDirValue()
        {
            if (!OriginGameObject.IsNone)
            {
                // If the origin and the center coincide, the difference is zero and normalizes to
                // zero, which later stores a sign of 0 on both axes.
                _toHlb = (BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2)OriginGameObject.Value.transform.position).normalized;
            }
            else
            {
                _toHlb = (BattleLogic.Instance.HuangLaoBing.CenterPosition - _acMovement.Position).normalized;
            }

            if (RandomScatterAngle > 0)
            {
                // The angle is uniform in [-RandomScatterAngle, RandomScatterAngle] degrees, so
                // with 30 the direction turns up to 30 degrees either way about the Z axis.
                float angle = Random.Range(-1f, 1f) * RandomScatterAngle;
                _toHlb = Quaternion.Euler(0, 0, angle) * _toHlb;
            }

            if (!StoreDir.IsNone)
            {
                StoreDir.Value = _toHlb.normalized;
            }

            if (!StoreDirX.IsNone)
            {
                // Only an exact zero gives 0; for example (0.6, -0.8) stores X as 1 and Y as -1.
                StoreDirX.Value = _toHlb.x == 0 ? 0 : (_toHlb.x > 0 ? 1 : -1);
                // With AllowZero off, a zero sign is replaced by -1 or 1 chosen from
                // RandomUtil.Check(0.5f), so the stored sign is never 0; the Y axis below follows
                // the same rule.
                if (!AllowZero && StoreDirX.Value == 0)
                {
                    StoreDirX.Value = RandomUtil.Check(0.5f) ? -1 : 1;
                }
            }

            if (!StoreDirY.IsNone)
            {
                StoreDirY.Value = _toHlb.y == 0 ? 0 : (_toHlb.y > 0 ? 1 : -1);
                if (!AllowZero && StoreDirY.Value == 0)
                {
                    StoreDirY.Value = RandomUtil.Check(0.5f) ? -1 : 1;
                }
            }
        }
    }
}
