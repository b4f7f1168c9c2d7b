/*
 * Loads enemy assets at Awake, sorts them by WikiNumber, and indexes them by EnemyKey and by
 * prefab GameObject. Static getters read the last-awakened instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreEnemy : MonoBehaviour
    {
        private const string ENEMY_PATH = "StaticDataEnemy";

        private static DataStoreEnemy Instance;

        private readonly Dictionary<string, StaticDataEnemy> _enemyByKey = new();
        private readonly Dictionary<GameObject, StaticDataEnemy> _enemyByPrefab = new();
        private StaticDataEnemy[] _enemies;

        public static IEnumerable<StaticDataEnemy> AllEnemies => Instance._enemies;

        private void Awake()
        {
            Instance = this;
            _enemies = Resources
                .LoadAll<StaticDataEnemy>(ENEMY_PATH)
                .OrderBy(enemy => enemy.WikiNumber)
                .ToArray();
            foreach (var dataEnemy in _enemies)
            {
                _enemyByKey[dataEnemy.EnemyKey] = dataEnemy;
                // Keyed on the GameObject of Prefab, so GetEnemyByPrefab must be given that
                // GameObject, not a component on it.
                _enemyByPrefab[dataEnemy.Prefab.gameObject] = dataEnemy;
            }
        }

        public static StaticDataEnemy GetEnemy(string enemyKey)
        {
            if (Instance._enemyByKey.TryGetValue(enemyKey, out var dataEnemy))
            {
                return dataEnemy;
            }

            Debug.LogError($"找不到 enemy {enemyKey}");
            return null;
        }

        /// <summary>
        /// Does a linear scan in WikiNumber order and returns the first enemy with a matching Id.
        /// Returns null, without logging, when nothing matches.
        /// </summary>
        public static StaticDataEnemy GetEnemy(int pk)
        {
            return AllEnemies.FirstOrDefault(dataEnemy => dataEnemy.Id == pk);
        }

        public static StaticDataEnemy GetEnemyByPrefab(GameObject prefab)
        {
            if (Instance._enemyByPrefab.TryGetValue(prefab, out var dataEnemy))
            {
                return dataEnemy;
            }

            // An unregistered prefab logs an error and returns null.
            Debug.LogError($"找不到 enemy {prefab}");
            return null;
        }
    }
}
