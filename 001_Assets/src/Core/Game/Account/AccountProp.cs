/*
 * Holds the account identity and the sound settings, and moves both to and from PlayerPrefs.
 * ParseWrap fills the identity from a server wrap, while LoadSetting and SaveSetting read and
 * write local storage. Setting a sound property also pushes the new value to AudioMgr.
 */
using UnityEngine;
using System;

class AccountProp
{
    public long UID 
    { get; set; }

    public string Name 
    { get; set; }

    public string AttachName 
    { get; set; }

    public string Password 
    {
        get;
        set;
    }

    public ServerConf.ServerInfo ServerInfo 
    {
        get;
        set;
    }

#region 设置中使用参数
    private bool _soundOpen = true;

    /// <summary>
    /// The setter turns background music and sound effects off or on together.
    /// </summary>
    public bool SoundOpen
    {
        get
        {
            return _soundOpen;
        }
        set
        {
            _soundOpen = value;
            AudioMgr.DisableBGM(!_soundOpen);
            AudioMgr.DisableSE(!_soundOpen);
        }
    }

    private float _bgmVolume = 1f;
    public float BGMVolume
    {
        get
        {
            return _bgmVolume;
        }
        set
        {
            _bgmVolume = value;
            AudioMgr.SetBMGVolume(_bgmVolume);
        }
    }

    private float _seVolume = 1f;
    public float SEVolume
    {
        get
        {
            return _seVolume;
        }
        set
        {
            _seVolume = value;
            AudioMgr.SetSEVolume(_seVolume);
        }
    }
#endregion

    public void ParseWrap(AccountWrap wrap)
    {
        UID= wrap.uid;
        Name = wrap.name;
        AttachName = wrap.attachName;
    }

    public void LoadSetting()
    {
        // PlayerPrefs.GetString gives an empty string for a missing key, so a first launch yields
        // empty account fields, not null.
        Name = PlayerPrefs.GetString("account");
        AttachName = PlayerPrefs.GetString("attach_account");
        Password = PlayerPrefs.GetString("password");
        string serverInfoStr = PlayerPrefs.GetString("serverInfo");
        // An empty stored value leaves ServerInfo as it was; a value that fails to parse sets it
        // to null.
        if (!string.IsNullOrEmpty(serverInfoStr))
        {
            try
            {
                ServerInfo = new ServerConf.ServerInfo(serverInfoStr);
            }
            catch (Exception)
            {
                ServerInfo = null;
            }
        }

        // Assigning through the properties applies the loaded values to AudioMgr right away.
        // Missing keys fall back to sound on, music volume 0.4 and effect volume 1.
        SoundOpen = PlayerPrefs.HasKey("soundOpen") ? PlayerPrefs.GetInt("soundOpen") > 0 : true;//默认打开
        
        BGMVolume = PlayerPrefs.HasKey("BGMVolume") ? PlayerPrefs.GetFloat("BGMVolume") : 0.4f;
        SEVolume = PlayerPrefs.HasKey("SEVolume") ? PlayerPrefs.GetFloat("SEVolume") : 1f;

        App.NotiCenter.IsON = PlayerPrefs.HasKey("Noti_isOn") ? PlayerPrefs.GetInt("Noti_isOn") > 0 : true;

        Debug.LogError("load account="+Name);
    }

    public void SaveSetting()
    {
        Debug.LogError("save account=" + Name);
        PlayerPrefs.SetString("account", Name);
        PlayerPrefs.SetString("attach_account", AttachName);
        PlayerPrefs.SetString("password", Password);
        // A null ServerInfo writes nothing, so a previously saved server string stays in storage.
        if (ServerInfo != null)
        {
            PlayerPrefs.SetString("serverInfo", ServerInfo.ToString());
        }
        PlayerPrefs.SetInt("soundOpen", SoundOpen ? 1 : 0);
        PlayerPrefs.SetFloat("BGMVolume", BGMVolume);
        PlayerPrefs.SetFloat("SEVolume", SEVolume);
        PlayerPrefs.SetInt("Noti_isOn", App.NotiCenter.IsON ? 1 : 0);
    }
}
