/*
 * Shows one limited-time stage group from PVEGroupConfig: its title, whether it is open today, its
 * open weekdays, the remaining daily attempts, up to four difficulty buttons and a list of
 * possible drops without duplicates. ActiveFrame stores the group ID and activates the frame;
 * Refresh reads everything from config and App.Prop and rebinds each difficulty handler with that
 * refresh's open flag. A difficulty click checks openness, the daily count and vigor before
 * closing this frame and opening team setup for the stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特殊副本组(限时开放)界面，关卡更新时刷新
/// 时空裂缝/试炼: 组内每个难度一个按钮(最多4个)，开放日、今日剩余次数、可能掉落
/// </summary>
class StageHintFrame : BaseFrame
{
    public StageHintFrame() : base(FrameID.STAGE_HINT_FRAME, "StageHintFrame") { }

    private StageHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<StageHintFrameNGUI>() : null; }
    }

    /// <summary>
    /// Set by ActiveFrame; Refresh shows nothing when this ID is not in PVEGroupConfig.
    /// </summary>
    private int _pveGroupID;
    private List<GameObject> _awardObjs = new List<GameObject>();

    public override void Init()
    {
        if (Script)
        {
            // The background and the back button share one close handler.
            Script.ColliderPanListener.onClick = Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void DeActive()
    {
        base.DeActive();
        // Destroys the award icons on close so a reopen starts empty.
        ClearAwards();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && PVEGroupConfig.dic.ContainsKey(_pveGroupID))
        {
            PVEGroupConfig group = PVEGroupConfig.dic[_pveGroupID];
            Script.TitleLabel.text = group.name;

            bool isOpen = IsOpenToday(group);
            NGUITools.SetActive(Script.OpenObj, isOpen);
            NGUITools.SetActive(Script.UnOpenObj, !isOpen);
            Script.OpenTimeLabel.text = GetOpenDays(group);

            // 组内关卡共用每日次数
            PVEConfig first = group.pveIDs.Length > 0 && PVEConfig.dic.ContainsKey(group.pveIDs[0]) ? PVEConfig.dic[group.pveIDs[0]] : null;
            int dailyLimit = first != null ? first.dailyLimit : 0;
            // The remaining count never drops below 0: a limit of 3 with 5 used shows 0/3.
            Script.SurplusCountLabel.text = string.Format(TextConfig.dic[2014].value, Mathf.Max(0, dailyLimit - DailyCount), dailyLimit);
            // Config text stores literal backslash-n sequences, which become real line breaks
            // here.
            Script.DescLabel.text = first != null ? first.desc.Replace("\\n", "\n") : string.Empty;

            // There are four fixed button slots, so stages after the fourth get no button.
            UIEventListener[] items = { Script.DifficultyItem1Listener, Script.DifficultyItem2Listener, Script.DifficultyItem3Listener, Script.DifficultyItem4Listener };
            UILabel[] costs = { Script.ProwCount1Label, Script.ProwCount2Label, Script.ProwCount3Label, Script.ProwCount4Label };
            for (int i = 0; i < items.Length; i++)
            {
                bool has = i < group.pveIDs.Length && PVEConfig.dic.ContainsKey(group.pveIDs[i]);
                NGUITools.SetActive(items[i].gameObject, has);
                if (!has)
                {
                    continue;
                }
                PVEConfig conf = PVEConfig.dic[group.pveIDs[i]];
                costs[i].text = conf.vigorCost.ToString();
                // The handler is replaced on every Refresh, so it always holds the latest isOpen
                // value and stage config.
                OnDifficultyClick(items[i], conf, isOpen);
            }

            RefreshAwards(group);
        }
    }

    public static void ActiveFrame(int pveGroupID)
    {
        StageHintFrame frame = App.UI.GetFrame(FrameID.STAGE_HINT_FRAME) as StageHintFrame;
        if (frame != null)
        {
            frame._pveGroupID = pveGroupID;
        }
        App.UI.Active(FrameID.STAGE_HINT_FRAME);
    }

    private int DailyCount
    {
        // Reads the group's shared counter from player data on each call, so the click check sees
        // the current count.
        get { return App.Prop.GetPVEGroupByID(_pveGroupID).DailyCount; }
    }

    private void OnDifficultyClick(UIEventListener listener, PVEConfig conf, bool isOpen)
    {
        listener.onClick = delegate(GameObject go)
        {
            // Requires both that the group is open today and that this stage is unlocked.
            if (!isOpen || !App.Prop.IsPVEOpened(conf.id))
            {
                App.UI.ErrorMsg(TextConfig.dic[2011].value);
                return;
            }
            // A dailyLimit of 0 means no limit on attempts.
            if (conf.dailyLimit > 0 && DailyCount >= conf.dailyLimit)
            {
                App.UI.ErrorMsg(string.Format(TextConfig.dic[2014].value, 0, conf.dailyLimit));
                return;
            }
            if (App.Prop.Player.Vigor < conf.vigorCost)
            {
                // The price tier key is today's vigor purchase count, clamped to the last tier:
                // with 4 tiers and 6 purchases, key 3 is used.
                PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyVigor, PurchaseConfig.arr.Count - 1)];
                MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[2000].value, purchaseConfig.energyPrice,
                    (App.Prop.Player.VIPConf.vigorCount - App.Prop.Player.DailyVigor) + "/" + App.Prop.Player.VIPConf.vigorCount).Replace("\\n", "\n"), delegate
                {
                    App.RPC.Remote.buyEnergy();
                }, null);
                return;
            }

            // Only when every check passes does this frame close and team setup open for the
            // stage.
            App.UI.DeActive(ID);
            TeamFrame.ActiveFrameByPVE(conf.id);
        };
    }

    // 可能掉落: 组内各关卡的提示物品
    private void RefreshAwards(PVEGroupConfig group)
    {
        // Collects hint items in stage order, skipping unknown stages, unknown items and
        // duplicates, so an item dropped by several difficulties shows once.
        ClearAwards();
        List<int> itemIDs = new List<int>();
        foreach (int pveID in group.pveIDs)
        {
            if (!PVEConfig.dic.ContainsKey(pveID))
            {
                continue;
            }
            foreach (int itemID in PVEConfig.dic[pveID].hintItemIDs)
            {
                if (ItemConfig.dic.ContainsKey(itemID) && !itemIDs.Contains(itemID))
                {
                    itemIDs.Add(itemID);
                }
            }
        }
        foreach (int itemID in itemIDs)
        {
            GameObject item = App.UI.InsItemIconTmp(Script.AwardGridGrid.transform, Script.AwardGridGrid.gameObject.layer);
            ItemProp.RefreshUI(item.GetComponent<ItemIconScript>(), ItemConfig.dic[itemID]);
            _awardObjs.Add(item);
        }
        Script.AwardGridGrid.repositionNow = true;
    }

    private void ClearAwards()
    {
        foreach (GameObject go in _awardObjs)
        {
            UnityFramework.Runtime.UFRuntime.Destroy(go);
        }
        _awardObjs.Clear();
    }

    // 开放日(PVEGroupConfig.week, 1=周一)，每天5点换日，与关卡图标一致
    private static bool IsOpenToday(PVEGroupConfig group)
    {
        // An empty week array, or the active full-open flag, opens the group every day.
        if (group.week.Length == 0 || App.Prop.CheckAct(PlayerProp.ActiveType.STORM_COPY_OPEN_FULL))
        {
            return true;
        }
        // Shifting back 5 hours makes early hours count as the previous day: Tuesday 03:00 counts
        // as Monday.
        DayOfWeek week = App.Clock.LocalTime.AddHours(-5).DayOfWeek;
        // Sunday becomes 7 to match the 1 = Monday numbering of group.week.
        int today = (week == DayOfWeek.Sunday) ? 7 : (int)week;
        return Array.IndexOf(group.week, today) >= 0;
    }

    private static string GetOpenDays(PVEGroupConfig group)
    {
        if (group.week.Length == 0)
        {
            return TextConfig.dic[2016].value;
        }
        List<string> days = new List<string>();
        foreach (int day in group.week)
        {
            // day % 7 maps 7 to Sunday and 1..6 to Monday..Saturday; the English enum name is cut
            // to its first three letters.
            days.Add(((DayOfWeek)(day % 7)).ToString().Substring(0, 3));
        }
        return string.Format(TextConfig.dic[2015].value, string.Join(", ", days.ToArray()));
    }
}
