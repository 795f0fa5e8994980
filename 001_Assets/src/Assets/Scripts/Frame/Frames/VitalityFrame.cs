/*
 * Shows daily activity tasks and the activity-point reward tiers, drawn as stars, with a progress
 * bar. Task rows and star objects are pooled: the lists only grow, and extra items are hidden when
 * the data shrinks. Refresh rebuilds the tasks and the stars, and RefillhStars then updates star
 * states, the bar and the selected reward. Every public refresh method returns early unless the
 * frame is active, so outside code can call them at any time. Only the tier right after
 * ActProgress can be claimed, and only with enough points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 活跃度界面：活跃任务、活跃度奖励星级和进度条，活跃数据更新时(界面未打开也会)被通知刷新
/// 完成活跃任务得活跃度，活跃度达到星级后按顺序领取星级奖励(actTaskReward)
/// </summary>
class VitalityFrame : BaseFrame
{
    public VitalityFrame() : base(FrameID.VITALITY_FRAME, "VitalityFrame") { }

    private VitalityFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<VitalityFrameNGUI>() : null; }
    }

    private List<VitalityItemNGUI> _tasks = new List<VitalityItemNGUI>();
    private List<VitalityStarNGUI> _stars = new List<VitalityStarNGUI>();
    /// <summary>
    /// -1 means nothing was picked, so SelectedBonus falls back to the next tier to claim; Active
    /// resets it on every opening.
    /// </summary>
    private int _selected = -1;

    public override void Init()
    {
        if (Script)
        {
            Script.VitalityItemObj.SetActive(false);
            Script.Star.gameObject.SetActive(false);
            Script.TodayLabel.text = TextConfig.dic[9131].value;
            Script.TipLabel.text = TextConfig.dic[9137].value;
            Script.GetAwardLabel.text = TextConfig.dic[9134].value;
            Script.BtnGetAwardListener.onClick = delegate(GameObject go)
            {
                ActBonusGMWrap bonus = SelectedBonus();
                if (bonus == null)
                {
                    return;
                }
                // A tier at or below ActProgress is already claimed; otherwise it needs enough
                // points and must be the very next tier. With ActProgress 2 and enough points,
                // tier 3 is claimed and tier 4 is refused.
                if (bonus.actLv <= App.Prop.Player.ActProgress)
                {
                    App.UI.ErrorMsg(TextConfig.dic[9133].value);
                }
                else if (App.Prop.Player.ActPoint < bonus.actPoint || bonus.actLv != App.Prop.Player.ActProgress + 1)
                {
                    App.UI.ErrorMsg(string.Format(TextConfig.dic[9132].value, bonus.actPoint));
                }
                else
                {
                    App.RPC.Remote.actTaskReward(bonus.actLv);
                }
            };
        }
        base.Init();
    }

    public override void Active()
    {
        _selected = -1;
        base.Active();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshTasks();
        RefillhStars();
    }

    // 活跃任务列表
    public void RefreshTasks()
    {
        if (!Script || !Actived)
        {
            return;
        }
        List<ActTaskGMWrap> tasks = App.Prop.AactTaskGMWrap;
        // The pool grows to the task count but never shrinks; the loop below hides surplus rows.
        while (_tasks.Count < tasks.Count)
        {
            GameObject go = UFRuntime.Instantiate(Script.VitalityItemObj) as GameObject;
            go.transform.parent = Script.GridGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            _tasks.Add(go.GetComponent<VitalityItemNGUI>());
        }
        for (int i = 0; i < _tasks.Count; i++)
        {
            VitalityItemNGUI item = _tasks[i];
            item.gameObject.SetActive(i < tasks.Count);
            if (i >= tasks.Count)
            {
                continue;
            }
            ActTaskGMWrap task = tasks[i];
            ActTaskWrap state = App.Prop.GetTaskStateByActTaskId(task.uid);
            int progress = state != null ? state.progress : 0;
            bool finished = state != null && state.finished;
            // Names run 00, 01 and so on, so name order matches list order for up to 100 rows.
            item.name = i.ToString("D2");
            item.DescLabel.text = task.actDesc;
            item.AddCountLabel.text = "+" + task.actPoint;
            // Progress is capped at the target, so 7 against a target of 5 shows 5/5.
            item.ProgressLabel.text = Math.Min(progress, task.taskParam1) + "/" + task.taskParam1;
            item.MaskObj.SetActive(finished);
            item.GoLabel.text = TextConfig.dic[9135].value;
            // The go button shows only for unfinished tasks whose refUI is nonzero.
            item.BtnGoListener.gameObject.SetActive(!finished && task.refUI != 0);
            item.BtnGoListener.onClick = delegate(GameObject go)
            {
                UIDataProducer.ID id = (UIDataProducer.ID)task.refUI;
                // Lotto has its own opener; other targets open through HallFrame only when CheckLv
                // passes, otherwise the click does nothing.
                if (task.refUI == (int)UIDataProducer.ID.Lotto)
                {
                    LottoFrame.OpenLottoFrame();
                }
                else if (UIDataProducer.CheckLv(id))
                {
                    HallFrame.ActiveFrame(UIDataProducer.Create(id));
                }
            };
        }
        Script.GridGrid.repositionNow = true;
    }

    // 活跃度奖励重新填充
    public void RefillhStars()
    {
        if (!Script || !Actived)
        {
            return;
        }
        List<ActBonusGMWrap> bonuses = App.Prop.ActBonusGMWrap;
        while (_stars.Count < bonuses.Count)
        {
            GameObject go = UFRuntime.Instantiate(Script.Star.gameObject) as GameObject;
            go.transform.parent = Script.GridAwardGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Captured per star so each click selects its own tier.
            int index = _stars.Count;
            go.GetComponent<UIEventListener>().onClick = delegate(GameObject g)
            {
                _selected = index;
                RefreshAward();
            };
            _stars.Add(go.GetComponent<VitalityStarNGUI>());
        }
        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i].gameObject.SetActive(i < bonuses.Count);
            _stars[i].name = i.ToString("D2");
        }
        Script.GridAwardGrid.repositionNow = true;
        // Star states and the award panel are updated after the pool is sized.
        RefreshStars();
        RefreshAward();
    }

    // 选中星级的奖励
    public void RefreshAward()
    {
        if (!Script || !Actived)
        {
            return;
        }
        ActBonusGMWrap bonus = SelectedBonus();
        Script.SelectLabel.text = bonus != null ? string.Format(TextConfig.dic[9136].value, bonus.actLv) + AwardText(bonus.bonus) : string.Empty;
        // A tier counts as claimed when its actLv is at or below ActProgress.
        bool gotten = bonus != null && bonus.actLv <= App.Prop.Player.ActProgress;
        Script.SelectTipLabel.text = bonus == null ? string.Empty : gotten ? TextConfig.dic[9133].value : string.Format(TextConfig.dic[9132].value, bonus.actPoint);
        NGUITools.SetActive(Script.GottenSprite.gameObject, gotten);
        Script.BtnGetAwardListener.gameObject.SetActive(bonus != null && !gotten);
    }

    // 当前活跃度和星级状态
    public void RefreshStars()
    {
        if (!Script || !Actived)
        {
            return;
        }
        List<ActBonusGMWrap> bonuses = App.Prop.ActBonusGMWrap;
        for (int i = 0; i < bonuses.Count && i < _stars.Count; i++)
        {
            VitalityStarNGUI star = _stars[i];
            bool gotten = bonuses[i].actLv <= App.Prop.Player.ActProgress;
            // A star is lit when reached but not claimed, dim when not reached, and marked as
            // claimed once its reward is taken.
            bool reached = i < App.Prop.Player.ActPointIndex;
            star.count.text = bonuses[i].actPoint.ToString();
            star.active.SetActive(reached && !gotten);
            star.deactive.SetActive(!reached);
            star.hasaward.SetActive(gotten);
        }
        Script.CurrentLabel.text = App.Prop.Player.ActPoint.ToString();
        ResetProgressBar();
    }

    // 进度条回到当前进度
    public void ResetProgressBar()
    {
        if (!Script || !Actived)
        {
            return;
        }
        List<ActBonusGMWrap> bonuses = App.Prop.ActBonusGMWrap;
        // The last tier's point requirement fills the bar: 75 points out of 100 gives rate 0.75,
        // and the marker sits at 0.75 times the bar's x scale.
        int max = bonuses.Count > 0 ? bonuses[bonuses.Count - 1].actPoint : 0;
        float rate = max > 0 ? Mathf.Clamp01((float)App.Prop.Player.ActPoint / max) : 0f;
        Script.progress.transform.localScale = new Vector3(rate, 1f, 1f);
        Script.current.transform.localPosition = new Vector3(rate * Script.BarObj.transform.localScale.x, 0f, 0f);
    }

    /// <summary>
    /// 选中的星级，未选时为下一个待领取的
    /// </summary>
    private ActBonusGMWrap SelectedBonus()
    {
        List<ActBonusGMWrap> bonuses = App.Prop.ActBonusGMWrap;
        // With no selection, the default is index ActProgress, clamped to the last tier: 2 claimed
        // of 5 selects index 2. An empty list gives index -1 and returns null.
        int index = _selected >= 0 ? _selected : Math.Min(App.Prop.Player.ActProgress, bonuses.Count - 1);
        return index >= 0 && index < bonuses.Count ? bonuses[index] : null;
    }

    /// <summary>
    /// 奖励描述：货币(TextConfig 9070+类型)和物品
    /// </summary>
    public static string AwardText(BonusWrap bonus)
    {
        List<string> parts = new List<string>();
        for (int i = 0; i < bonus.bonusTypes.Length; i++)
        {
            // Currency names come from text entries offset by bonus type; counts pair with types
            // by position, just as item counts pair with item IDs.
            parts.Add(bonus.bonusCounts[i] + " " + TextConfig.dic[9070 + bonus.bonusTypes[i]].value);
        }
        for (int i = 0; i < bonus.itemIDs.Length; i++)
        {
            parts.Add(ItemConfig.dic[bonus.itemIDs[i]].name + " x" + bonus.itemCounts[i]);
        }
        return string.Join(", ", parts.ToArray());
    }
}
