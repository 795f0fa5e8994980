/*
 * Runs the resource upgrade as one coroutine on App.Instance. Start guards against running twice;
 * Upgrade then fetches the version list, chains steps through GetUpgradeSteps, downloads each
 * step's files through StoreFile and saves the version after each step. Each path that completes
 * calls Finish, which sets the flags and invokes the stored callback. A network or parse failure
 * never aborts the upgrade: it waits in WaitRetry for the player's OK, then repeats the same
 * request. The two dead ends, a broken version chain and a failed file write, show a dialog and
 * never call Finish, so Running stays true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 资源更新
/// 1. 从SysConf.UPGRADE_URL取得版本信息(UpgradeInfo), 最新版本不高于本地版本(SysConf.VERSION)时直接完成
/// 2. 从本地版本起, 逐个版本取得更新明细(VersionUpgradeInfo), 下载文件存入persistentDataPath/res/...
///    每完成一个版本, 保存新的VERSION到config.txt
/// 3. 找不到可逐版本更新的路径时, 提示去下载安装包(InstallURL)
/// SysConf.USE_UPGRADE为false时不更新, 直接完成
/// </summary>
public class UpgradeManager
{
    public delegate void OnUpgradeFinished();

    private OnUpgradeFinished m_onFinished;
    private bool m_running = false;
    private bool m_finished = false;
    private float m_progress = 0f;
    private bool m_retry = false;

    /// <summary>
    /// 是否正在更新
    /// </summary>
    public bool Running { get { return m_running; } }

    /// <summary>
    /// 更新是否完成(完成后回调onFinished)
    /// </summary>
    public bool Finished { get { return m_finished; } }

    /// <summary>
    /// 下载进度 0~1
    /// </summary>
    public float Progress { get { return m_progress; } }

    /// <summary>
    /// 开始检查并更新, 完成后回调onFinished
    /// </summary>
    public void Start(OnUpgradeFinished onFinished)
    {
        // The callback is stored before the running check, so calling Start again during an
        // upgrade only changes who Finish will notify.
        m_onFinished = onFinished;
        if (m_running)
        {
            return;
        }

        m_finished = false;
        m_progress = 0f;
        if (!SysConf.USE_UPGRADE)
        {
            // With upgrades switched off, the callback runs synchronously, before Start returns.
            Finish();
            return;
        }

        m_running = true;
        App.Instance.StartCoroutine(Upgrade());
    }

    private IEnumerator Upgrade()
    {
        // 版本信息
        UpgradeInfo info = null;
        // Loops until the info parses. Each failure blocks in WaitRetry until the player presses
        // OK, with no limit on attempts.
        while (info == null)
        {
            // The guid query gives every request a distinct URL.
            WWW www = new WWW(SysConf.UPGRADE_URL + "?guid=" + SysUtil.CreateGUID());
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                info = ParseUpgradeInfo(www.text);
            }
            if (info == null)
            {
                Logger.LogError("UpgradeManager: get upgrade info failed, " + www.error);
                yield return App.Instance.StartCoroutine(WaitRetry(SRC_Text.TEXT_UPMGR3));
            }
        }

        int curVersion = SysConf.VERSION_INT;
        // Versions are compared as the ints from SysConf.parseVersionInt. A server version equal
        // to or below the local one means there is nothing to do.
        if (SysConf.parseVersionInt(info.Current_Version) <= curVersion)
        {
            Finish();
            yield break;
        }

        List<VersionUpgradeMainInfo> steps = GetUpgradeSteps(info, curVersion);
        if (steps == null)
        {
            // No chain of steps reaches the latest version from the local one, so only a full
            // install can update.
            ForceInstall(info.InstallURL);
            yield break;
        }

        SysConf.InitPersistentFolder();
        // LoginFrame.WIFIFLAG stays true while the step files download and is cleared after the
        // last step.
        LoginFrame.WIFIFLAG = true;
        for (int i = 0; i < steps.Count; i++)
        {
            // 版本更新明细
            VersionUpgradeInfo detail = null;
            while (detail == null)
            {
                WWW www = new WWW(steps[i].DetailURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    detail = ParseVersionUpgradeInfo(www.text);
                }
                if (detail == null)
                {
                    Logger.LogError("UpgradeManager: get upgrade detail failed, " + steps[i].DetailURL + ", " + www.error);
                    yield return App.Instance.StartCoroutine(WaitRetry(SRC_Text.TEXT_UPMGR3));
                }
            }

            // 下载文件
            int doneSize = 0;
            // Max keeps the division below defined when TotalSize is 0 or absent.
            int totalSize = Math.Max(1, detail.TotalSize);
            foreach (UpgradeFileInfo file in detail.FileList)
            {
                // Set before each file, so it counts only finished files: with 2 steps, i = 1 and
                // 300 of 600 bytes done give (1 + 0.5) / 2 = 0.75.
                m_progress = (i + Mathf.Clamp01((float)doneSize / totalSize)) / steps.Count;
                LoginFrame.SetUpgradeString(SRC_Text.TEXT_UPMGR5 + " " + (int)(m_progress * 100) + "%");

                byte[] data = null;
                while (data == null)
                {
                    WWW www = new WWW(file.URL);
                    yield return www;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        data = www.bytes;
                    }
                    else
                    {
                        Logger.LogError("UpgradeManager: download failed, " + file.URL + ", " + www.error);
                        yield return App.Instance.StartCoroutine(WaitRetry(SRC_Text.TEXT_UPMGR3));
                    }
                }

                // A failed write ends the coroutine without Finish: Running stays true, onFinished
                // never runs, and the dialog's OK quits the application.
                if (!StoreFile(file, data))
                {
                    MsgFrame.ActiveFrame(SRC_Text.TEXT_UPMGR4, MsgFrame.MsgType.MSG_OK,
                    () =>
                    {
                        Application.Quit();
                    }, null, SRC_Text.TEXT_UPMGR2, true);
                    yield break;
                }
                // If the listed FileSize values add up to more than TotalSize, the Clamp01 above
                // caps the fraction at 1.
                doneSize += file.FileSize;
            }

            // 完成一个版本
            LoginFrame.SetUpgradeString(SRC_Text.TEXT_UPMGR6);
            // The version is saved after every step, so an interrupted upgrade leaves the last
            // completed version recorded.
            SysConf.VERSION_INT = SysConf.parseVersionInt(detail.Upgrade_Version);
            SysConf.SaveConf();
            m_progress = (float)(i + 1) / steps.Count;
        }
        LoginFrame.WIFIFLAG = false;

        // Called only after the files of every step are on disk.
        ResPathManager.InitUpgradeResDic();
        LoginFrame.SetUpgradeString(string.Empty);
        Finish();
    }

    private void Finish()
    {
        m_running = false;
        m_finished = true;
        m_progress = 1f;
        if (m_onFinished != null)
        {
            m_onFinished();
        }
    }

    /// <summary>
    /// 提示失败, 点确定后重试
    /// </summary>
    private IEnumerator WaitRetry(string text)
    {
        // Reset before the dialog is shown; the loop below then waits frame by frame until the OK
        // callback sets it.
        m_retry = false;
        MsgFrame.ActiveFrame(text, MsgFrame.MsgType.MSG_OK,
        () =>
        {
            m_retry = true;
        }, null, SRC_Text.TEXT_UPMGR2, true);

        while (!m_retry)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 无法更新, 去下载安装包
    /// </summary>
    private void ForceInstall(string installURL)
    {
        // No Finish follows: the upgrade stops at this dialog, and OK opens the install URL.
        string url = string.IsNullOrEmpty(installURL) ? SysConf.FORCE_INSTALL_URL : installURL;
        Logger.LogMsg("UpgradeManager: need install " + url);
        MsgFrame.ActiveFrame(SRC_Text.TEXT_UPMGR1, MsgFrame.MsgType.MSG_OK,
        () =>
        {
            Application.OpenURL(url);
        }, null, SRC_Text.TEXT_UPMGR2, false);
    }

    /// <summary>
    /// 从当前版本到最新版本的更新路径, 无法到达时返回null
    /// </summary>
    private static List<VersionUpgradeMainInfo> GetUpgradeSteps(UpgradeInfo info, int curVersion)
    {
        int lastVersion = SysConf.parseVersionInt(info.Current_Version);
        List<VersionUpgradeMainInfo> steps = new List<VersionUpgradeMainInfo>();
        // Each pass follows the first entry that leaves the current version. At 100, with entries
        // 100 to 101 and 101 to 103 and a latest version of 103, the steps are [100 to 101, 101 to
        // 103]; if no entry starts from 101, the result is null. Because Upgrade_Version must be
        // above the current version, every pass moves forward and the loop ends.
        while (curVersion < lastVersion)
        {
            VersionUpgradeMainInfo next = null;
            foreach (VersionUpgradeMainInfo main in info.VersionList)
            {
                if (SysConf.parseVersionInt(main.Original_Version) == curVersion
                    && SysConf.parseVersionInt(main.Upgrade_Version) > curVersion)
                {
                    next = main;
                    break;
                }
            }
            if (next == null)
            {
                return null;
            }
            steps.Add(next);
            curVersion = SysConf.parseVersionInt(next.Upgrade_Version);
        }
        return steps;
    }

    private static bool StoreFile(UpgradeFileInfo file, byte[] data)
    {
        // The persistent path may come back as a file: URL, so it is turned into a file system
        // path before writing.
        string path = GetLocalPath(ResPathManager.GetPersistentResPath(file.StorePath, file.FileName));
        try
        {
            // Creates any missing folders. Any IO exception is logged and turns into false.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return true;
        }
        catch (Exception e)
        {
            Logger.LogException(e, "UpgradeManager: store failed, " + path);
            return false;
        }
    }

    /// <summary>
    /// file:///... -> 本地路径
    /// </summary>
    private static string GetLocalPath(string url)
    {
        string path = url;
        if (path.StartsWith("file:"))
        {
            path = path.Substring(5).TrimStart('/');
            if (path.Length < 2 || path[1] != ':')
            {
                path = "/" + path;
            }
        }
        return path;
    }

    private static UpgradeInfo ParseUpgradeInfo(string text)
    {
        try
        {
            JSONNode node = JSON.Parse(text);
            // A null or throwing parse returns null, which Upgrade treats as a failed fetch and
            // retries.
            if (node == null)
            {
                return null;
            }

            UpgradeInfo info = new UpgradeInfo();
            info.Current_Version = node["Current_Version"];
            info.InstallURL = node["InstallURL"];
            info.VersionList = new List<VersionUpgradeMainInfo>();
            JSONNode list = node["VersionList"];
            for (int i = 0; list != null && i < list.Count; i++)
            {
                VersionUpgradeMainInfo main = new VersionUpgradeMainInfo();
                main.Original_Version = list[i]["Original_Version"];
                main.Upgrade_Version = list[i]["Upgrade_Version"];
                main.DetailURL = list[i]["DetailURL"];
                info.VersionList.Add(main);
            }
            // 版本号格式不对时抛出异常
            SysConf.parseVersionInt(info.Current_Version);
            return info;
        }
        catch (Exception e)
        {
            Logger.LogException(e, "UpgradeManager: invalid upgrade info");
            return null;
        }
    }

    private static VersionUpgradeInfo ParseVersionUpgradeInfo(string text)
    {
        try
        {
            JSONNode node = JSON.Parse(text);
            if (node == null)
            {
                return null;
            }

            VersionUpgradeInfo detail = new VersionUpgradeInfo();
            detail.Original_Version = node["Original_Version"];
            detail.Upgrade_Version = node["Upgrade_Version"];
            // TotalSize only scales the progress value; the files to download come from FileList.
            detail.TotalSize = node["TotalSize"].AsInt;
            detail.FileList = new List<UpgradeFileInfo>();
            JSONNode list = node["FileList"];
            for (int i = 0; list != null && i < list.Count; i++)
            {
                detail.FileList.Add(new UpgradeFileInfo(list[i]["FileName"], list[i]["FileSize"].AsInt,
                    list[i]["URL"], list[i]["StorePath"]));
            }
            // 版本号格式不对时抛出异常
            SysConf.parseVersionInt(detail.Upgrade_Version);
            return detail;
        }
        catch (Exception e)
        {
            Logger.LogException(e, "UpgradeManager: invalid upgrade detail");
            return null;
        }
    }
}
