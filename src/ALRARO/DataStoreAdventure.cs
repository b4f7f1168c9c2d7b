/*
 * Loads every adventure asset under the Resources path at Awake and serves them through static
 * members that read the last-awakened instance, so no static call may come before Awake. Key
 * lookups use a dictionary built once from the loaded array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreAdventure : MonoBehaviour
    {
        private const string PATH = "StaticDataAdventure";

        private static DataStoreAdventure Instance;
        
        private StaticDataAdventure[] _adventures;

        private readonly Dictionary<string, StaticDataAdventure> _advByKey =
            new Dictionary<string, StaticDataAdventure>();

        public static IEnumerable<StaticDataAdventure> AllAdventures => Instance._adventures;

        private void Awake()
        {
            Instance = this;
            _adventures = Resources.LoadAll<StaticDataAdventure>(PATH).ToArray();
            foreach (var adv in _adventures)
            {
                // A duplicate AdventureKey keeps whichever asset was loaded later.
                _advByKey[adv.AdventureKey] = adv;
            }
        }

        public static StaticDataAdventure GetAdventure(string advKey)
        {
            if (Instance._advByKey.TryGetValue(advKey, out var adv))
            {
                return adv;
            }
            // An unknown key logs an error and returns null instead of throwing.
            Debug.LogError($"找不到 adv {advKey}");
            return null;
        }
    }
}
