/*
 * A singleton that creates one Friend per FriendType from assigned prefabs and hands them out by
 * type. Awake registers Instance. Init, which other code calls, instantiates each prefab under
 * this transform, initializes each friend and then turns them all off. Every stage-destroy event
 * from the event bus turns all friends off again. The listener is added in Start and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last, and not cleared when it is destroyed.
    /// </summary>
    public static FriendManager Instance { get; private set; }
    public Friend FriendMapPrefab;
    public Friend FriendWeaponPrefab;
    public Friend FriendTavernPrefab;
    public Friend FriendTreePrefab;
    public Friend FriendDrugPrefab;
    public Friend FriendChefPrefab;
    public Friend FriendMusicPrefab;
    /// <summary>
    /// Paired with FriendType.WeaponSwapMan in Init.
    /// </summary>
    public Friend FriendWeaponSwapper;
    public Friend FriendDonationPrefab;
    public Friend FriendLongBarPrefab;
    public Friend FriendWikiPrefab;
    public Friend FriendCosplayPrefab;
    public Friend FriendGatePrefab;
    public Friend FriendPortalPrefab;
    public Friend FriendElementPrefab;
    public Friend FriendExchangePrefab;
    public Friend FriendMarketStallPrefab;
    public Friend FriendCanStallPrefab;
    public Friend FriendProgressPrefab;

    /// <summary>
    /// Filled only by Init, so it stays empty before Init runs and GetFriend then returns null.
    /// </summary>
    private readonly Dictionary<FriendType, Friend> _runtimeDic = new Dictionary<FriendType, Friend>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start() {
        EventChannelBus.Lib.OnStageDestroy.AddListener(OnStageDestroy);
    }

    /// <summary>
    /// Dictionary.Add throws if Init runs a second time, because every key is already present.
    /// </summary>
    public void Init()
    {
        _runtimeDic.Add(FriendType.MapMan, Instantiate(FriendMapPrefab, transform));
        _runtimeDic.Add(FriendType.ItemMan, Instantiate(FriendWeaponPrefab, transform));
        _runtimeDic.Add(FriendType.TavernMan, Instantiate(FriendTavernPrefab, transform));
        _runtimeDic.Add(FriendType.TreeMan, Instantiate(FriendTreePrefab, transform));
        _runtimeDic.Add(FriendType.DrugMan, Instantiate(FriendDrugPrefab, transform));
        _runtimeDic.Add(FriendType.ChefMan, Instantiate(FriendChefPrefab, transform));
        _runtimeDic.Add(FriendType.MusicMen, Instantiate(FriendMusicPrefab, transform));
        _runtimeDic.Add(FriendType.WeaponSwapMan, Instantiate(FriendWeaponSwapper, transform));
        _runtimeDic.Add(FriendType.DonationMan, Instantiate(FriendDonationPrefab, transform));
        _runtimeDic.Add(FriendType.LongBarMan, Instantiate(FriendLongBarPrefab, transform));
        _runtimeDic.Add(FriendType.WikiMan, Instantiate(FriendWikiPrefab, transform));
        _runtimeDic.Add(FriendType.CosplayMan, Instantiate(FriendCosplayPrefab, transform));
        _runtimeDic.Add(FriendType.Gate, Instantiate(FriendGatePrefab, transform));
        _runtimeDic.Add(FriendType.Portal, Instantiate(FriendPortalPrefab, transform));
        _runtimeDic.Add(FriendType.ElementMan, Instantiate(FriendElementPrefab, transform));
        _runtimeDic.Add(FriendType.ExchangeMan, Instantiate(FriendExchangePrefab, transform));
        _runtimeDic.Add(FriendType.MarketStallMan, Instantiate(FriendMarketStallPrefab, transform));
        _runtimeDic.Add(FriendType.CanStallMan, Instantiate(FriendCanStallPrefab, transform));
        _runtimeDic.Add(FriendType.ProgressMan, Instantiate(FriendProgressPrefab, transform));

        // Friends are initialized only after all of them exist, so any friend's Init can find the
        // others through GetFriend.
        foreach (var friend in _runtimeDic.Values)
        {
            friend.Init();
        }

        // Every friend starts turned off until other code turns one on.
        TurnOffAll();
    }

    private void OnDestroy() {
        EventChannelBus.Lib.OnStageDestroy.RemoveListener(OnStageDestroy);
    }

    /// <summary>
    /// The channel argument is ignored; every stage destruction resets all friends.
    /// </summary>
    private void OnStageDestroy(EventChannelSO eventChannel)
    {
        TurnOffAll();
    }

    /// <summary>
    /// Returns null for any type that Init did not add.
    /// </summary>
    public Friend GetFriend(FriendType friendType)
    {
        if (_runtimeDic.TryGetValue(friendType, out var f))
            return f;
        return null;
    }

    private void TurnOffAll()
    {
        foreach (var friend in _runtimeDic.Values)
        {
            friend.TurnOffAll();
        }
    }
}
