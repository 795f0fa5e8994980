/*
 * Loads key=value configuration text into a static map and exposes each setting as a typed
 * property with a fallback default. Load picks the source: when the PlayerPrefs flag that SaveConf
 * sets is present, it fetches both the persistent and the bundled config.txt, and CheckUseWho
 * keeps the one with the higher VERSION; otherwise it empties the persistent resource folders and
 * uses the bundled copy. OnLoaded replaces the map with the chosen text. Except on web players,
 * LoadURLs then fetches the file named by URLS_CONFIG and merges it on top before onLoaded fires.
 * SaveConf writes a subset of settings back to the persistent folder, and InitPersistentFolder and
 * ClearPersistentRes create and empty the same ten resource subfolders.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework;
using UnityFramework.Resource;
using System.IO;
using System;


// 系统配置
class SysConf
{
    public delegate void OnConfLoaded();
    /// <summary>
    /// Invoked once both config.txt and the URL list have been applied, or straight after
    /// config.txt on web players, where no URL list is fetched.
    /// </summary>
    public static OnConfLoaded onLoaded;

    /// <summary>
    /// The single store behind every property; ParseText upper-cases keys, so every lookup here
    /// uses upper-case names.
    /// </summary>
    private static Dictionary<string, string> confMap = new Dictionary<string, string>();
    private static bool loaded = false;
    /// <summary>
    /// Set when the persistent config.txt request fails, so the bundled text is applied without any
    /// version comparison.
    /// </summary>
    private static bool persistentConfigLoss = false;

    private static bool urlsLoaded = false;
    /// <summary>
    /// Raw text of the persistent and the bundled config files; CheckUseWho acts only once both are
    /// non-empty.
    /// </summary>
    private static string s_persistentConfigStr = string.Empty;
    private static string s_resPathConfigStr = string.Empty;

    /// <summary>
    /// PlayerPrefs key that SaveConf sets to 1 after writing config.txt; Load reads it, getting 0
    /// when absent, to decide whether a persistent copy exists.
    /// </summary>
    public const string FLAG_SAVE_CONFIG = "f_save_config";

    #region properties
    /// <summary>
    /// Encodes VERSION as major*1000000 + minor*1000 + patch. Setting it stores the normalized
    /// string, e.g. 1002003 becomes "1.2.3", so "1.02.3" read and written back becomes "1.2.3".
    /// </summary>
    public static int VERSION_INT
    {
        get
        {
            return parseVersionInt(VERSION);
        }
        set
        {
            if (!confMap.ContainsKey("VERSION"))
                confMap.Add("VERSION", string.Empty);
            confMap["VERSION"] = parseVersionToString(value);
        }
    }
    public static string VERSION 
    { 
        get 
        { 
            return confMap.ContainsKey("VERSION") ? confMap["VERSION"] : "0.0.0";
        } 
    }

    public static string PLATFORM 
    { 
        get 
        { 
            return confMap.ContainsKey("PLATFORM") ? confMap["PLATFORM"] : "app";
        } 
    }

    public static bool LOCAL_TEST 
    {
        get
        {
            // bool.Parse accepts only true or false in any letter case, and any other text throws
            // FormatException when the property is read; the Convert.ToBoolean properties fail the
            // same way on bad text.
            return confMap.ContainsKey("LOCAL_TEST") ? bool.Parse(confMap["LOCAL_TEST"]) : false;
        }
    }

    public static bool LOAD_RES_FROM_CACHE
    {
        get
        {
            return confMap.ContainsKey("LOAD_RES_FROM_CACHE") ? Convert.ToBoolean(confMap["LOAD_RES_FROM_CACHE"]) : false;
        }
    }

    public static bool SHOW_SYS_INFO
    {
        get
        {
            return confMap.ContainsKey("SHOW_SYS_INFO") ? Convert.ToBoolean(confMap["SHOW_SYS_INFO"]) : false;
        }
    }

    public static bool LOG_TO_UI
    {
        get
        {
            // Defaults to true when absent, as DEBUG does; every other boolean setting here
            // defaults to false.
            return confMap.ContainsKey("LOG_TO_UI") ? Convert.ToBoolean(confMap["LOG_TO_UI"]) : true;
        }
    }

    public static bool DEBUG
    {
        get
        {
            return confMap.ContainsKey("DEBUG") ? Convert.ToBoolean(confMap["DEBUG"]) : true;
        }
    }

    public static int TIME_ZONE
    {
        get
        {
            // Convert.ToInt32 throws on non-integer text; an absent key gives 8.
            return confMap.ContainsKey("TIME_ZONE") ? Convert.ToInt32(confMap["TIME_ZONE"]) : 8;
        }
    }

    public static bool AD_SWITCH
    {
        get
        {
            return confMap.ContainsKey("AD_SWITCH") ? Convert.ToBoolean(confMap["AD_SWITCH"]) : false;
        }
    }

    public static string LOCAL_RES_URL
    {
        get
        {
            return confMap.ContainsKey("LOCAL_RES_URL") ? confMap["LOCAL_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }
    public static string URLS_CONFIG
    {
        get
        {
            // When absent, this falls back to the resource folder URL itself, which LoadURLs then
            // requests with a guid query appended.
            return confMap.ContainsKey("URLS_CONFIG") ? confMap["URLS_CONFIG"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static bool FORBIDDEN_3RD
    {
        get
        {
            return confMap.ContainsKey("FORBIDDEN_3RD") ? Convert.ToBoolean(confMap["FORBIDDEN_3RD"]) : false;
        }
    }
    public static string ANNOUNCEMENT_URL
    {
        get
        {
            return confMap.ContainsKey("ANNOUNCEMENT_URL") ? confMap["ANNOUNCEMENT_URL"] : string.Empty;
        }
    }

    public static string VERIFY_VERSION
    {
        get
        {
            return confMap.ContainsKey("VERIFY_VERSION") ? confMap["VERIFY_VERSION"] : string.Empty;
        }
    }

    public static string ONLINE_RES_URL
    {
        get
        {
            return confMap.ContainsKey("ONLINE_RES_URL") ? confMap["ONLINE_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static string VERIFY_RES_URL
    {
        get
        {
            return confMap.ContainsKey("VERIFY_RES_URL") ? confMap["VERIFY_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static string FORCE_INSTALL_URL_IOS
    {
        get
        {
            return confMap.ContainsKey("FORCE_INSTALL_URL_IOS") ? confMap["FORCE_INSTALL_URL_IOS"] : string.Empty;
        }
    }

    public static string FORCE_INSTALL_URL_ANDROID
    {
        get
        {
            return confMap.ContainsKey("FORCE_INSTALL_URL_ANDROID") ? confMap["FORCE_INSTALL_URL_ANDROID"] : string.Empty;
        }
    }

    public static string FORCE_INSTALL_URL
    {
        get
        {
            // Returns the Android entry regardless of the running platform.
            return FORCE_INSTALL_URL_ANDROID;
        }
    }

    public static string REMOTE_RES_URL
    {
        get
        {
            // Web players always use the built-in location and ignore the ONLINE and VERIFY
            // settings.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                return SysDef.DEFAULT_RES_URL;
            }
            
            // The empty check must come first, because IS_VERIFY_VERSION is true when
            // VERIFY_VERSION is empty (it parses to 0). Otherwise, VERSION 1.2.3 (1002003) against
            // VERIFY_VERSION 1.2.0 (1002000) selects VERIFY_RES_URL, and against 1.3.0 (1003000)
            // selects ONLINE_RES_URL.
            if (string.IsNullOrEmpty(VERIFY_VERSION))
                return ONLINE_RES_URL;
            else
                return IS_VERIFY_VERSION ? VERIFY_RES_URL : ONLINE_RES_URL;
        }
    }

    public static bool IS_VERIFY_VERSION
    {
        get
        {
            int nVersion = parseVersionInt(VERSION);
            int nVerifyVersion = parseVersionInt(VERIFY_VERSION);

            return nVersion >= nVerifyVersion;
        }
    }

    public static bool USE_MONTH_CARD
    {
        get
        {
            return confMap.ContainsKey("USE_MONTH_CARD") ? Convert.ToBoolean(confMap["USE_MONTH_CARD"]) : false;
        }
    }

    public static string SERVERS_URL
    {
        get
        {
            // Rebuilt on every read with a fresh SysUtil.CreateGUID call, so the string logged by
            // DebugInfos is not the one a later caller receives.
            return REMOTE_RES_URL + "servers.txt?guid=" + SysUtil.CreateGUID();
        }
    }

    public static bool FORCE_TUTORIAL
    {
        get
        {
            return confMap.ContainsKey("FORCE_TUTORIAL") ? bool.Parse(confMap["FORCE_TUTORIAL"]) : false;
        }
    }

    public static string CRASHREPORT_URL
    {
        get
        {
            return confMap.ContainsKey("CRASHREPORT_URL") ? confMap["CRASHREPORT_URL"] : SysDef.DEFAULT_CRASHREPORT_URL;
        }
    }

    public static string UPGRADE_URL
    {
        get
        {
            return confMap.ContainsKey("UPGRADE_URL") ? confMap["UPGRADE_URL"] : SysDef.DEFAULT_UPGRADE_URL;
        }
    }

    public static bool USE_UPGRADE
    {
        get
        {
            return confMap.ContainsKey("USE_UPGRADE") ? bool.Parse(confMap["USE_UPGRADE"]) : false;
        }
    }

    public static bool Loaded
    {
        get
        {
            // True only after both phases: the config text has been applied (loaded) and the URL
            // list has been merged or skipped (urlsLoaded).
            return loaded && urlsLoaded;
        }
    }
    #endregion
    public static void Load()
    {
        // Both flags drop to false first, so Loaded reports false until this round completes.
        loaded = false;
        urlsLoaded = false;
        int saveConfigFlag = PlayerPrefs.GetInt(FLAG_SAVE_CONFIG);
        UnityEngine.Debug.LogError("FLAG_SAVE_CONFIG:" + saveConfigFlag);
        // A positive flag means an earlier SaveConf succeeded. Both copies are requested at once,
        // and CheckUseWho resolves them in whatever order they arrive.
        if (saveConfigFlag > 0)
        {
            UFResource.ReqText(ResPathManager.GetPersistentResPath(string.Empty, "/config.txt"), OnPersistentConfigLoaded, () =>
            {
                LoginFrame.SetUpgradeString("加载Config.txt 失败！");
                persistentConfigLoss = true;
                // If the bundled text has already arrived, it is applied now; otherwise
                // OnResPathConfigLoaded applies it on arrival because persistentConfigLoss is set.
                if (!string.IsNullOrEmpty(s_resPathConfigStr))
                {
                    OnLoaded(s_resPathConfigStr);
                }
            });


            UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "config.txt"), OnResPathConfigLoaded, () =>
            {
                LoginFrame.SetUpgradeString("加载Config.txt 失败！");
            });
        }
        else
        {
            // No saved config: files in the persistent resource subfolders are deleted before the
            // bundled config.txt is used.
            ClearPersistentRes();
            UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "config.txt"), OnLoaded, () =>
            {
                LoginFrame.SetUpgradeString("加载Config.txt 失败！");
            });
        }
    }

    private static void OnPersistentConfigLoaded(string persistentConfig)
    {
        s_persistentConfigStr = persistentConfig;
        CheckUseWho();
    }
    private static void OnResPathConfigLoaded(string resPathConfig)
    {
        s_resPathConfigStr = resPathConfig;
        if (persistentConfigLoss)
        {
            OnLoaded(s_resPathConfigStr);
        }
        else
        {
            CheckUseWho();
        }
    }

    private static void CheckUseWho()
    {
        // Returns early until both texts are present, so whichever callback arrives second
        // performs the comparison.
        if (string.IsNullOrEmpty(s_resPathConfigStr))
        {
            return;
        }
        if (string.IsNullOrEmpty(s_persistentConfigStr))
        {
            return;
        }

        Dictionary<string, string> resPathConfigMap = ParseConfigText(s_resPathConfigStr);
        Dictionary<string, string> persistentConfigMap = ParseConfigText(s_persistentConfigStr);

        // Both files must contain a VERSION entry; otherwise the dictionary indexer throws
        // KeyNotFoundException.
        string resVersion = resPathConfigMap["VERSION"];
        string persistentVersion = persistentConfigMap["VERSION"];

        UnityEngine.Debug.LogError("resVersion:" + parseVersionInt(resVersion) + "   persistentVersion:" + parseVersionInt(persistentVersion));

        // Only a strictly newer bundled version wins and wipes the persistent resources, e.g.
        // bundled 1.3.0 (1003000) over persistent 1.2.9 (1002009). On equal versions the
        // persistent copy is kept.
        if (parseVersionInt(resVersion) > parseVersionInt(persistentVersion))
        {
            ClearPersistentRes();
            OnLoaded(s_resPathConfigStr);
        }
        else
        {
            OnLoaded(s_persistentConfigStr);
        }
    }

    private static Dictionary<string, string> ParseConfigText(string text)
    {
        // Returns null for empty input; CheckUseWho calls it only after confirming both texts are
        // non-empty.
        if (text == null || text == string.Empty)
        {
            return null;
        }

        Dictionary<string, string> configMap = new Dictionary<string, string>();
        char[] cs = new char[] { ' ', '\n', '\t', '\r' };
        StringReader reader = new StringReader(text);
        string line = null;
        while ((line = reader.ReadLine()) != null)
        {
            string str2 = line.Trim(cs);
            if (str2.StartsWith("#") || str2 == string.Empty)
            {
                continue;
            }
            // Splits at the first '=' only, so a value may itself contain '='.
            int index = str2.IndexOf('=');
            if (index < 0)
            {
                continue;
            }
            // Keys are trimmed and upper-cased, which makes them case-insensitive: "version =
            // 1.2.3" yields key VERSION and value 1.2.3. A repeated key keeps its last value.
            string key = str2.Substring(0, index).Trim().ToUpper();
            string value = str2.Substring(index + 1).Trim(cs);
            if (configMap.ContainsKey(key))
            {
                configMap[key] = value;
            }
            else
            {
                configMap.Add(key, value);
            }
        }
        return configMap;
    }

    private static void OnURLsLoaded(string text)
    {
        LoginFrame.SetUpgradeString(string.Empty);
        // Merged into confMap on top of config.txt without clearing, so a key present in both
        // files takes the URL list's value.
        ParseText(text);
        urlsLoaded = true;
        DebugInfos();

        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    private static void OnLoaded(string text)
    {
        Logger.LogMsg("Finish load config.txt");
        // Clears before parsing so that settings from a previous Load do not survive; ParseText
        // itself only adds or overwrites entries.
        confMap.Clear();
        ParseText(text);
        loaded = true;

        LoginFrame.SetUpgradeString("正在获取服务器信息...");

        if (UnityEngine.Application.platform != RuntimePlatform.WindowsWebPlayer && UnityEngine.Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            LoadURLs();
        }
        else
        {
            urlsLoaded = true;
            if (onLoaded != null) onLoaded();
        }
    }

    private static void LoadURLs()
    {
        UFResource.ReqText(URLS_CONFIG + "?guid=" + SysUtil.CreateGUID(), OnURLsLoaded, () =>
            {
                // Each failure opens a dialog whose callback calls LoadURLs again with a new guid;
                // there is no limit on attempts.
                MsgFrame.ActiveFrame("网络连接失败，请重试!", MsgFrame.MsgType.MSG_OK,
                    () =>
                    {
                        LoadURLs();
                    }, null, "重试", true);
            });
    }

    /// <summary>
    /// Applies the same line rules as ParseConfigText but writes directly into confMap.
    /// </summary>
    private static void ParseText(string text)
    {
        if (text == null || text == string.Empty)
        {
            return;
        }

        char[] cs = new char[] { ' ', '\n', '\t', '\r' };
        StringReader reader = new StringReader(text);
        string line = null;
        while ((line = reader.ReadLine()) != null)
        {
            string str2 = line.Trim(cs);
            if (str2.StartsWith("#") || str2 == string.Empty)
            {
                continue;
            }
            int index = str2.IndexOf('=');
            if (index < 0)
            {
                continue;
            }
            string key = str2.Substring(0, index).Trim().ToUpper();
            string value = str2.Substring(index + 1).Trim(cs);
            if (confMap.ContainsKey(key))
            {
                confMap[key] = value;
            }
            else
            {
                confMap.Add(key, value);
            }
        }
    }

    public static int parseVersionInt(string versionStr)
    {
        // Needs exactly three dot-separated parts, otherwise it returns 0: "1.2.3" gives 1002003,
        // while "1.2" or "" give 0. Parts are not range-checked, so "1.1000.0" equals "2.0.0".
        // int.Parse throws on a non-numeric part, and a major above 2147 overflows int.
        string[] versionParts = versionStr.Split('.');
        int versionInt = 0;
        if (versionParts.Length == 3)
        {
            versionInt += 1000000 * int.Parse(versionParts[0].Trim());
            versionInt += 1000 * int.Parse(versionParts[1].Trim());
            versionInt += int.Parse(versionParts[2].Trim());
        }
        return versionInt;
    }

    private static void DebugInfos()
    {
        Logger.LogMsg("VERSION=" + VERSION);
        Logger.LogMsg("AD_SWITCH=" + AD_SWITCH);

        Logger.LogMsg("LOAD_RES_FROM_CACHE=" + LOAD_RES_FROM_CACHE);
        Logger.LogMsg("SHOW_SYS_INFO=" + SHOW_SYS_INFO);
        Logger.LogMsg("LOG_TO_UI=" + LOG_TO_UI);
        Logger.LogMsg("TIME_ZONE=" + TIME_ZONE);

        Logger.LogMsg("RES_URL=" + LOCAL_RES_URL);
        
        Logger.LogMsg("SERVERS_URL="+ SERVERS_URL);

        Logger.LogMsg("FORCE_TUTORIAL=" + FORCE_TUTORIAL);

        Logger.LogMsg("UPGRADE_URL=" + UPGRADE_URL);
        Logger.LogMsg("USE_UPGRADE=" + USE_UPGRADE);
        Logger.LogMsg("URLS_CONFIG=" + URLS_CONFIG);
        
    }

    public static void SaveConf()
    {
        // An empty path (web players and unlisted platforms) skips saving entirely and leaves
        // FLAG_SAVE_CONFIG untouched.
        if (SysDef.PERSISTENT_RES_URL != string.Empty)
        {
            try
            {
                using (FileStream fs = new FileStream(SysDef.PERSISTENT_RES_URL + "/config.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    // OpenOrCreate does not truncate, so the length is reset to keep no leftover
                    // bytes from a longer previous file.
                    fs.SetLength(0);
                    StreamWriter writer = new StreamWriter(fs);
                    // Only the keys below are persisted, each as "KEY = value". Values that came
                    // from defaults, such as the CRASHREPORT_URL or URLS_CONFIG fallbacks, are
                    // written out explicitly, and booleans are written as True or False, which
                    // bool.Parse and Convert.ToBoolean accept.
                    writer.WriteLine(GetEncodingString("VERSION", SysConf.parseVersionToString(VERSION_INT)));
                    writer.WriteLine(GetEncodingString("TIME_ZONE", TIME_ZONE.ToString()));
                    writer.WriteLine(GetEncodingString("SHOW_SYS_INFO", SHOW_SYS_INFO.ToString()));
                    writer.WriteLine(GetEncodingString("LOG_TO_UI", LOG_TO_UI.ToString()));
                    writer.WriteLine(GetEncodingString("LOAD_RES_FROM_CACHE", LOAD_RES_FROM_CACHE.ToString()));
                    writer.WriteLine(GetEncodingString("CRASHREPORT_URL", CRASHREPORT_URL.ToString()));
                    writer.WriteLine(GetEncodingString("LOCAL_TEST", LOCAL_TEST.ToString()));
                    writer.WriteLine(GetEncodingString("FORCE_TUTORIAL", FORCE_TUTORIAL.ToString()));
                    writer.WriteLine(GetEncodingString("UPGRADE_URL", UPGRADE_URL));
                    writer.WriteLine(GetEncodingString("USE_UPGRADE", USE_UPGRADE.ToString()));
                    writer.WriteLine(GetEncodingString("URLS_CONFIG", URLS_CONFIG.ToString()));
                    writer.WriteLine(GetEncodingString("ANNOUNCEMENT_URL", ANNOUNCEMENT_URL.ToString()));
                    writer.Flush();
                    writer.Close();
                    // Set only after the write completes, so the next Load uses the persistent
                    // copy only when this save succeeded.
                    PlayerPrefs.SetInt(FLAG_SAVE_CONFIG, 1);
                }
            }
            catch (Exception)
            {
                // Any exception during the write opens a dialog whose callback quits the
                // application.
                MsgFrame.ActiveFrame(SRC_Text.TEXT_UPMGR7, MsgFrame.MsgType.MSG_OK, 
                () =>
                {
                    Application.Quit();
                }, null, SRC_Text.TEXT_UPMGR2, true);
            }
        }
    }

    private static string GetEncodingString(string key, string value)
    {
        return key + " = " + value;
    }

    private static string parseVersionToString(int vNum)
    {
        // Inverse of parseVersionInt: 1002003 splits into 1, 2 and 3, giving "1.2.3".
        int vV1 = vNum / 1000000;
        vNum -= vV1 * 1000000;
        int vV2 = vNum / 1000;
        vNum -= vV2 * 1000;
        int vV3 = vNum;

        return vV1.ToString() + "." + vV2.ToString() + "." + vV3.ToString();
    }

    /// <summary>
    /// The ten subfolder names created here must match the list that ClearPersistentRes empties.
    /// </summary>
    public static void InitPersistentFolder()
    {
        CreateDirectory(Application.persistentDataPath + "/res");

        string commonPath = string.Empty;
        // Windows editor, Windows player and macOS editor share the android layout; any platform
        // not listed leaves commonPath empty.
        if (Application.platform == RuntimePlatform.WindowsEditor
         || Application.platform == RuntimePlatform.WindowsPlayer
         || Application.platform == RuntimePlatform.OSXEditor)
        {
            commonPath = Application.persistentDataPath + "/res/android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            commonPath = Application.persistentDataPath + "/res/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            commonPath = Application.persistentDataPath + "/res/android";
        }

        CreateDirectory(commonPath);
        
        CreateDirectory(commonPath + "/animation");
        CreateDirectory(commonPath + "/conf");
        CreateDirectory(commonPath + "/FX");
        CreateDirectory(commonPath + "/ngui");
        CreateDirectory(commonPath + "/spriteCollection");
        CreateDirectory(commonPath + "/text");
        CreateDirectory(commonPath + "/texture");
        CreateDirectory(commonPath + "/tk2dUI");
        CreateDirectory(commonPath + "/audio");
        CreateDirectory(commonPath + "/shader");
    }

    private static void CreateDirectory(string path)
    {
        // Directory.CreateDirectory also creates any missing parent folders.
        DirectoryInfo di = new DirectoryInfo(path);
        if (!di.Exists)
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }

    private static void ClearPersistentRes()
    {
        UnityEngine.Debug.LogError("ClearPersistentNGUIAndConf");
        string commonPath = string.Empty;
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            commonPath = Application.persistentDataPath + "/res/android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            commonPath = Application.persistentDataPath + "/res/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            commonPath = Application.persistentDataPath + "/res/android";
        }
        // Deletes only files directly inside each folder, so subdirectories and the config.txt at
        // the platform root are kept.
        ClearPersistentFolderData(commonPath + "/animation");
        ClearPersistentFolderData(commonPath + "/conf");
        ClearPersistentFolderData(commonPath + "/FX");
        ClearPersistentFolderData(commonPath + "/ngui");
        ClearPersistentFolderData(commonPath + "/spriteCollection");
        ClearPersistentFolderData(commonPath + "/text");
        ClearPersistentFolderData(commonPath + "/texture");
        ClearPersistentFolderData(commonPath + "/tk2dUI");
        ClearPersistentFolderData(commonPath + "/audio");
        ClearPersistentFolderData(commonPath + "/shader");
    }

    private static void ClearPersistentFolderData(string path)
    {
        // The try wraps the whole folder: one failed delete stops the rest of that folder, but the
        // next folder is still processed by its own call.
        try
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
            {
                foreach (FileInfo file in dir.GetFiles())
                {
                    File.Delete(file.FullName);
                }
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.ToString());
        }
    }
}
