/*
 * Builds a shuffled deck of purchasable item perks and deals shop cards from it.
 * BeforeCleanPreviousCards rebuilds the deck under the current eligibility rules. It carries the
 * previous deck's released entries, plus any blacklisted perks, into the new deck's released set.
 * It then clears the blacklist and resets the streak filter. RefreshCards must follow it, since it
 * dereferences the stored deck. Each card comes from PickNextPerk, which may first try a merge
 * partner of an owned item before falling back to a weapon-bound or unrestricted perk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConditionalExpression;
using JetBrains.Annotations;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class PurchaseItemPanel : MonoBehaviour
{
    public GameObject CardPrefab;

    /// <summary>
    /// Cards dealt per refresh, unless the no-choice combat event cuts it to one.
    /// </summary>
    public int PerkCardCount = 3;

    /// <summary>
    /// Chance passed to RandomUtil.Check when deciding whether a pick should be a merge partner.
    /// </summary>
    public float MatchRate = 0.5f;

    /// <summary>
    /// Read only in Awake to build the streak filter, so changing it later has no effect.
    /// </summary>
    public int MaxStreakCount = 4;

    private PanelFsmHelper _panelHelper;

    /// <summary>
    /// Null until the first BeforeCleanPreviousCards; RefreshCards and PickNextPerk assume it is
    /// set.
    /// </summary>
    [CanBeNull] private RandomSequence<StaticDataPerk> _storedDeck;
    [CanBeNull] private RandomSequence<StaticDataPerk> _previousDeck;

    /// <summary>
    /// Filled by AddToBlacklist, then consumed and emptied by the next BeforeCleanPreviousCards.
    /// Entries added before the first rebuild are cleared without being applied, because there is
    /// no stored deck yet.
    /// </summary>
    private List<StaticDataPerk> _blacklist;

    private RandomMaxStreak<bool> _randomFilter;

    /// <summary>
    /// Requires the helper's current card to carry a PerkCard component.
    /// </summary>
    public StaticDataPerk CurrentPerk => _panelHelper.CurrentCard.GetComponent<PerkCard>().Perk;

    private void Awake()
    {
        _randomFilter = new RandomMaxStreak<bool>(MaxStreakCount);
        _blacklist = new List<StaticDataPerk>();

        // The panel helper is looked up on the same GameObject.
        TryGetComponent(out _panelHelper);
    }

    public void AddToBlacklist(StaticDataPerk perk)
    {
        _blacklist.Add(perk);
    }

    public void BeforeCleanPreviousCards()
    {
        // 生成新牌库，把黑名单剔除
        RandomSequence<StaticDataPerk> deck = GenerateDeck();


        if (_storedDeck != null)
        {
            // Copied into a set so the predicate does constant-time lookups.
            HashSet<StaticDataPerk> bannedPerks = new HashSet<StaticDataPerk>(_blacklist);
            // Blacklisted perks go into the new deck's released set rather than being dropped from
            // it.
            deck.MoveToRelease(perk => bannedPerks.Contains(perk));

            // 旧牌库已经被剔除了黑名单，把他们放到新牌库的空袋子中
            HashSet<StaticDataPerk> releasedPerks = new HashSet<StaticDataPerk>(_storedDeck.GetReleasedEntries());
            // Entries released in the old deck stay released in the new one, so they persist
            // across rebuilds.
            deck.MoveToRelease(perk => releasedPerks.Contains(perk));
        }

        _blacklist.Clear();
        // The streak state starts fresh for each newly built deck.
        _randomFilter.Reset();
        _storedDeck = deck;
    }

    public void RefreshCards()
    {
        // 留给武器卡的名额，是1或2个。尽量保证上述名额至少被留给1张武器牌
        int remainingWeaponCardCount = RandomUtil.Check(0.5f) ? 2 : 1;

        int maxCardCount = PerkCardCount;
        // This event limits the deal to a single card.
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Nochoice))
        {
            // 这是泊坦的事件，让只剩下1张牌
            maxCardCount = 1;
        }

        // Never deals more cards than the deck holds. For example, a deck of 2 with PerkCardCount
        // 3 yields 2 cards.
        int n = Mathf.Clamp(_storedDeck!.Count, 0, maxCardCount);
        for (int i = 0; i < n; i++)
        {
            StaticDataPerk selectedPerk = null;
            if (remainingWeaponCardCount > 0)
            {
                remainingWeaponCardCount--;
                selectedPerk = PickNextPerk(SelectType.Weapon);
            }

            // Unity's bool conversion treats a missing pick as false, so a failed weapon draw
            // falls back to a Uni draw for the same slot.
            if (!selectedPerk)
            {
                selectedPerk = PickNextPerk(SelectType.Uni);
            }

            GameObject generatedCard = _panelHelper.SpawnCard(CardPrefab);
            PerkCard perkCard = generatedCard.GetComponent<PerkCard>();
            perkCard.Perk = selectedPerk;
            // 牌库是重建的，固定次数生成卡片，完全抽检完毕，无须“归位”操作
            perkCard.Deck = _storedDeck;
        }
    }

    /// <summary>
    /// 将商店中的商品表示为所有具有平台的 Perk，会排除哪些玩家未解锁的、玩家拥有的、
    /// 前置需求未满足的 Perk
    /// </summary>
    private RandomSequence<StaticDataPerk> GenerateDeck()
    {
        // Keeps item perks that are not owned, are sold in this shop, have no prerequisites, are
        // unlocked, fit the current weapon, have a viable exchange and are currently acquirable.
        // The query is lazy, so its predicates run when RandomSequence enumerates it.
        IEnumerable<StaticDataPerk> filtered = DataStorePerk.GetPerksByType(PerkType.Item)
            .Where(perk => !PerkSystem.Instance.HasPerk(perk))
            .Where(perk => perk.SellInFriend)
            .Where(perk => perk.PrerequisiteKeys is null || perk.PrerequisiteKeys.Length == 0)
            .Where(perk => !ProgressSystem.Instance.IsLocked(perk.PerkKey))
            .Where(FilterByWeapon)
            .Where(FilterByExchange)
            // 没有条件禁用的 Perk
            .Where(perk => PerkSystem.Instance.CanAcquire(perk))
            ;

        return new RandomSequence<StaticDataPerk>(filtered);
    }

    private bool FilterByExchange(StaticDataPerk perk)
    {
        // A perk with no exchange results passes. Otherwise at least one result must be both
        // unowned and unlocked. For example, with results A (owned) and B (locked), the perk is
        // rejected.
        StaticDataPerk[] targets = DataStorePerk.GetExchangeResults(perk).ToArray();
        if (targets.Length == 0)
        {
            return true;
        }

        return targets
            .Where(target => !PerkSystem.Instance.HasPerk(target))
            .Where(target => !ProgressSystem.Instance.IsLocked(target.PerkKey))
            .Any();
    }

    private bool FilterByWeapon(StaticDataPerk perk)
    {
        StaticDataWeapon weapon = BattleLogic.Instance.HuangLaoBing.HandleWeapon.CurrentWeaponCommon.StaticData;
        // Accepts perks bound to the weapon currently held, or to the Uni weapon id.
        return perk.BelongsToWeapon == weapon || perk.BelongsToWeapon.Id == StaticDataPkWeapon.Uni;
    }

    public StaticDataPerk PickNextPerk(PurchaseItemPanel.SelectType selectType)
    {
        // Recomputed on every pick, so ownership and panel contents are read fresh each time.
        StaticDataPerk[] itemEnumerable = GetMatchedItems();
        Debug.Log($"有 {itemEnumerable.Length} 个可以配对的道具");
        // A match is tried only when candidates exist. The MatchRate roll goes through
        // _randomFilter, which is built with MaxStreakCount and reset at each rebuild.
        if (itemEnumerable.Length > 0 && _randomFilter.Next(() => RandomUtil.Check(MatchRate)))
        {
            StaticDataPerk matchedPerk = RandomUtil.RandomPick(itemEnumerable);
            // If the chosen candidate is not in the deck, nothing is taken; after the warning, the
            // pick falls through to the selectType rule.
            StaticDataPerk resultPerk = _storedDeck!.FindAndTake(perk => perk == matchedPerk);
            if (resultPerk)
            {
                Debug.Log($"出配对道具 {resultPerk}");
                return resultPerk;
            }

            Debug.LogWarning($"期望出配对道具 {matchedPerk}，但在牌库里没找到");
        }

        // Weapon takes a non-Uni perk, Uni takes a Uni-bound perk, and Any draws whatever is next.
        // Any other value throws.
        return selectType switch
        {
            SelectType.Weapon => _storedDeck!.FindAndTake(data => data.BelongsToWeapon.Id != StaticDataPkWeapon.Uni),
            SelectType.Uni => _storedDeck!.FindAndTake(data => data.BelongsToWeapon.Id == StaticDataPkWeapon.Uni),
            SelectType.Any => _storedDeck!.Draw(),
            _ => throw new InvalidOperationException()
        };
    }

    /// <summary>
    /// 配对道具必须满足以下条件：
    /// 是道具，玩家有前置道具；尚未解锁，当前未拥有；面板上没有
    /// </summary>
    private StaticDataPerk[] GetMatchedItems()
    {
        // Gathers the merge requirements of every owned item, keeping those that are unlocked,
        // unowned and not already on the panel. SelectMany keeps duplicates, so a requirement
        // shared by two owned items is twice as likely in RandomPick.
        HashSet<StaticDataPerk> cardSet = new HashSet<StaticDataPerk>(ItemPanelHelper.GetPerksOnPanel(_panelHelper));
        return PerkSystem.Instance.AcquiredPerks
            .Where(perk => perk.Type == PerkType.Item)
            .SelectMany(perk => DataStorePerk.GetMergeRequirements(perk))
            .Where(perk => !ProgressSystem.Instance.IsLocked(perk.PerkKey))
            .Where(perk => !PerkSystem.Instance.HasPerk(perk))
            .Where(perk => !cardSet.Contains(perk))
            .ToArray();
    }

    public enum SelectType
    {
        /// <summary>
        /// 随便抽
        /// </summary>
        Any,

        /// <summary>
        /// 从武器中抽
        /// </summary>
        Weapon,

        /// <summary>
        /// 不限武器
        /// </summary>
        Uni
    }
}
