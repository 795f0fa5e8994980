/*
 * Holds one stage's per-player progress copied from a PVEWrap and links it to the static stage and
 * group tables through Conf and GroupConf. RefreshUI is a static helper that fills a
 * PVEHintScript. It checks whether the stage is open, writes the count, group and stage labels,
 * loads the icon texture asynchronously and installs a click handler. That handler either shows an
 * error or opens the stage info frame at this stage.
 */
using UnityEngine;
using UnityFramework;
using UnityFramework.Runtime;
using UnityFramework.Resource;

/// <summary>
/// 关卡信息
/// </summary>
internal class PVEProp
{
    private int _id;
    private int _dailyCount;
    private int _appraisal;
    private long _lastTime;
    private bool _passed;
    private int _resetCount;
    private long _lastResetTime;

    public PVEProp()
    {
    }

    public PVEProp(int id)
    {
        _id = id;
    }

    public int ID
    {
        get { return _id; }
    }

    /// <summary>
    /// 当前已使用次数
    /// </summary>
    public int DailyCount
    {
        get { return _dailyCount; }
        set { _dailyCount = value; }
    }

    /// <summary>
    /// 上次挑战时间
    /// </summary>
    public long LastTime
    {
        get { return _lastTime; }
        set { _lastTime = value; }
    }

    /// <summary>
    /// 获得评价(主线关卡评价 <= 0 无评价; > 0 有评价）
    /// </summary>
    public int Appraisal
    {
        get { return _appraisal; }
        set { _appraisal = value; }
    }

    /// <summary>
    /// 是否通过
    /// </summary>
    public bool Passed
    {
        get { return _passed; }
        set { _passed = value; }
    }

    /// <summary>
    /// 当前已刷新次数
    /// </summary>
    public int ResetCount
    {
        get { return _resetCount; }
        set { _resetCount = value; }
    }

    /// <summary>
    /// 上次刷新时间
    /// </summary>
    public long LastResetTime
    {
        get { return _lastResetTime; }
        set { _lastResetTime = value; }
    }

    /// <summary>
    /// 对应静态表配置数据
    /// </summary>
    public PVEConfig Conf
    {
        // Null when the stage ID has no row in PVEConfig.
        get { return PVEConfig.dic.ContainsKey(_id) ? PVEConfig.dic[_id] : null; }
    }

    public PVEGroupConfig GroupConf
    {
        // Returns null only when Conf is null; otherwise it reads the group table with the
        // indexer, so the stage's pveGroupID has to exist in PVEGroupConfig.dic.
        get { return Conf != null ? PVEGroupConfig.dic[Conf.pveGroupID] : null; }
    }


    /// <summary>
    /// 用WRAP数据设置属性
    /// </summary>
    /// <param name="wrap"></param>
    public void ParseWrap(PVEWrap wrap)
    {
        _id = wrap.pveID;
        _dailyCount = wrap.dailyCount;
        _lastTime = wrap.lastTime;
        _appraisal = wrap.appraisal;
        _passed = wrap.passed;
        _resetCount = wrap.resetCount;
        _lastResetTime = wrap.lastResetTime;
    }

    public static void RefreshUI(PVEHintScript pveScript, PVEProp pve, bool isExpert)
    {
        // Captured by the click handler below, so the open state is fixed at refresh time until
        // RefreshUI runs again.
        bool isOpen = App.Prop.IsPVEOpened(pve.ID);
        pveScript.DailyLab.enabled = isOpen;
        pveScript.UnOpenLab.enabled = !isOpen;

        if (isOpen)
        {
            // Expert stages show remaining over limit: with dailyLimit 3 and DailyCount 1 the
            // label reads "(2/3)". When the stage is closed the text is left unchanged, but the
            // label is disabled.
            pveScript.DailyLab.text = isExpert ? "(" + (pve.Conf.dailyLimit - pve.DailyCount) + "/" + pve.Conf.dailyLimit + ")" : string.Empty;
        }

        // The bracketed hex prefixes are NGUI colour tags; both this line and the next need Conf
        // and GroupConf to be non-null.
        pveScript.PVEGroupLab.text = "[96afd2]" + pve.GroupConf.name;
        pveScript.PVELab.text = "[00dc86]" + pve.Conf.name;
        pveScript.ExpertLab.enabled = isExpert;

        // The texture arrives through a callback, so the material is assigned later than the rest
        // of the refresh; the path is the config icon name plus ".bundle" under the texture root.
        UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, pve.Conf.icon + ".bundle"), tex =>
        {
            Material material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
            pveScript.IconTex.material = material;
        });

        // Assignment replaces any earlier handler, so refreshing the same script repeatedly does
        // not stack click actions.
        pveScript.Listener.onClick = delegate(GameObject go)
        {
            UnityEngine.Debug.Log(isOpen);
            if (isOpen == false)
            {
                // A closed stage shows text entry 2011 and stops there.
                App.UI.ErrorMsg(TextConfig.dic[2011].value);
                return;
            }

            // If the frame lookup or cast yields null, the click does nothing further.
            StageInfoFrame frame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
            if (frame != null)
                frame.DisplayStageGroupByStageId(pve.ID);
        };
    }
}
