/*
 * Versioned file-backed stores for the save system's meta file and its slots. Each store reads its
 * own meta layout, can reset to an empty state, and migrates data from the layout before it. V0
 * moves a legacy save file from the persistent data root into slot 0 and records per-slot versions
 * in the meta. V1 moves each used slot's version into the slot file itself. V2 keeps V1's meta
 * layout and stores each slot's data as a nested JSON string beside its version.
 */
using System;
using System.IO;
using UnityEngine;

public class SystemStoreV0 : FileSystemStore
{
    public override int ReadVersion()
    {
        string metaText = ReadFrom(MetaFilePath);
        HySaveSystemMetaV0 meta = JsonUtility.FromJson<HySaveSystemMetaV0>(metaText);
        return meta.Version;
    }

    public override object ReadMeta()
    {
        string metaText = ReadFrom(MetaFilePath);
        HySaveSystemMetaV0 meta = JsonUtility.FromJson<HySaveSystemMetaV0>(metaText);
        return meta;
    }

    public override void Reset(int targetVersion)
    {
        // The base reset runs first, then the meta is overwritten with four slot entries; Version
        // -1 marks a slot as unused, which V1 migration skips.
        base.Reset(targetVersion);
        HySaveSystemMetaV0 metaObj = new HySaveSystemMetaV0()
        {
            Version = targetVersion,
            CurrentSlot = 0,
            SlotMetas = new HySaveSlotMeta[4]
        };
        for (int i = 0; i < 4; i++)
        {
            metaObj.SlotMetas[i] = new HySaveSlotMeta() { Version = -1 };
        }
        string targetMetaText = JsonUtility.ToJson(metaObj);
        WriteTo(MetaFilePath, targetMetaText);
    }

    public override void Migrate(int targetVersion)
    {
        // Creates the save folder, or does nothing if it exists, so the slot and meta writes below
        // have a directory.
        Directory.CreateDirectory(SaveFolder);
        // 默认创建当前元数据文件
        HySaveSystemMetaV0 newMeta = new HySaveSystemMetaV0()
        {
            Version = targetVersion,
            CurrentSlot = 0,
            SlotMetas = new HySaveSlotMeta[4]
        };
        for (int i = 0; i < 4; i++)
        {
            newMeta.SlotMetas[i] = new HySaveSlotMeta() { Version = -1 };
        }
        // 查找之前的存档文件
        if (File.Exists(PrimitiveDataFilePath))
        {
            // 将之前的数据迁移到默认槽位
            string primitiveDataText = ReadFromPrimitive(PrimitiveDataFilePath);
            // The legacy text is copied unchanged into slot 0, which then gets Version 0 while the
            // other three slots stay at -1.
            WriteTo(DefaultDataFilePath, primitiveDataText);
            // 更新默认槽位的元数据
            newMeta.SlotMetas[0] = new HySaveSlotMeta() { Version = 0 };
        }
        // 写入目标元数据
        string targetMetaText = JsonUtility.ToJson(newMeta);
        WriteTo(MetaFilePath, targetMetaText);
        // 清理之前的文件
        File.Delete(PrimitiveMetaFilePath);
        File.Delete(PrimitiveDataFilePath);
    }

    private string ReadFromPrimitive(string path)
    {
        // The legacy file is opened directly as UTF-8 rather than through ReadFrom, since it lives
        // outside the save folder.
        using var stream = new FileStream(path, FileMode.Open);
        using StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
        return sr.ReadToEnd();
    }

    private static string DefaultDataFilePath => Path.Combine(FileSystemStore.SaveFolder, "save_0");
    private static string PrimitiveMetaFilePath => Path.Combine(Application.persistentDataPath, "meta.txt");
    private static string PrimitiveDataFilePath => Path.Combine(Application.persistentDataPath, "save.txt");
}

public class SystemStoreV1 : FileSystemStore
{
    public override int ReadVersion()
    {
        string metaText = ReadFrom(MetaFilePath);
        HySaveSystemMetaV1 meta = JsonUtility.FromJson<HySaveSystemMetaV1>(metaText);
        return meta.VersionV1;
    }

    public override object ReadMeta()
    {
        string metaText = ReadFrom(MetaFilePath);
        HySaveSystemMetaV1 meta = JsonUtility.FromJson<HySaveSystemMetaV1>(metaText);
        return meta;
    }

    public override void Reset(int targetVersion)
    {
        base.Reset(targetVersion);
        HySaveSystemMetaV1 metaObj = new HySaveSystemMetaV1()
        {
            VersionV1 = targetVersion,
            CurrentSlot = 0,
        };
        string targetMetaText = JsonUtility.ToJson(metaObj);
        WriteTo(MetaFilePath, targetMetaText);
    }

    public override void Migrate(int targetVersion)
    {
        HySaveSystemMetaV0 currentMeta = JsonUtility.FromJson<HySaveSystemMetaV0>(ReadFrom(MetaFilePath));
        for (int i = 0; i < currentMeta.SlotMetas.Length; i++)
        {
            HySaveSlotMeta slotItem = currentMeta.SlotMetas[i];
            // Only slots with a non-negative version hold data; each one is rewrapped so its
            // version travels inside the slot file as SlotMeta.
            if (slotItem.Version >= 0)
            {
                HySaveDataV0 slotData = JsonUtility.FromJson<HySaveDataV0>(ReadSlot(i));
                HySaveSlotV1 newSlotData = new HySaveSlotV1()
                {
                    SlotMeta = new HySaveSlotMeta() { Version = slotItem.Version },
                    SlotData = slotData
                };
                string targetSlotText = JsonUtility.ToJson(newSlotData);
                WriteSlot(i, targetSlotText);
            }
        }
        HySaveSystemMetaV1 targetMeta = new HySaveSystemMetaV1()
        {
            VersionV1 = targetVersion
        };
        string targetMetaText = JsonUtility.ToJson(targetMeta);
        WriteTo(MetaFilePath, targetMetaText);
    }
}

/// <summary>
/// Inherits V1's ReadVersion, ReadMeta and Reset because the meta file keeps the V1 layout; only
/// the slot contents change.
/// </summary>
public class SystemStoreV2 : SystemStoreV1
{
    public override void Migrate(int targetVersion)
    {
        // 对每个槽位执行迁移
        for (int i = 0; i < 4; i++)
        {
            // Here IsEmpty decides which slots to skip, unlike V1, which checks the slot meta
            // versions.
            if (IsEmpty(i))
            {
                continue;
            }
            HySaveSlotV1 v1Data = JsonUtility.FromJson<HySaveSlotV1>(ReadSlot(i));
            // SlotData becomes a nested JSON string. For example, a slot with version 0 is written
            // as {"Version":0,"Data":"{...}"}.
            HySaveSlotV2 v2Data = new HySaveSlotV2()
            {
                Version = v1Data.SlotMeta.Version,
                Data = JsonUtility.ToJson(v1Data.SlotData)
            };
            WriteSlot(i, JsonUtility.ToJson(v2Data));
        }
        // 写入目标元数据
        HySaveSystemMetaV1 metaV1 = JsonUtility.FromJson<HySaveSystemMetaV1>(ReadFrom(MetaFilePath));
        // CurrentSlot is carried over from the existing meta, and the version is replaced by
        // targetVersion.
        HySaveSystemMetaV1 targetMetaV1 = new HySaveSystemMetaV1()
        {
            VersionV1 = targetVersion,
            CurrentSlot = metaV1.CurrentSlot,
        };
        string targetMetaText = JsonUtility.ToJson(targetMetaV1);
        WriteTo(MetaFilePath, targetMetaText);
    }
}
