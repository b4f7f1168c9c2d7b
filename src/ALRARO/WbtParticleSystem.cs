/*
 * Multiplies the simulation speed of child particle systems by a chosen time node's scale, keeping
 * each system's own configured speed as the base. Awake records the systems and their base speeds,
 * and Update rescales them whenever the scale changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO
{
    public class WbtParticleSystem : MonoBehaviour
    {
        [Serializable]
        public class Pair
        {
            public ParticleSystem Ps;
            public float DefaultSimulateSpeed;
        }

        public WbtTree.ScaleType TimeScaleType;
        public List<Pair> PsList = new List<Pair>();

        void Awake()
        {
            // Passing true also finds systems under inactive parents, but only systems whose own
            // object is active are recorded.
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
            {
                var pr = new Pair();
                if (p.gameObject.activeSelf)
                {
                    pr.Ps = p;
                    pr.DefaultSimulateSpeed = p.main.simulationSpeed;
                    PsList.Add(pr);
                }
            }
        }

        /// <summary>
        /// Starts at -1 so the first refresh applies for any non-negative scale.
        /// </summary>
        private float _lastScale = -1;

        void Update()
        {
            RefreshSimulateSpeed();
        }

        void RefreshSimulateSpeed()
        {
            float scale = WbtTree.GetScale(TimeScaleType);
            // Changes of 0.01 or less are ignored, so systems are not rewritten every frame; e.g.
            // a base speed of 2 at scale 0.5 becomes 1.
            if (Math.Abs(_lastScale - scale) > .01f)
            {
                _lastScale = scale;
                foreach (var p in PsList)
                {
                    var main = p.Ps.main;
                    main.simulationSpeed = p.DefaultSimulateSpeed * _lastScale;
                }
            }
        }
    }
}
