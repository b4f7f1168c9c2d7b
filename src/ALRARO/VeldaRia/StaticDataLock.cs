/*
 * Unlock definition asset with a token cost that defaults to 1, a coming-soon flag and the
 * entities it relates to.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Unlock")]
    public class StaticDataLock : ScriptableObject
    {
        public int Id;
        
        public string LockKey;

        public bool ComingSoon;

        public int CostToken = 1;

        //武器、技能、阿黄之类的
        public Object[] RelatedEntity;
    }
}
