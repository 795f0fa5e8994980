/*
 * Holds fixed network and version constants plus two platform-dependent resource locations that
 * SysConf reads. DEFAULT_RES_URL is the fallback for several of SysConf's URL settings, and
 * PERSISTENT_RES_URL decides where SysConf.SaveConf writes config.txt.
 */
using System.IO;

class SysDef
{
    public const int TARGET_FPS = 60;
    public const long PING_MILLIS = 10 * 1000;	// 默认发包时间间隔
    public const int PACKET_MAX_LEN = 1024 * 1024;
    public const int PACKET_DEFAULT_LEN = 256; // 默认发包长度
    /// <summary>
    /// SysConf.VERSION falls back to its own "0.0.0" literal rather than this constant, so changing
    /// one does not change the other.
    /// </summary>
    public const string DEFAULT_VERSION = "0.0.0";
    public const string DEFAULT_CRASHREPORT_URL = "http://www.game-studio.example:8080/lol/crashlog/update.php";
    public const string DEFAULT_UPGRADE_URL = "http://www.game-studio.example:8080/lol/upgrade/";

    public static string DEFAULT_RES_URL
    {
        get
        {
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.WindowsEditor:
                    return "file:///" + UnityEngine.Application.dataPath + "/../../res/android/";

                case UnityEngine.RuntimePlatform.OSXWebPlayer:
                case UnityEngine.RuntimePlatform.WindowsWebPlayer:
                    return "webplayer/";

                case UnityEngine.RuntimePlatform.Android:
                    return Path.Combine(UnityEngine.Application.streamingAssetsPath, "res/android/");

                case UnityEngine.RuntimePlatform.IPhonePlayer:
                    return "file:///" + UnityEngine.Application.dataPath + "/res/ios/";
                case UnityEngine.RuntimePlatform.WindowsPlayer:
                    return "file:///" + UnityEngine.Application.dataPath + "/../../res/webplayer/";
                default:
                    return "file:///" + UnityEngine.Application.dataPath + "/res/";
            }
        }
    }

    /// <summary>
    /// A plain filesystem path with no URL scheme. It is empty on web players and on every unlisted
    /// platform, including WindowsPlayer, and SysConf.SaveConf skips writing when it is empty.
    /// </summary>
    public static string PERSISTENT_RES_URL
    {
        get
        {
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.WindowsEditor:
                    return UnityEngine.Application.persistentDataPath + "/res/android/";
                case UnityEngine.RuntimePlatform.OSXWebPlayer:
                case UnityEngine.RuntimePlatform.WindowsWebPlayer:
                    return string.Empty;
                case UnityEngine.RuntimePlatform.IPhonePlayer:
                    return UnityEngine.Application.persistentDataPath + "/res/ios/";
                case UnityEngine.RuntimePlatform.Android:
                    return UnityEngine.Application.persistentDataPath + "/res/android/";
                default:
                    return string.Empty;
            }
        }
    }
}
