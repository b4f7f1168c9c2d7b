/*
 * Loads long bar assets at Awake, drops disabled ones, sorts the rest by DisplayOrder, and indexes
 * them by LongBarKey and by Id. Static members read the last-awakened instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreLongBar : MonoBehaviour
    {
        private static DataStoreLongBar _instance;

        private readonly Dictionary<string, StaticDataLongBar> _longBarByKey = new Dictionary<string, StaticDataLongBar>();
        
        private readonly Dictionary<int, StaticDataLongBar> _longBarById = new Dictionary<int, StaticDataLongBar>();
        
        private StaticDataLongBar[] _longBars;

        public static IEnumerable<StaticDataLongBar> AllBars => _instance._longBars;

        private void Awake()
        {
            _instance = this;
            // Disabled bars are absent from AllBars and from both dictionaries.
            _longBars = Resources.LoadAll<StaticDataLongBar>("StaticDataLongBar")
                .Where(bar => bar.Enabled)
                .OrderBy(entity => entity.DisplayOrder)
                .ToArray();
            foreach (var staticDataLongBar in _longBars)
            {
                // A duplicate key or Id keeps the bar later in DisplayOrder.
                _longBarByKey[staticDataLongBar.LongBarKey] = staticDataLongBar;
                _longBarById[staticDataLongBar.Id] = staticDataLongBar;
            }
        }

        public static StaticDataLongBar GetBar(string key)
        {
            // Throws KeyNotFoundException when the key is unknown or belongs to a disabled bar.
            return _instance._longBarByKey[key];
        }

        public static StaticDataLongBar GetBar(int id)
        {
            // Same behaviour for ids.
            return _instance._longBarById[id];
        }
    }
}
