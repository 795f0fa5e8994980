/*
 * Counts config tables as they finish parsing: LoadAll zeroes a shared counter and calls every
 * delegate in ConfFiles.Loads, the table classes shown fetch their file through ReqConf, and their
 * parsers call OnConfLoaded once a whole file has parsed. LoadedCount, Progress and AllLoaded
 * compare that counter with the number of loaders.
 */
using UnityFramework.Resource;

// 配置表加载: 每张表的 Load 用 ReqConf 读 conf/<name>.dk, 解析成功后调用 OnConfLoaded 计数
public class ConfFact
{
    public delegate void OnReqConfCallback(string text);

    private static int s_loadedCount = 0;

    public static int LoadedCount
    {
        get { return s_loadedCount; }
    }

    public static int TotalCount
    {
        get { return ConfFiles.Loads.Length; }
    }

    // 0..1, 加载进度条用
    public static float Progress
    {
        // Dividing as float keeps 3 of 12 at 0.25 instead of integer 0; Min caps extra counts at
        // 1, and zero loaders reads as finished.
        get { return TotalCount > 0 ? System.Math.Min(1f, (float)s_loadedCount / TotalCount) : 1f; }
    }

    public static bool AllLoaded
    {
        // Using >= means counts beyond the total still read as loaded.
        get { return s_loadedCount >= TotalCount; }
    }

    // 重新加载全部配置表
    public static void LoadAll()
    {
        // Zeroing first lets a reload count up from nothing; without it AllLoaded would already be
        // true before any table parses.
        s_loadedCount = 0;
        for (int i = 0; i < ConfFiles.Loads.Length; ++i)
        {
            ConfFiles.Loads[i]();
        }
    }

    public static void ReqConf(string fileName, OnReqConfCallback onLoaded)
    {
        string url = ResPathManager.GetResPath(ResPathManager.Config_Path, fileName);
        UFResource.ReqText(url, (text) =>
        {
            onLoaded(text);
        }, () =>
        {
            // On failure onLoaded is never called, so that table never raises the counter and
            // AllLoaded stays false unless other counts make up the total.
            Logger.LogError("load conf failed: " + url);
        });
    }

    public static void OnConfLoaded()
    {
        ++s_loadedCount;
    }
}
