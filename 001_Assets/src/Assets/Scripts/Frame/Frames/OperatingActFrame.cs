/*
 * Keeps a client-side list of activities merged from server updates and shows the selected one's
 * text, dates and award tiers. Active only sends ActivityList. AddOrUpdateActList, RmoveInactive
 * and RefreshActContent change _acts or _curAct and then call Refresh, which rebuilds the list
 * rows and, when an activity is selected, its tier rows. Rows for both lists are pooled: they are
 * created when needed, never destroyed, and surplus ones are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 运营活动界面：活动列表(新增/更新/删除)和当前活动的内容
/// 打开时请求活动列表(ActivityList)，达成的档位可领取奖励(ActivityReceiveAward)，充值类活动可前往充值
/// </summary>
class OperatingActFrame : BaseFrame
{
    public OperatingActFrame() : base(FrameID.OPERATINGACTING_FRAME, "OperatingActFrame") { }

    private OperatingActFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<OperatingActFrameNGUI>() : null; }
    }

    /// <summary>
    /// 充值类活动
    /// </summary>
    private const int ACT_TYPE_RECHARGE = 2;

    /// <summary>
    /// Activities in arrival order. UIDs stay unique because AddOrUpdateActList replaces a match
    /// instead of adding a second entry.
    /// </summary>
    private List<OperatingActProp> _acts = new List<OperatingActProp>();
    /// <summary>
    /// Selected activity. Refresh treats null as nothing selected and shows the empty-list text.
    /// </summary>
    private OperatingActProp _curAct;
    /// <summary>
    /// Pooled rows: index i shows _acts[i], and index i of _awardItems shows tier i; rows beyond
    /// the data are hidden.
    /// </summary>
    private List<GameObject> _actItems = new List<GameObject>();
    private List<OperaingAwardItemNGUI> _awardItems = new List<OperaingAwardItemNGUI>();

    public override void Init()
    {
        if (Script)
        {
            Script.OperaingAwardItemObj.SetActive(false);
            Script.ActItemListener.gameObject.SetActive(false);
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        if (Script)
        {
            App.RPC.Remote.ActivityList();
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (!Script)
        {
            return;
        }
        RefreshList();
        // Exactly one of the two award panels is active: the first needs a selection with at least
        // one tier.
        NGUITools.SetActive(Script.HasAwardObj, _curAct != null && _curAct.AwardsList.Count > 0);
        NGUITools.SetActive(Script.NotHasAwardObj, _curAct == null || _curAct.AwardsList.Count == 0);
        if (_curAct == null)
        {
            Script.Title.text = string.Empty;
            Script.DescLabel.text = TextConfig.dic[9141].value;
            Script.DescLabel2.text = string.Empty;
            return;
        }
        Script.Title.text = _curAct.Title;
        // Turns literal backslash-n pairs in the server text into real line breaks.
        Script.DescLabel.text = _curAct.Content.Replace("\\n", "\n");
        Script.DescLabel2.text = string.Format(TextConfig.dic[9142].value,
            DateTimeUtils.GetDateTimeByUTC(_curAct.StartTime).ToString("yyyy-MM-dd"),
            DateTimeUtils.GetDateTimeByUTC(_curAct.EndTime).ToString("yyyy-MM-dd"));
        RefreshAwards();
    }

    public void AddOrUpdateActList(OperatingActProp[] acts)
    {
        foreach (OperatingActProp act in acts)
        {
            // Merges by UID: an existing entry is replaced in place and keeps its list position,
            // while a new one goes to the end.
            int idx = _acts.FindIndex((a) => a.UID == act.UID);
            if (idx >= 0)
            {
                _acts[idx] = act;
            }
            else
            {
                _acts.Add(act);
            }
            // If the selected activity was updated, the selection moves to the new object so
            // Refresh shows its data, not the old copy.
            if (_curAct != null && _curAct.UID == act.UID)
            {
                _curAct = act;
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
        // Removes by UID. If the selection was removed, it falls back to the first remaining
        // activity, or to null when none is left.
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

    private void RefreshList()
    {
        while (_actItems.Count < _acts.Count)
        {
            GameObject go = UFRuntime.Instantiate(Script.ActItemListener.gameObject) as GameObject;
            go.transform.parent = Script.ActItemGridGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            _actItems.Add(go);
        }
        for (int i = 0; i < _actItems.Count; i++)
        {
            GameObject go = _actItems[i];
            go.SetActive(i < _acts.Count);
            if (i >= _acts.Count)
            {
                continue;
            }
            OperatingActProp act = _acts[i];
            go.name = i.ToString("D2");
            ActItemNGUI item = go.GetComponent<ActItemNGUI>();
            item.TitleLabel.text = act.Title;
            item.TypeSprite.enabled = act.Hot > 0;
            item.StateSprite.enabled = HasAward(act);
            // Only the selected row shows its point marker, and the selection frame is moved onto
            // that row.
            item.Point.enabled = act == _curAct;
            // The handler is reassigned on every refresh and captures this iteration's act, so a
            // click selects the activity the row shows now.
            go.GetComponent<UIEventListener>().onClick = delegate(GameObject g)
            {
                RefreshActContent(act);
            };
            if (act == _curAct)
            {
                Script.SelectObj.transform.position = go.transform.position;
            }
        }
        Script.ActItemGridGrid.repositionNow = true;
    }

    private void RefreshAwards()
    {
        List<OperatingAwardProp> awards = _curAct.AwardsList;
        while (_awardItems.Count < awards.Count)
        {
            GameObject go = UFRuntime.Instantiate(Script.OperaingAwardItemObj) as GameObject;
            go.transform.parent = Script.OperaingAwardItemGridGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            _awardItems.Add(go.GetComponent<OperaingAwardItemNGUI>());
        }
        for (int i = 0; i < _awardItems.Count; i++)
        {
            OperaingAwardItemNGUI item = _awardItems[i];
            item.gameObject.SetActive(i < awards.Count);
            if (i >= awards.Count)
            {
                continue;
            }
            OperatingAwardProp award = awards[i];
            // These copies are taken per iteration. Without them, the shared loop variable i would
            // hold its final value by click time, and the uid keeps the activity the row was built
            // for even if _curAct changes later. The tier is sent as its index in AwardsList.
            long uid = _curAct.UID;
            int gradeId = i;
            // The shown count is capped at the condition, so progress 150 of 100 reads 100/100.
            // The get button shows only while the tier is reached and not yet Finished.
            bool reached = award.Progress >= award.Condition;
            item.name = i.ToString("D2");
            item.TitleLabel.text = award.Title + " (" + Math.Min(award.Progress, award.Condition) + "/" + award.Condition + ")"
                + (award.Finished ? " " + TextConfig.dic[9133].value : string.Empty);
            // This call must follow the title assignment above, because FillAwardIcons appends the
            // bonus line to the title text.
            FillAwardIcons(item, award);
            item.BtnGetAwardListener.gameObject.SetActive(reached && !award.Finished);
            item.BtnGetAwardListener.onClick = delegate(GameObject go)
            {
                App.RPC.Remote.ActivityReceiveAward(uid, gradeId);
            };
            // The recharge shortcut appears only on recharge-type activities, for tiers not yet
            // reached.
            item.BtnRechargeListener.gameObject.SetActive(!reached && _curAct.ActivityType == ACT_TYPE_RECHARGE);
            item.BtnRechargeListener.onClick = delegate(GameObject go)
            {
                HallFrame.ActiveFrame(new RechargeData(false));
            };
        }
        Script.OperaingAwardItemGridGrid.repositionNow = true;
    }

    /// <summary>
    /// 档位奖励：物品图标，货币以数量标签显示
    /// </summary>
    private void FillAwardIcons(OperaingAwardItemNGUI item, OperatingAwardProp award)
    {
        // Children are gathered first and destroyed in a second loop, so the transform's children
        // aren't walked while they are being destroyed.
        List<Transform> old = new List<Transform>();
        foreach (Transform t in item.ItemGridGrid.transform)
        {
            old.Add(t);
        }
        foreach (Transform t in old)
        {
            NGUITools.Destroy(t.gameObject);
        }
        for (int i = 0; i < award.ItemIDs.Length; i++)
        {
            // Item ids missing from ItemConfig are skipped. ItemCounts is read at the same index,
            // so the two arrays run in parallel.
            if (!ItemConfig.dic.ContainsKey(award.ItemIDs[i]))
            {
                continue;
            }
            GameObject icon = App.UI.InsItemIconTmp(item.ItemGridGrid.transform, item.gameObject.layer);
            ItemIconScript script = icon.GetComponent<ItemIconScript>();
            ItemProp.RefreshUI(script, new ItemProp(award.ItemIDs[i], award.ItemCounts[i]));
        }
        // Only the currency part is wrapped, with empty item arrays because items already show as
        // icons. The text line is added only when there are bonus types.
        BonusWrap bonus = new BonusWrap();
        bonus.bonusTypes = award.BonusTypes;
        bonus.bonusCounts = award.BonusCounts;
        bonus.itemIDs = new int[0];
        bonus.itemCounts = new int[0];
        if (award.BonusTypes.Length > 0)
        {
            item.TitleLabel.text += "\n" + VitalityFrame.AwardText(bonus);
        }
        item.ItemGridGrid.repositionNow = true;
    }

    /// <summary>
    /// Same test as the get-award button: some tier is reached and not finished. The result drives
    /// the row's state sprite.
    /// </summary>
    private static bool HasAward(OperatingActProp act)
    {
        foreach (OperatingAwardProp award in act.AwardsList)
        {
            if (!award.Finished && award.Progress >= award.Condition)
            {
                return true;
            }
        }
        return false;
    }
}
