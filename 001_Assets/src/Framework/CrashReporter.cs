/*
 * Writes unhandled exceptions to files under persistentDataPath/crashlog and uploads them on a
 * later run. Init hooks the AppDomain handler, which calls SaveReport, and creates a persistent
 * object. That object's Start coroutine waits for SysConf.Loaded, then sends each saved file as a
 * URL query and deletes it once sent.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 崩溃报告
/// 未处理的异常写入 persistentDataPath/crashlog/ 下的报告文件(进程随后退出);
/// 下次启动, 配置(SysConf)加载完后把保存的报告发送到 SysConf.CRASHREPORT_URL, 发送成功的报告删除.
/// </summary>
public class CrashReporter : MonoBehaviour
{
    private const int MAX_LOG_LENGTH = 4000;

    private static bool s_inited = false;

    private static string CrashLogFolder
    {
        get { return Application.persistentDataPath + "/crashlog"; }
    }

    public static void Init()
    {
        if (s_inited)
        {
            return;
        }
        s_inited = true;

        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        GameObject go = new GameObject("CrashReporter");
        DontDestroyOnLoad(go);
        go.AddComponent<CrashReporter>();
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        // Any thrown object is saved through ToString; a null one is saved as a placeholder line.
        SaveReport(args.ExceptionObject != null ? args.ExceptionObject.ToString() : "unknown exception");
    }

    private static void SaveReport(string log)
    {
        // Write errors are swallowed so the handler itself never throws.
        try
        {
            Directory.CreateDirectory(CrashLogFolder);
            string report = "time=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                + "\nversion=" + SysConf.VERSION
                + "\nplatform=" + Application.platform
                + "\n" + log;
            // The tick count in the name keeps a new report from overwriting earlier unsent ones.
            File.WriteAllText(CrashLogFolder + "/crash_" + DateTime.Now.Ticks + ".txt", report);
        }
        catch (Exception)
        {
        }
    }

    private IEnumerator Start()
    {
        while (!SysConf.Loaded)
        {
            yield return null;
        }

        if (!Directory.Exists(CrashLogFolder))
        {
            yield break;
        }

        foreach (string file in Directory.GetFiles(CrashLogFolder, "crash_*.txt"))
        {
            string log = File.ReadAllText(file);
            // The log is cut to 4000 characters before URL escaping, so the escaped query can be
            // longer.
            if (log.Length > MAX_LOG_LENGTH)
            {
                log = log.Substring(0, MAX_LOG_LENGTH);
            }

            WWW www = new WWW(SysConf.CRASHREPORT_URL + "?guid=" + SysUtil.CreateGUID() + "&log=" + Uri.EscapeDataString(log));
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                File.Delete(file);
            }
            else
            {
                // The first failure stops the pass, and that file and the rest stay on disk for
                // the next launch.
                Logger.LogWarning("CrashReporter: send failed, " + www.error);
                yield break;
            }
        }
    }
}
