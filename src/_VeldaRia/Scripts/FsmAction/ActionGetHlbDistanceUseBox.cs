/*
 * Finds the shortest distance from HuangLaoBing's center to points sampled on one axis-aligned
 * rectangle that encloses all of the owner's hit and hurt colliders. GetCheckPoints rebuilds the
 * shared checkPoints list from the collider bounds. DoGetDistance then takes the minimum over that
 * list, so the points must be built before the distance is read. The distance is measured only to
 * these samples, not to the stretches of edge between them.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionGetHlbDistanceUseBox : FsmStateAction
    {
        [RequiredField] public FsmFloat GetDistance;

        public int CheckPointNum = 2;

        public bool EveryFrame;
        /// <summary>
        /// 引用 Hitbox && HurtBox 范围，筛选出攻击判定点，用于计算最近距离
        /// </summary>
        private List<Vector2> checkPoints = new();

        private ActorComponentHurt _acHurt;
        private ActorComponentHit _acHit;

        /// <summary>
        /// Corners of the enclosing rectangle, in counter-clockwise order: A is bottom-left, B
        /// bottom-right, C top-right and D top-left.
        /// </summary>
        private Vector2 _boundA;
        private Vector2 _boundB;
        private Vector2 _boundC;
        private Vector2 _boundD;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _acHurt = Owner.GetComponent<ActorComponentHurt>();
                _acHit = Owner.GetComponent<ActorComponentHit>();
            }
        }

        public override void OnEnter()
        {
            // Sample points are built on entry; with EveryFrame they are rebuilt each update so the
            // outline follows the current boxes.
            GetCheckPoints();
            DoGetDistance();

            if (!EveryFrame)
            {
                Finish();
            }
        }

        private void GetCheckPoints()
        {
            checkPoints.Clear();

            // Starting from the float extremes lets the first collider set every bound; the
            // rectangle then grows to cover all hit boxes and hurt boxes together.
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;

            foreach (var hitBox in _acHit.HitBoxArr)
            {
                xMin = Mathf.Min(hitBox.GetCollider().bounds.min.x, xMin);
                yMin = Mathf.Min(hitBox.GetCollider().bounds.min.y, yMin);
                xMax = Mathf.Max(hitBox.GetCollider().bounds.max.x, xMax);
                yMax = Mathf.Max(hitBox.GetCollider().bounds.max.y, yMax);
            }

            foreach (var hurtBox in _acHurt.HurtBoxArr)
            {
                xMin = Mathf.Min(hurtBox.GetCollider().bounds.min.x, xMin);
                yMin = Mathf.Min(hurtBox.GetCollider().bounds.min.y, yMin);
                xMax = Mathf.Max(hurtBox.GetCollider().bounds.max.x, xMax);
                yMax = Mathf.Max(hurtBox.GetCollider().bounds.max.y, yMax);
            }

            _boundA = new Vector2(xMin, yMin);
            _boundB = new Vector2(xMax, yMin);
            _boundC = new Vector2(xMax, yMax);
            _boundD = new Vector2(xMin, yMax);

            checkPoints.Add(_boundA);
            checkPoints.Add(_boundB);
            checkPoints.Add(_boundC);
            checkPoints.Add(_boundD);

            // Each edge gets CheckPointNum evenly spaced interior points. With 2 the factors are
            // 1/3 and 2/3, giving 4 corners plus 8 edge points, 12 in all; a count of zero or less
            // leaves only the corners.
            for (int i = 1; i < CheckPointNum + 1; i++)
            {
                float factor = (float)i / (CheckPointNum + 1);
                // The point lies on edge A-B; factor 1/3 puts it two thirds of the way from A to
                // B. The next three loops walk B-C, C-D and D-A in the same way.
                checkPoints.Add(factor * _boundA + (1 - factor) * _boundB);
            }

            for (int i = 1; i < CheckPointNum + 1; i++)
            {
                float factor = (float)i / (CheckPointNum + 1);
                checkPoints.Add(factor * _boundB + (1 - factor) * _boundC);
            }

            for (int i = 1; i < CheckPointNum + 1; i++)
            {
                float factor = (float)i / (CheckPointNum + 1);
                checkPoints.Add(factor * _boundC + (1 - factor) * _boundD);
            }

            for (int i = 1; i < CheckPointNum + 1; i++)
            {
                float factor = (float)i / (CheckPointNum + 1);
                checkPoints.Add(factor * _boundD + (1 - factor) * _boundA);
            }
        }

        private void DoGetDistance()
        {
            // Seeding with float.MaxValue means an empty list leaves that value in the variable;
            // otherwise each sample can only lower it.
            GetDistance.Value = float.MaxValue;
            foreach (var checkPoint in checkPoints)
            {
                var dis = (BattleLogic.Instance.HuangLaoBing.CenterPosition - checkPoint).magnitude;
                GetDistance.Value = Mathf.Min(GetDistance.Value, dis);
            }
        }

        public override void OnUpdate()
        {
            if (EveryFrame)
            {
                GetCheckPoints();
                DoGetDistance();
            }
        }
    }
}
