/*
 * Loads combat event assets at Awake and keeps only those with Enable set. The static AllEvents
 * reads the filtered array, so it needs Awake to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreCombatEvent : MonoBehaviour
    {
        private const string PATH = "StaticDataCombatEvent";

        private static DataStoreCombatEvent instance;

        private StaticDataCombatEvent[] _events;

        private void Awake()
        {
            instance = this;
            _events = Resources.LoadAll<StaticDataCombatEvent>(PATH).Where(evt => evt.Enable).ToArray();
        }

        public static IEnumerable<StaticDataCombatEvent> AllEvents => instance._events;
    }
}
