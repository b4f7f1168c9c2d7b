/*
 * Loads costume assets at Awake, sorts them, and indexes them by CostumeKey. Static members read
 * the last-awakened instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreCostume : MonoBehaviour
    {
        private static DataStoreCostume _instance;

        private StaticDataCostume[] _costumes;

        private Dictionary<string, StaticDataCostume> _costumeByKey;
        
        public static IEnumerable<StaticDataCostume> AllCostume => _instance._costumes;

        private void Awake()
        {
            _instance = this;
            // The sort is ascending by DisplayOrder, and OrderBy is stable, so ties keep load
            // order.
            _costumes = Resources.LoadAll<StaticDataCostume>("StaticDataCostume")
                .OrderBy(entity => entity.DisplayOrder)
                .ToArray();
            _costumeByKey = new Dictionary<string, StaticDataCostume>();
            foreach (var costume in _costumes)
            {
                // For duplicate keys, the costume later in sorted order wins.
                _costumeByKey[costume.CostumeKey] = costume;
            }
        }

        public static StaticDataCostume GetCostumeByKey(string costumeKey)
        {
            // A missing key returns null without logging anything.
            if (!_instance._costumeByKey.ContainsKey(costumeKey))
            {
                return null;
            }
            return _instance._costumeByKey[costumeKey];
        }
    }
}
