/*
 * Keeps a counter of zero or more that rises by one about every second of WbtTree's scaled time.
 * Callers can spend from it or reset it.
 */
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActorComponentCounter : MonoBehaviour
    {
        private int _defaultCounter;

        private float _timer;
        private void Awake()
        {
            _defaultCounter = 0;
        }

        private void Update()
        {
            // The timer counts down in scaled time. Once it reaches zero or below it is refilled
            // to 1 and the counter ticks, so the first tick lands on the very first Update.
            if (_timer > 0)
            {
                _timer -= WbtTree.GeneralDeltaTime;
            }
            else
            {
                _timer = 1;
                AddOne();
            }
        }

        public void ResetCounter()
        {
            _defaultCounter = 0;
        }

        public void CostOne()
        {
            Cost(1);
        }

        public void Cost(int num)
        {
            _defaultCounter -= num;
            // The clamp keeps the count at zero or more: spending 5 from 3 leaves 0, not -2.
            _defaultCounter = Mathf.Clamp(_defaultCounter, 0, int.MaxValue);
        }

        public void AddOne()
        {
            _defaultCounter++;
            _defaultCounter = Mathf.Clamp(_defaultCounter, 0, int.MaxValue);
        }

        public int GetCount()
        {
            return _defaultCounter;
        }

        public void AddOne(string name)
        {
        }

        public int GetCount(string name)
        {
            return 0;
        }
    }
}
