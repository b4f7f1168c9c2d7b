/*
 * Base class for on-disk save storage. Each slot is a file named save_<index> in a Saves folder
 * under Application.persistentDataPath, beside a meta file. All text passes through WriteTo and
 * ReadFrom, which apply Utility.Caesar with CIPHER_SHIFT on write and with its negation on read. A
 * slot can be copied to a .lastload backup and later restored from it, while subclasses supply
 * versioning and meta parsing.
 */
using System;
using System.IO;
using System.Text;
using EvroVel.Tool;
using UnityEngine;

public abstract class FileSystemStore : ISystemStore
{
    private const short CIPHER_SHIFT = 66;
    
    public abstract void Migrate(int targetVersion);
    public abstract int ReadVersion();
    public abstract object ReadMeta();

    protected static string SaveFolder => Path.Combine(Application.persistentDataPath, "Saves");
    protected static string MetaFilePath => Path.Combine(SaveFolder, "meta");
    
    /// <summary>
    /// Deletes the whole Saves folder, including every slot, backup and the meta file, then
    /// recreates it empty.
    /// </summary>
    public virtual void Reset(int targetVersion)
    {
        if (Directory.Exists(SaveFolder))
            Directory.Delete(SaveFolder, true);
        Directory.CreateDirectory(SaveFolder);
    }
    
    public virtual void WriteMeta(string content)
    {
        WriteTo(MetaFilePath, content);
    }

    public virtual bool IsEmpty(int slotIndex)
    {
        string path = GetDataFilePath(slotIndex);
        return !File.Exists(path);
    }
    

    public virtual string ReadSlot(int slotIndex)
    {
        string path = GetDataFilePath(slotIndex);
        return ReadFrom(path);
    }


    public virtual void WriteSlot(int slotIndex, string content)
    {
        string path = GetDataFilePath(slotIndex);
        WriteTo(path, content);
    }

    public virtual void RemoveSlot(int slotIndex)
    {
        // File.Delete does nothing when the slot file does not exist.
        File.Delete(GetDataFilePath(slotIndex));
    }
    

    public virtual DateTime GetModificationTime(int slotIndex)
    {
        return File.GetLastWriteTime(GetDataFilePath(slotIndex));
    }

    private string GetDataFilePath(int slotIndex)
    {
        return Path.Combine(SaveFolder, $"save_{slotIndex}");
    }
    
    private string GetBackupFilePath(int slotIndex)
    {
        return Path.Combine(SaveFolder, $"save_{slotIndex}.lastload");
    }

    protected void WriteTo(string path, string content)
    {
        content = EvroVel.Tool.Utility.Caesar(content, CIPHER_SHIFT);
        // FileMode.Create truncates any existing file, and the Saves folder must already exist for
        // the stream to open.
        using (var writer = new StreamWriter(new FileStream(path, FileMode.Create), Encoding.UTF8))
        {
            writer.Write(content);
        }
    }

    protected string ReadFrom(string path)
    {
        using (var reader = new StreamReader(new FileStream(path, FileMode.Open), Encoding.UTF8))
        {
            var result = reader.ReadToEnd();
            return EvroVel.Tool.Utility.Caesar(result, -CIPHER_SHIFT);
        }
    }
    
    public bool HasBackup(int slotIndex)
    {
        string path = GetBackupFilePath(slotIndex);
        return File.Exists(path);
    }

    public void BackupSlot(int slotIndex)
    {
        string path = GetDataFilePath(slotIndex);
        string backupPath = GetBackupFilePath(slotIndex);
        File.Copy(path, backupPath, overwrite: true);
    }

    public void RestoreSlot(int slotIndex)
    {
        string backupPath = GetBackupFilePath(slotIndex);
        string newPath = GetDataFilePath(slotIndex);
        // The copy runs before the delete, so if the copy throws, the backup is kept.
        File.Copy(backupPath, newPath, overwrite: true);
        File.Delete(backupPath);
    }
}
