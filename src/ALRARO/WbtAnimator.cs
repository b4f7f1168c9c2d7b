/*
 * Drives every Animator under this object, inactive ones included, at the time scale WbtTree
 * reports for TimeScaleType, refreshing it each frame and mirroring it in CurrentTimeScale.
 */
using UnityEngine;

namespace ALRARO
{
    public class WbtAnimator : MonoBehaviour
    {
        public WbtTree.ScaleType TimeScaleType;

        public bool MaxCountIsOne;

        private Animator[] _allAnimator;
        
        [ReadOnly]
        public float CurrentTimeScale;

        void Awake()
        {
            // Cached once, so Animators added after Awake are not scaled.
            _allAnimator = GetComponentsInChildren<Animator>(true);
        }
        
        private void Update()
        {
            float scale = WbtTree.GetScale(TimeScaleType);
            for (var index = 0; index < _allAnimator.Length; index++)
            {
                _allAnimator[index].speed = scale;
            }

            CurrentTimeScale = scale;
        }
    }
}
