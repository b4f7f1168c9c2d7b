/*
 * Loads drug archetype assets at Awake and exposes the raw loaded array through a static property,
 * with no filtering or sorting. Awake must run before any static call.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreDrug : MonoBehaviour
    {
        private const string ARCHETYPE_PATH = "StaticDataDrugArchetype";

        private static DataStoreDrug _instance;

        private StaticDataDrugArchetype[] _drugs;

        public static IEnumerable<StaticDataDrugArchetype> AllDrugs => _instance._drugs;

        private void Awake()
        {
            _instance = this;
            _drugs = Resources.LoadAll<StaticDataDrugArchetype>(ARCHETYPE_PATH);
        }
    }
}
