using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 运营活动界面：活动列表(新增/更新/删除)和当前活动的内容
/// </summary>
class OperatingActFrame : BaseFrame
{
    public OperatingActFrame() : base(FrameID.OPERATINGACTING_FRAME, "OperatingActFrame") { }

    private OperatingActFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<OperatingActFrameNGUI>() : null; }
    }

    private List<OperatingActProp> _acts = new List<OperatingActProp>();
    private OperatingActProp _curAct;

    public override void Init()
    {
        if (Script)
        {
            Script.OperaingAwardItemObj.SetActive(false);
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && _curAct != null)
        {
            Script.Title.text = _curAct.Title;
            Script.DescLabel.text = _curAct.Content.Replace("\\n", "\n");
        }
    }

    public void AddOrUpdateActList(OperatingActProp[] acts)
    {
        foreach (OperatingActProp act in acts)
        {
            int idx = _acts.FindIndex((a) => a.UID == act.UID);
            if (idx >= 0)
            {
                _acts[idx] = act;
            }
            else
            {
                _acts.Add(act);
            }
        }
        if (_curAct == null && _acts.Count > 0)
        {
            _curAct = _acts[0];
        }
        Refresh();
    }

    public void RmoveInactive(List<long> uids)
    {
        _acts.RemoveAll((a) => uids.Contains(a.UID));
        if (_curAct != null && uids.Contains(_curAct.UID))
        {
            _curAct = _acts.Count > 0 ? _acts[0] : null;
        }
        Refresh();
    }

    public void RefreshActContent(OperatingActProp act)
    {
        _curAct = act;
        Refresh();
    }
}
