/*
 * Serializable save-format structs: data and slot layouts for successive versions, system-wide
 * metadata, and a generic key–value entry.
 */
using System;

[Serializable]
public struct HySaveDataV0
{
    public bool WotouMode;
    public int SpendBing;
    public string CurrentWeapon;
    public string CurrentCostume;
    public string[] UnlockKeys;
    public SaveCollection<bool> QuestState;
    public SaveCollection<int> MoneyAmount;
    public SaveCollection<int> LongBarLevel;
    public SaveCollection<int> CostumeLevel;
    public SaveCollection<int> StatisticData;
}

/// <summary>
/// Compared with V0, drops SpendBing, replaces the single CurrentCostume with a CurrentPersonas
/// array, and adds InitException and TutorialDone.
/// </summary>
[Serializable]
public struct HySaveDataV1
{
    public string InitException;
    public bool WotouMode;
    public bool TutorialDone;
    public string CurrentWeapon;
    public string[] CurrentPersonas;
    public string[] UnlockKeys;
    public SaveCollection<bool> QuestState;
    public SaveCollection<int> MoneyAmount;
    public SaveCollection<int> LongBarLevel;
    public SaveCollection<int> CostumeLevel;
    public SaveCollection<int> StatisticData;
}

[Serializable]
public struct HySaveSlotMeta
{
    public int Version;
}

/// <summary>
/// Nests the version meta beside V0 data; V2 below instead keeps Data as a string next to a plain
/// Version int.
/// </summary>
[Serializable]
public struct HySaveSlotV1
{
    public HySaveSlotMeta SlotMeta;
    public HySaveDataV0 SlotData;
}

[Serializable]
public struct HySaveSlotV2
{
    public int Version;
    public string Data;
}

[Serializable]
public struct HySaveSystemMetaV0
{
    public int Version;
    public int CurrentSlot;
    public HySaveSlotMeta[] SlotMetas;
}

/// <summary>
/// Unlike V0, holds no per-slot meta array.
/// </summary>
[Serializable]
public struct HySaveSystemMetaV1
{
    public int VersionV1;
    public int CurrentSlot;
}

[Serializable]
public struct SaveEntry<T>
{
    public string Key;
    public T Value;
}
