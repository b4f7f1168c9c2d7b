/*
 * Quest definition asset with runtime logic, a description key and a Once flag that defaults to
 * true.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [CreateAssetMenu(menuName = "VeldaRia / Table / Quest", fileName = "StaticDataQuest_QuestKey")]
    public class StaticDataQuest : ScriptableObject
    {
        public int Id;
        
        public string QuestKey;

        public GameObject RuntimeLogic;

        public string DescKey;

        public bool Once = true;
    }
}
