/*
 * Acts as a scene singleton that, on Awake, restores three name lists stored shifted by Offset,
 * then compares the top-level contents of the folder above Application.dataPath against them,
 * deletes non-matching subfolders and files, and checks once more. The resulting code in
 * _whiteListCheckOk is read later by CheckPlatformReady, which also checks
 * SteamManager.Initialized when CheckSteamInit is set. Static helpers map the inspector-chosen
 * RestartAppIfNecessary value to a Steam AppId_t, open external pages, and unlock a Steam
 * achievement only if it is not already achieved. DeCaesarInit must run before any whitelist
 * check, because the lists are compared in their decoded form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvroVel.Tool;
using Steamworks;
using UnityEngine;
using Object = UnityEngine.Object;

public class HySteamHelper : MonoBehaviour
{
    public enum RestartAppIfNecessaryType
    {
        Invalid,
        PlayTestVersion,
        DemoVersion,
        FullVersion,
    }

    /// <summary>
    /// Shift used to encode the stored list strings; negated, it decodes them again.
    /// </summary>
    private const int Offset = 6;

    private const uint PlayTestAppId = 1000001;
    private const uint DemoAppId = 1000002;
    private const uint FullVersionAppId = 1000003;

    // 不检查这些目录，视为玩家自己的文件
    static readonly string[] WhiteListDirectory = { "SutuHrkkjotmKjmk", "Hotm&ot&]utjkxrgtjeJgzg" };

    // 白名单文件
    static readonly string[] WhileListFile =
    {
        "jkrkzk&grr&ykzzotm4hgz",
        "[toz\u007FIxgynNgtjrkx<:4k~k",
        "[toz\u007FIxgynNgtjrkx984k~k",
        "[toz\u007FVrg\u007Fkx4jrr",
        "Hotm&ot&]utjkxrgtj4k~k",
        "]otVo~K|ktzX{tzosk4jrr",
        "xgygjnrv4jrr",
    };

    //   不扫描这些拓展名
    static readonly string[] ExtensionException = { "4z~z", "4rum", "4rtq" };

    /// <summary>
    /// Chosen in the inspector and read by the static GetRestartAppIfNecessary through the
    /// singleton.
    /// </summary>
    public RestartAppIfNecessaryType RestartAppIfNecessary;
    public bool CheckSteamInit;
    public bool WhiteListCheck = true;
    /// <summary>
    /// Result of the latest whitelist check: 1 means pass, -1 to -3 follow WhiteListCheckLogic, and
    /// -4 means deletion threw. It stays 0 until Awake runs, and 0 is not treated as a failure by
    /// CheckPlatformReady.
    /// </summary>
    int _whiteListCheckOk = 0;

    // 全局只能有一个实例
    private static HySteamHelper _instacne;
    /// <summary>
    /// Points to the instance whose Awake ran last.
    /// </summary>
    public static HySteamHelper Instacne => _instacne;

    /// <summary>
    /// Logs source shifted by Offset, which is the form to store in the lists, and then the shift
    /// back, which should equal source.
    /// </summary>
    public void LogCaesar(string source)
    {
        string r = Utility.Caesar(source, Offset);
        Debug.Log(r);
        Debug.Log(Utility.Caesar(r, -Offset));
    }

    void Awake()
    {
        _instacne = this;

        // 解密
        DeCaesarInit();

        // 白名单检查
        _whiteListCheckOk = WhiteListCheckLogic(out List<string> pendingDeleteDir, out List<string> pendingDeleteFile);
        // Any result other than 1 triggers deletion. For -1 both lists are empty, so nothing is
        // deleted and the re-check returns -1 again.
        if (_whiteListCheckOk != 0)
        {
            // 删除不在白名单的文件夹和文件
            try
            {
                foreach (string dir in pendingDeleteDir) Directory.Delete(dir);
                foreach (string file in pendingDeleteFile) File.Delete(file);

                // 再次检查，不递归
                _whiteListCheckOk = WhiteListCheckLogic(out pendingDeleteDir, out pendingDeleteFile);
            }
            catch (Exception)
            {
                // Records -4 before rethrowing, so the exception still leaves Awake while
                // CheckPlatformReady reports -4 later.
                _whiteListCheckOk = -4;
                throw;
            }
        }
    }

    /// <summary>
    /// Returns the negative whitelist code when WhiteListCheck is on; otherwise, when
    /// CheckSteamInit is on, returns 1 or 0 for Steam init; otherwise returns 1. Example: a code of
    /// -3 with WhiteListCheck true returns -3 even if Steam is running.
    /// </summary>
    public int CheckPlatformReady()
    {
        // 白名单检查
        if (WhiteListCheck)
        {
            if (_whiteListCheckOk < 0)
                return _whiteListCheckOk;
        }

        // Steam状态检查
        if (CheckSteamInit)
        {
            return SteamManager.Initialized ? 1 : 0;
        }

        return 1;
    }

    /// <summary>
    /// Decodes the static arrays in place. A second call, for example from another instance's
    /// Awake, would shift the already decoded strings by -Offset again.
    /// </summary>
    private void DeCaesarInit()
    {
        static string DeCaesar(string source) => Utility.Caesar(source, -Offset);
        for (int i = 0; i < WhiteListDirectory.Length; i++)
            WhiteListDirectory[i] = DeCaesar(WhiteListDirectory[i]);
        for (int i = 0; i < WhileListFile.Length; i++)
            WhileListFile[i] = DeCaesar(WhileListFile[i]);
        for (int i = 0; i < ExtensionException.Length; i++)
            ExtensionException[i] = DeCaesar(ExtensionException[i]);
    }


    /// <summary>
    /// 白名单文件夹存在 & 白名单文件存在
    /// </summary>
    /// <param name="pendingDeleteDir">需要删除的目录列表，绝对路径</param>
    /// <param name="pendingDeleteFile">需要删除的文件列表，绝对路径</param>
    /// <returns>
    /// <para>1: 白名单校验通过</para>
    /// <para>-1：无法获取可执行文件所在的文件夹</para>
    /// <para>-2: 可执行文件所在文件夹下有非白名单子文件夹</para>
    /// <para>-3: 可执行文件所在文件夹有非白名单文件</para>
    /// </returns>
    private int WhiteListCheckLogic(out List<string> pendingDeleteDir, out List<string> pendingDeleteFile)
    {
        int resultCode = 1;
        pendingDeleteDir = new List<string>();
        pendingDeleteFile = new List<string>();

        // 获取当前可执行文件所在的文件夹
        // Path.GetDirectoryName 详见 https://learn.microsoft.com/en-us/dotnet/api/system.io.path.getdirectoryname
        // 如果是绝对路径会返回绝对路径
        string exeDir = Path.GetDirectoryName(Application.dataPath);

        if (string.IsNullOrEmpty(exeDir))
        {
            resultCode = -1;
            return resultCode;
        }

        // 统一斜杠
        exeDir = exeDir.Replace("\\", "/");

        // 文件夹名称白名单
        foreach (string subDir in Directory.GetDirectories(exeDir))
        {
            // Array.IndexOf uses default string equality, so names must match the decoded entries
            // exactly, including case.
            string directoryName = Path.GetFileName(subDir);
            if (Array.IndexOf(WhiteListDirectory, directoryName) < 0)
            {
                pendingDeleteDir.Add(subDir);
                Utility.DebugLogError("WhiteListCheck(): directory failed " + directoryName);
                // A -2 here is overwritten by -3 if any file also fails, so the return value
                // reports the last failing category.
                resultCode = -2;
            }
        }

        // 文件名称白名单
        foreach (string file in Directory.GetFiles(exeDir, "*.*", SearchOption.TopDirectoryOnly))
        {
            string fileName = Path.GetFileName(file);
            if (Array.IndexOf(WhileListFile, fileName) < 0)
            {
                // Path.GetExtension keeps the leading dot, so entries in the extension list are
                // compared including it. Files with a listed extension are kept even when their
                // name is not whitelisted.
                string extension = Path.GetExtension(fileName);
                if (Array.IndexOf(ExtensionException, extension) < 0)
                {
                    pendingDeleteFile.Add(file);
                    Utility.DebugLogError("Error: file failed " + fileName);
                    resultCode = -3;
                }
            }
        }

        return resultCode;
    }

    /// <summary>
    /// Requires some instance's Awake to have set _instacne. Any enum value outside the four named
    /// cases reaches the throwing default.
    /// </summary>
    public static AppId_t GetRestartAppIfNecessary()
    {
        switch (_instacne.RestartAppIfNecessary)
        {
            case RestartAppIfNecessaryType.Invalid:
                return AppId_t.Invalid;
            case RestartAppIfNecessaryType.PlayTestVersion:
                return new AppId_t(PlayTestAppId);
            case RestartAppIfNecessaryType.DemoVersion:
                return new AppId_t(DemoAppId);
            case RestartAppIfNecessaryType.FullVersion:
                return new AppId_t(FullVersionAppId);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static void OpenStorePageInBrowser()
    {
        // The store page always uses FullVersionAppId, whatever RestartAppIfNecessary is set to.
        Application.OpenURL("https://store.steampowered.com/app/" + FullVersionAppId + "/");
    }

    public static void OpenQQ()
    {
        Application.OpenURL("https://qm.qq.com/cgi-bin/qm/qr?k=QQ_GROUP_KEY");
    }

    public static void OpenDiscord()
    {
        Application.OpenURL("https://discord.gg/DISCORD_INVITE_CODE");
    }

    public static void OpenYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID");
    }

    /// <summary>
    /// Returns early when WotouSystem reports its mode on or Steam is not initialized. It sets and
    /// stores the achievement only if GetAchievement succeeds and reports it as not yet achieved,
    /// so repeat calls do not call StoreStats again.
    /// </summary>
    public static void TriggerAchievement(string apiName)
    {
        if (WotouSystem.Instance.GetWotouMode())
            return;

        if (!SteamManager.Initialized)
            return;

        if (SteamUserStats.GetAchievement(apiName, out bool pbAchieved) && !pbAchieved)
        {
            SteamUserStats.SetAchievement(apiName);
            SteamUserStats.StoreStats();
        }
    }

    public void ClearAllAchievement()
    {
        // Passing true resets achievements as well as stats.
        bool r = SteamUserStats.ResetAllStats(true);
        Debug.Log("SteamUserStats.ResetAllStats " + r);
    }
}
