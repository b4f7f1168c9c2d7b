/*
 * Loads perks and heroes at Awake. Enabled perks are indexed by id, key and type, plus by related
 * hero. An exchange index maps each perk to the Item perks that list it as a prerequisite. The
 * static getters read these indexes. GetPrefixIconToItemTitle combines the exchange index with
 * ProgressSystem lock state to choose a rich-text sprite prefix for an item title.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStorePerk : MonoBehaviour
    {
        private readonly Dictionary<int, StaticDataPerk> _perkById =
            new Dictionary<int, StaticDataPerk>();

        private readonly Dictionary<string, StaticDataPerk>
            _perkByKey = new Dictionary<string, StaticDataPerk>();
        
        private readonly Dictionary<PerkType, HashSet<StaticDataPerk>>
            _perksByType = new Dictionary<PerkType, HashSet<StaticDataPerk>>();
        
        private readonly Dictionary<StaticDataHero, HashSet<StaticDataPerk>>
            _perksByHero = new Dictionary<StaticDataHero, HashSet<StaticDataPerk>>();
        
        /// <summary>
        /// Maps a prerequisite perk to the Item perks whose PrerequisiteKeys contain its PerkKey.
        /// </summary>
        private readonly Dictionary<StaticDataPerk, HashSet<StaticDataPerk>> _exchangeIndex =
            new Dictionary<StaticDataPerk, HashSet<StaticDataPerk>>();

        private static DataStorePerk _instance;

        private const string PERK_PATH = "StaticDataPerk";
        private const string HERO_PATH = "StaticDataHero";

        public static IEnumerable<StaticDataPerk> AllPerks => _instance._perkById.Values;

        private void Awake()
        {
            _instance = this;
            _perkById.Clear();

            var staticDataPerks = Resources.LoadAll<StaticDataPerk>(PERK_PATH);
            // Heroes are loaded here directly, disabled ones included, so hero links do not depend
            // on DataStoreHero having awakened.
            var staticDataHero = Resources.LoadAll<StaticDataHero>(HERO_PATH);
            var heroByHeroKey = new Dictionary<string, StaticDataHero>();
            foreach (var dataHero in staticDataHero) heroByHeroKey[dataHero.HeroKey] = dataHero;

            // build index
            foreach (var staticDataPerk in staticDataPerks)
            {
                // Disabled perks never enter any index, so no getter can return them.
                if (staticDataPerk.Enabled)
                {
                    _perkById[staticDataPerk.Id] = staticDataPerk;
                    _perkByKey[staticDataPerk.PerkKey] = staticDataPerk;
                }
            }
            
            foreach (var dataPerk in _perkById.Values)
            {
                // Buckets perks by Type and creates each set on first use.
                if (!_perksByType.TryGetValue(dataPerk.Type, out var hashSet))
                {
                    hashSet = new HashSet<StaticDataPerk>();
                    _perksByType[dataPerk.Type] = hashSet;
                }

                hashSet.Add(dataPerk);
            }

            foreach (var dataPerk in _perkById.Values)
            {
                // Only Item perks feed the exchange index. For example, Item C with
                // PrerequisiteKeys [A, B] adds C to the sets of both A and B.
                if (dataPerk.Type == PerkType.Item)
                {
                    if (dataPerk.PrerequisiteKeys != null)
                    {
                        foreach (var prereq in dataPerk.PrerequisiteKeys)
                        {
                            // A prerequisite key that names no enabled perk is logged and skipped;
                            // the other keys are still processed.
                            if (!_perkByKey.TryGetValue(prereq, out var prereqPerk))
                            {
                                Debug.LogError($"{dataPerk} 的 prerequisiteKey 应该是 PerkKey", dataPerk);
                                continue;
                            }
                            
                            if (!_exchangeIndex.TryGetValue(prereqPerk, out var hashSet))
                            {
                                hashSet = new HashSet<StaticDataPerk>();
                                _exchangeIndex[prereqPerk] = hashSet;
                            }

                            hashSet.Add(dataPerk);
                        }
                    }
                }
            }
            
            foreach (var dataPerk in _perkById.Values)
            {
                // Both lists are searched for hero keys, and keys that match no HeroKey are
                // ignored.
                var groupKeys = dataPerk.ProvideGroupKeys.Concat(dataPerk.PrerequisiteKeys);
                foreach (var groupKey in groupKeys)
                {
                    if (heroByHeroKey.TryGetValue(groupKey, out var dataHero))
                    {
                        if (!_perksByHero.TryGetValue(dataHero, out var hashSet))
                        {
                            hashSet = new HashSet<StaticDataPerk>();
                            _perksByHero[dataHero] = hashSet;
                        }

                        // Because the set is a HashSet, a perk that names the same hero in both
                        // lists is stored only once.
                        hashSet.Add(dataPerk);
                    }
                }
            }
        }

        public static StaticDataPerk GetPerk(int pk)
        {
            // Returns null for an unknown or disabled perk.
            if (_instance._perkById.TryGetValue(pk, out var dataPerk))
            {
                return dataPerk;
            }

            return null;
        }

        public static StaticDataPerk GetPerk(string perkKey)
        {
            if (_instance._perkByKey.TryGetValue(perkKey, out var dataPerk))
            {
                return dataPerk;
            }

            return null;
        }

        public static IEnumerable<StaticDataPerk> GetPerksByType(PerkType type)
        {
            if (_instance._perksByType.TryGetValue(type, out var source))
            {
                return source;
            }

            // Returns an empty sequence instead of null, so callers can always enumerate the
            // result.
            return Enumerable.Empty<StaticDataPerk>();
        }
        
        public static IEnumerable<StaticDataPerk> GetRelatedPerks(StaticDataHero hero)
        {
            // Unity's bool conversion treats both null and destroyed heroes as false, and both get
            // an empty result.
            if (!hero)
            {
                return Enumerable.Empty<StaticDataPerk>();
            }

            if (_instance._perksByHero.TryGetValue(hero, out var source))
            {
                return source;
            }

            return Enumerable.Empty<StaticDataPerk>();
        }

        public static bool IsPerkRelatedToHero(StaticDataPerk perk, StaticDataHero hero)
        {
            // Returns false for a null hero, since that produces an empty sequence.
            return GetRelatedPerks(hero).Contains(perk);
        }
        
        /// <summary>
        /// 放置 perk 即可转换为的道具
        /// </summary>
        public static IEnumerable<StaticDataPerk> GetExchangeResults(StaticDataPerk perk)
        {
            // Returns the stored set itself, not a copy.
            if (_instance._exchangeIndex.TryGetValue(perk, out var hashSet))
            {
                return hashSet;
            }

            return Enumerable.Empty<StaticDataPerk>();
        }

        /// <summary>
        /// 放置某些 perk 即可转换为的 perk（如果这个 perk 是这种 perk 的话）
        /// </summary>
        public static IEnumerable<StaticDataPerk> GetMergeRequirements(StaticDataPerk perk)
        {
            // Collects the other prerequisites of every Item that this perk feeds. For example, if
            // A feeds C and C needs [A, B], the result for A is B; if C needs only [A], the result
            // is empty. The output is not de-duplicated: if C and D both need A and B, then B
            // appears twice.
            if (_instance._exchangeIndex.TryGetValue(perk, out var hashSet))
            {
                return hashSet
                    .Select(item => item.PrerequisiteKeys)
                    .SelectMany(keys => keys.Select(key => _instance._perkByKey[key]))
                    .Where(otherPerk => perk != otherPerk);
            }

            return Enumerable.Empty<StaticDataPerk>();
        }

        public static string GetPrefixIconToItemTitle(StaticDataPerk perk, bool checkProgress)
        {
            // Perks that are not Items never get a prefix.
            if (perk.Type != PerkType.Item)
            {
                return "";
            }

            var results = GetExchangeResults(perk).ToArray();
            if (results.Length == 0)
            {
                return "";
            }

            // Results with exactly one prerequisite can be produced from this perk alone.
            var withoutMerge = results.Where(result => result.PrerequisiteKeys.Length == 1);
            if (checkProgress)
            {
                // When checkProgress is set, results still locked in ProgressSystem do not count.
                withoutMerge = withoutMerge.Where(result => !ProgressSystem.Instance.IsLocked(result.PerkKey));
            }

            if (withoutMerge.Any())
            {
                // A usable plain exchange takes precedence over any merge icon.
                return "<sprite name=exchange> ";
            }

            // Results with more than one prerequisite need other perks merged in.
            var withMerge = results.Where(result => result.PrerequisiteKeys.Length > 1);
            if (checkProgress)
            {
                withMerge = withMerge.Where(result => !ProgressSystem.Instance.IsLocked(result.PerkKey));
            }

            foreach (var resultPerk in withMerge)
            {
                if (checkProgress)
                {
                    // A merge is skipped if any of its prerequisites is still locked.
                    if (resultPerk.PrerequisiteKeys
                        .Any(prerequisiteKey => ProgressSystem.Instance.IsLocked(prerequisiteKey)))
                    {
                        continue;
                    }
                }
                // The first merge that qualifies is enough to return the cross icon.
                return "<sprite name=cross> ";
            }

            // Returns an empty string when neither kind of result qualifies.
            return "";
        }
    }
}
