/*
 * Declares the game's shared enumerations; the two [Flags] masks give each matching plain enum
 * value its own bit, so a set of damage types or enemy tags fits in one integer.
 */
using System;

public enum ActorType
{
    Null,
    Hlb,
    Enemy,
    HlbSpell,
    EnemySpell,
    Static,
    Collectable,
    Prop,
    HlbWeapon,
}

public enum AmbientColorType
{
    Default,
    Hlb,
    Npc,
    FriendEye,
    FriendCampsite,
    FriendCampsiteSeparator,
    Bark,
    SplatNormal,
    SplatNormal1,
    SplatOneWay,
    SplatOneWay1,
    PredictLine,
    UiBottomImage,
}

public enum CustomPostProcessInjectionPoint
{
    AfterOpaqueAndSky,
    BeforePostProcess,
    AfterPostProcess,
}

public enum DamageType
{
    Default,
    Lightning,
    Poison,
    Sword,
    Foot,
    Duzi,
    Forehead,
    Radish,
    WeaponPrimary,
    WeaponSecondary,
    HlbBody,
    HlbHat,
    Direct,
    Throw,
}

/// <summary>
/// Each bit is 1 shifted left by the DamageType value of the same name: Lightning is 1 there and 2
/// here, HlbHat is 11 there and 2048 here. Direct and Throw have no bit.
/// </summary>
[Flags]
public enum DamageTypeMask
{
    Default = 1,
    Lightning = 2,
    Poison = 4,
    Sword = 8,
    Foot = 16,
    Duzi = 32,
    Forehead = 64,
    Radish = 128,
    WeaponPrimary = 256,
    WeaponSecondary = 512,
    HlbBody = 1024,
    HlbHat = 2048,
    /// <summary>
    /// Weapon is 256 | 512 = 768; Element joins the bits from 2 to 128, giving 254, and leaves out
    /// Default and the two Hlb bits.
    /// </summary>
    Weapon = WeaponPrimary | WeaponSecondary,
    Element = Lightning | Poison | Sword | Foot | Duzi | Forehead | Radish,
    /// <summary>
    /// 4095 is 2^12 − 1, every one of the twelve single bits above.
    /// </summary>
    All = 4095,
}

public enum EnemyTagEnum
{
    Base,
    Eye,
    DongYu,
    Houer,
    Wb,
}

/// <summary>
/// Same scheme as DamageTypeMask: Wb, value 4 in EnemyTagEnum, is bit 16, and All = 31 covers all
/// five.
/// </summary>
[Flags]
public enum EnemyTagEnumMask
{
    Base = 1,
    Eye = 2,
    DongYu = 4,
    Houer = 8,
    Wb = 16,
    All = 31,
}

public enum ExpItemState
{
    Bursting,
    Dropping,
    Attracted,
}

/// <summary>
/// Numbers are set explicitly and skip 8 and 14, so the values are not contiguous.
/// </summary>
public enum FriendType
{
    Null = 0,
    MapMan = 1,
    ItemMan = 2,
    TavernMan = 3,
    TreeMan = 4,
    DrugMan = 5,
    ChefMan = 6,
    MusicMen = 7,
    WeaponSwapMan = 9,
    DonationMan = 10,
    LongBarMan = 11,
    WikiMan = 12,
    CosplayMan = 13,
    Gate = 15,
    Portal = 16,
    ElementMan = 17,
    ExchangeMan = 18,
    MarketStallMan = 19,
    CanStallMan = 20,
    ProgressMan = 21,
}

public enum GetKeyTypeEnum
{
    Down,
    Stay,
}

public enum GlobalEventTypeEnum
{
    EnemyDie,
}

public enum HlbFaceDirEnum
{
    Left,
    Right,
}

public enum HuangBiDropType
{
    Burst,
    Fountain,
}

public enum LevelLegacyState
{
    Unfinished,
    FirstFinished,
    AfterFinished,
}

public enum LockState
{
    Normal,
    Unrevealed,
    RevealedButLocked,
}

/// <summary>
/// Item through Drug share numbers with the FriendType members of similar name; 6 is skipped and
/// Boss is 7.
/// </summary>
public enum MapMainNodeType
{
    Null = 0,
    Gold = 1,
    Item = 2,
    Tavern = 3,
    Tree = 4,
    Drug = 5,
    Boss = 7,
}

public enum MapNodeState
{
    Enabled,
    DisableStay,
    DisabledPassed,
    DisabledAbandoned,
}

public enum MapSideNodeType
{
    Null,
    Chef,
    WbChallenge,
    Donation,
    Element,
    Exchange,
    StrangeAdventure,
    MarketStall,
    CanStall,
}

public enum OutputType
{
    Field,
    Property,
    Method,
    GenericMethod,
}

public enum PickType
{
    Drop,
    Food,
}

public enum SpeedType
{
    Fine,
    Down,
}
