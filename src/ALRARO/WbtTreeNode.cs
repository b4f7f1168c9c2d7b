/*
 * Holds one time scale and derives scaled delta, fixed step and accumulated time from Unity's
 * clock.
 */
using System;
using UnityEngine;

namespace ALRARO
{
    public class WbtTreeNode : MonoBehaviour
    {
        /// <summary>
        /// Range limits the inspector slider only; code can assign any value.
        /// </summary>
        [Range(0, 1)]
        public float Scale01 = 1;

        private float _timeSinceLoad;

        private void Update()
        {
            // Accumulates only while this component updates, so disabling it freezes
            // TimeSinceLoad.
            _timeSinceLoad += Scale01 * Time.deltaTime;
        }

        public float DeltaTime
        {
            get { return Scale01 * Time.deltaTime; }
        }

        public float FixedDeltaTime
        {
            get { return Scale01 * Time.fixedDeltaTime; }
        }

        public float TimeSinceLoad
        {
            get { return _timeSinceLoad; }
        }
    }
}
