/*
 * Declares the contracts that let components plug into buffs, perks, saving, quests, UI panels,
 * pickups and commands without a shared base class; each interface names only the callbacks or
 * queries an implementer must supply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IBuffAddHandler
{
    void OnBuffAdd(RuntimeBuff instance);
}

public interface IBuffCreateHandler
{
    void OnBuffCreate(RuntimeBuff instance);
}

public interface IBuffRemoveHandler
{
    void OnBuffRemove(RuntimeBuff instance);
}

public interface IBuffTickHandler
{
    void OnBuffTick(RuntimeBuff instance, float deltaTime);
}

public interface IBuffTimeoutHandler
{
    void OnBuffTimeout(RuntimeBuff instance);
}

public interface ICommandBase
{
    void Execute();
}

/// <summary>
/// Data items come back from QueryData as an untyped sequence and reach SetupView as object, so
/// each implementation has to cast them to its own type.
/// </summary>
public interface IDataDelegate
{
    GameObject GetEntryPrefab();
    IEnumerable QueryData();
    void SetupView(GameObject entry, object data);
}

public interface IDetailView
{
    void Init(GameObject masterEntry);
    void Refresh();
}

public interface IDrugComponent
{
    void OnConsume();
    string BuildDesc();
}

public interface IDrugSelector
{
    IEnumerable<ALRARO.VeldaRia.StaticDataDrugArchetype> SelectArchetype();
}

public interface IFindHouse
{
    Animator GetAnimator();
    Vector2 GetSpawnPoint();
}

/// <summary>
/// The in modifier makes T contravariant: an implementation for a base type can be used where one
/// for a derived type is expected.
/// </summary>
public interface IHuoHuoable<in T>
{
    void HuoHuo(T target);
}

public interface IHyPanel
{
    void RefreshContent();
    void BeforeShowPanel();
}

public interface IMasterView
{
    void Init(MasterDetailController controller);
    void Refresh();
}

public interface IModal
{
    void OnShowModal();
    void OnConfirm(ModalWindow modalWindow);
}

/// <summary>
/// value is passed by ref, so the implementer changes the caller's variable in place rather than
/// returning a new value.
/// </summary>
public interface IModifiable<T>
{
    void Modify(ref T value);
}

public interface IPerkAcquireHandler
{
    void OnAcquirePerk();
}

public interface IPerkRemoveHandler
{
    void OnRemovePerk();
}

public interface IPick
{
    void OnConsume(PickItem pickItem);
    void OnBreak(PickItem pickItem);
    void OnCreate(PickItem pickItem);
}

public interface IQuestCondition
{
    bool IsFulfill();
    int GetProgress();
}

public interface IQuestReward
{
    void CollectReward();
}

public interface IRedDotComponent
{
    IEnumerable<ALRARO.VeldaRia.StaticDataQuest> GetRelatedQuests();
}

public interface IRefreshable
{
    void Refresh();
}

public interface ISaver
{
    bool InitProgress();
}

/// <summary>
/// ApplyData receives the data by value, while RecordData takes it by ref so the implementer writes
/// its fields straight into the caller's instance.
/// </summary>
public interface ISaver<T> : ISaver
{
    void ApplyData(T data);
    void RecordData(ref T data);
}

public interface ISlotStore
{
    string Migrate(string previousData);
}

public interface IStageBg
{
    void Setup(int step);
}

public interface IStageEventHandler
{
    void OnStageBegin();
    void OnTerrainGenerate();
    void OnSocketReady();
    void OnHlbHaveControl();
    void AfterCombatEvent();
}

public interface IStageRandomizer
{
    IEnumerator Randomize();
}

/// <summary>
/// Init supplies the actor and, in this variant, the RuntimeBuff; Execute comes from ICommandBase
/// and takes no arguments, so whatever it acts on has to be held from Init.
/// </summary>
public interface ISubjectBuffCommand : ICommandBase
{
    void Init(ActorComponentBase subject, RuntimeBuff buff);
}

public interface ISubjectCommand : ICommandBase
{
    void Init(ActorComponentBase subject);
}

public interface ISubjectObjectCommand : ICommandBase
{
    void Init(ActorComponentBase subject, ActorComponentBase obj);
}

/// <summary>
/// Storage addressed by integer slot index, plus one meta record, a backup copy per slot, and
/// version-targeted Reset and Migrate.
/// </summary>
public interface ISystemStore
{
    int ReadVersion();
    object ReadMeta();
    void WriteMeta(string content);
    DateTime GetModificationTime(int slotIndex);
    bool IsEmpty(int slotIndex);
    string ReadSlot(int slotIndex);
    void WriteSlot(int slotIndex, string content);
    void RemoveSlot(int slotIndex);
    void BackupSlot(int slotIndex);
    void RestoreSlot(int slotIndex);
    bool HasBackup(int slotIndex);
    void Reset(int targetVersion);
    void Migrate(int targetVersion);
}
