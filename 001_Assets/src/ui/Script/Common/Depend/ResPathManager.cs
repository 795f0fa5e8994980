/*
 * Builds per-platform base locations for bundled and downloaded resources, and resolves a resource
 * name to a load URL. Init fixes the base paths, the platform folder and the type folders, and
 * registers an empty name set per folder. InitUpgradeResDic then fills each set with the file
 * names found in persistent storage. GetResPath prefers the persistent copy when its name is in
 * the set and falls back to the packaged one. Init must run first and only once, because
 * Dictionary.Add throws on a repeated key.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResPathManager
{
    /// <summary>
    /// Maps a type folder such as "texture/" to the names of files present in persistent storage;
    /// only the presence of a name matters, and the int value is always 1.
    /// </summary>
    private static Dictionary<string, Dictionary<string, int>> s_upgradeResDic = new Dictionary<string, Dictionary<string, int>>();

    private static string ResPackageBasePath;
    private static string ResPersistentBasePath;
    private static string PlatformFolder;
    public static string Config_Path;
    public static string Animation_Path;
    public static string SpriteCollectionPath;
    public static string FXPath;
    public static string NGUIPath;
    public static string TexturePath;
    public static string TextPath;
    public static string tk2dUIPath;
    public static string AudioPath;
    public static string ShaderPath;

    public static void Init()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            ResPackageBasePath = "file:///" + Application.dataPath + "/../../res/";
            ResPersistentBasePath = "file:///" + Application.persistentDataPath + "/res/";
            // Editor and Windows player builds read the android/ folder, with packaged resources
            // two levels above the data folder.
            PlatformFolder = "android/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ResPackageBasePath = "file:///" + Application.dataPath + "/res/";
            ResPersistentBasePath = "file:///" + Application.persistentDataPath + "/res/";
            PlatformFolder = "ios/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the packaged resources sit inside the application package, hence the jar:
            // URL form.
            ResPackageBasePath = "jar:file://" + Application.dataPath + "!/assets/res/";
            ResPersistentBasePath = "file:///" + Application.persistentDataPath + "/res/";
            PlatformFolder = "android/";
        }
        else if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                 Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            ResPackageBasePath = Application.dataPath + "/";
            // Both bases point at the same place, and GetResPath never checks the upgrade sets on
            // these platforms.
            ResPersistentBasePath = ResPackageBasePath;
            PlatformFolder = "webplayer/";
        }


        Animation_Path = "animation/";
        AudioPath = "audio/";
        Config_Path = "conf/";
        FXPath = "FX/";
        NGUIPath = "ngui/";
        SpriteCollectionPath = "spriteCollection/";
        TextPath = "text/";
        TexturePath = "texture/";
        tk2dUIPath = "tk2dUI/";
        ShaderPath = "shader/";
        

        // The empty key stands for files lying directly in the platform folder, with no type
        // folder.
        s_upgradeResDic.Add(string.Empty, new Dictionary<string, int>());
        s_upgradeResDic.Add(Animation_Path, new Dictionary<string, int>());
        s_upgradeResDic.Add(AudioPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(Config_Path, new Dictionary<string, int>());
        s_upgradeResDic.Add(FXPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(NGUIPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(SpriteCollectionPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(TextPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(TexturePath, new Dictionary<string, int>());
        s_upgradeResDic.Add(tk2dUIPath, new Dictionary<string, int>());
        s_upgradeResDic.Add(ShaderPath, new Dictionary<string, int>());

    }

    public static void InitUpgradeResDic()
    {
        // Only the inner sets are changed, so enumerating the outer keys stays valid.
        foreach (string dicPath in s_upgradeResDic.Keys)
        {
            System.IO.DirectoryInfo dc = new System.IO.DirectoryInfo(Application.persistentDataPath + "/res/" + PlatformFolder + dicPath);
            if (dc.Exists)
            {
                //得到文件夹下文件的信息（文件目录）  
                System.IO.FileInfo[] files = dc.GetFiles();
                foreach (System.IO.FileInfo file in files)
                {
                    Dictionary<string, int> tempDic = s_upgradeResDic[dicPath];
                    if (!tempDic.ContainsKey(file.Name))
                    {
                        tempDic.Add(file.Name, 1);
                    }
                }
            }
        }

    }

    public static string GetResPath(string typeFolder, string resName)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            return ResPackageBasePath + PlatformFolder + typeFolder + resName;
        }
        else
        {
            if(s_upgradeResDic[typeFolder].ContainsKey(resName))
            {
                return ResPersistentBasePath + PlatformFolder + typeFolder + resName;
            }
            else
            {
                return ResPackageBasePath + PlatformFolder + typeFolder + resName;
            }
        }
    }

    public static string GetPersistentResPath(string typeFolder, string resName)
    {
        return ResPersistentBasePath + PlatformFolder + typeFolder + "/" + resName;
    }
}
