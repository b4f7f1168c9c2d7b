/*
 * Loads money assets at Awake and indexes them by Id and by MoneyKey. Static members read the
 * last-awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreMoney : MonoBehaviour
    {
        private static DataStoreMoney _instance;

        private readonly Dictionary<int, StaticDataMoney> _moneyById =
            new Dictionary<int, StaticDataMoney>();

        private readonly Dictionary<string, StaticDataMoney>
            _moneyByKey = new Dictionary<string, StaticDataMoney>();

        /// <summary>
        /// Enumerates the id dictionary, so two assets sharing an Id show up only once, as the
        /// later-loaded asset.
        /// </summary>
        public static IEnumerable<StaticDataMoney> AllMoney => _instance._moneyById.Values;

        private void Awake()
        {
            _instance = this;
            foreach (var runtimeData in Resources.LoadAll<StaticDataMoney>("StaticDataMoney"))
            {
                _moneyById[runtimeData.Id] = runtimeData;
                _moneyByKey[runtimeData.MoneyKey] = runtimeData;
            }
        }

        public static StaticDataMoney GetMoneyByKey(string key)
        {
            // A missing key logs a warning and returns null.
            if (!_instance._moneyByKey.ContainsKey(key))
            {
                Debug.LogWarning($"没找到 money: {key}");
                return null;
            }
            return _instance._moneyByKey[key];
        }

        public static StaticDataMoney GetMoneyById(int id)
        {
            // Unlike the key lookup, this one throws KeyNotFoundException for an unknown id.
            return _instance._moneyById[id];
        }
    }
}
