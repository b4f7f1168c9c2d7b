/*
 * Derives an integer value from a level and formats it for display. OnChange is raised whenever
 * the level changes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ALRARO.VeldaRia
{
    public class RlUpgradeValue : MonoBehaviour
    {
        public string TextTemplate = "{0}";
        public float TextMultiplier = 1;
        public int BaseValue;
        public int DeltaValue;
        public UnityEvent OnChange;

        private int _currentValue;
        public int Value => _currentValue;

        public void OnLevelChange(int level)
        {
            // Example: BaseValue 10, DeltaValue 5 and level 3 give 25. The product is already
            // whole, so the floor does not change it.
            _currentValue = BaseValue + Mathf.FloorToInt(level * DeltaValue);
            OnChange.Invoke();
        }

        public string GetValueText()
        {
            // With TextMultiplier 0.1 and a value of 25, the template "{0}" yields 2.5.
            return string.Format(TextTemplate, _currentValue * TextMultiplier);
        }
    }
}
