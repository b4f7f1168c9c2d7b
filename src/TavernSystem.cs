using System.Collections.Generic;
using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;

/// <summary>
/// The heroes a tavern node offers. Each new step prepares a deck of heroes; every tavern node of
/// the step gets its own group of them (by the node's index in the step), and travelling to a node
/// confirms its group. The tavern vendor then offers one perk of each confirmed hero.
/// </summary>
public class TavernSystem : MonoBehaviour
{
    public static TavernSystem Instance { get; private set; }

    public int HeroCountPerGroup = 3;

    private readonly Dictionary<int, List<StaticDataHero>> _groups = new Dictionary<int, List<StaticDataHero>>();
    private RandomSequence<StaticDataHero> _heroDeck;
    private List<StaticDataHero> _confirmed = new List<StaticDataHero>();

    private void Awake()
    {
        Instance = this;
    }

    public void GameStarted()
    {
        _groups.Clear();
        _heroDeck = null;
        _confirmed = new List<StaticDataHero>();
    }

    public void PrepareAllHeroGroup()
    {
        _groups.Clear();
        _heroDeck = new RandomSequence<StaticDataHero>(DataStoreHero.AllHero.Where(hero => hero.Enable));
    }

    public List<StaticDataHero> PeekHeroGroup(int indexInStep)
    {
        if (!_groups.TryGetValue(indexInStep, out var group))
        {
            _heroDeck ??= new RandomSequence<StaticDataHero>(DataStoreHero.AllHero.Where(hero => hero.Enable));
            group = new List<StaticDataHero>();
            while (group.Count < HeroCountPerGroup && _heroDeck.Count > 0)
            {
                group.Add(_heroDeck.Draw());
            }
            _groups[indexInStep] = group;
        }
        return group;
    }

    /// <summary>
    /// -1 confirms no group: the node travelled to is not a tavern.
    /// </summary>
    public void ConfirmHeroGroup(int indexInStep)
    {
        _confirmed = indexInStep >= 0 ? PeekHeroGroup(indexInStep) : new List<StaticDataHero>();
    }

    public List<StaticDataPerk> GetConfirmedPerks()
    {
        return _confirmed.Select(hero => HeroDeck(hero, null).Draw()).Where(perk => perk).ToList();
    }

    /// <summary>
    /// The other tavern and ult perks of the perk's hero that can still be acquired, for rerolls.
    /// </summary>
    public static RandomSequence<StaticDataPerk> GenerateDeck(StaticDataPerk perk)
    {
        return HeroDeck(perk.BelongsToHero, perk);
    }

    private static RandomSequence<StaticDataPerk> HeroDeck(StaticDataHero hero, StaticDataPerk except)
    {
        return new RandomSequence<StaticDataPerk>(DataStorePerk.GetRelatedPerks(hero)
            .Where(perk => perk != except && perk.Enabled && perk.Type is PerkType.Tavern or PerkType.Ult)
            .Where(perk => !PerkSystem.Instance.HasPerk(perk) && PerkSystem.Instance.CanAcquire(perk))
            .Where(perk => !ProgressSystem.Instance.IsLocked(perk.PerkKey)));
    }
}
