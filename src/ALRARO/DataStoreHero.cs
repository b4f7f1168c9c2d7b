/*
 * Loads hero assets at Awake, keeps only those with Enable set, and indexes them by Id and by
 * HeroKey. Static getters read the last-awakened instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreHero : MonoBehaviour
    {
        private static DataStoreHero _instance;

        private const string HERO_PATH = "StaticDataHero";

        private readonly Dictionary<int, StaticDataHero> _heroById = new Dictionary<int, StaticDataHero>();

        private readonly Dictionary<string, StaticDataHero>
            _heroByKey = new Dictionary<string, StaticDataHero>();

        private StaticDataHero[] _allHero;
        
        public static IEnumerable<StaticDataHero> AllHero => _instance._allHero;

        private void Awake()
        {
            _instance = this;
            // Disabled heroes are excluded from both dictionaries, so looking one up fails exactly
            // like looking up an unknown id or key.
            _allHero = Resources.LoadAll<StaticDataHero>(HERO_PATH).Where(hero => hero.Enable).ToArray();
            foreach (var hero in _allHero)
            {
                _heroById[hero.Id] = hero;
                _heroByKey[hero.HeroKey] = hero;
            }
        }

        public static StaticDataHero GetHero(int id)
        {
            // The indexer throws KeyNotFoundException for a missing id. It does not return null.
            return _instance._heroById[id];
        }

        public static StaticDataHero GetHero(string pk)
        {
            // Likewise throws for a missing key.
            return _instance._heroByKey[pk];
        }
    }
}
