using UnityEngine;

/// <summary>
/// 活跃度界面：活跃任务、活跃度奖励星级和进度条，活跃数据更新时(界面未打开也会)被通知刷新
/// </summary>
class VitalityFrame : BaseFrame
{
    public VitalityFrame() : base(FrameID.VITALITY_FRAME, "VitalityFrame") { }

    private VitalityFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<VitalityFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.VitalityItemObj.SetActive(false);
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshTasks();
        RefreshAward();
        RefreshStars();
    }

    // 活跃任务列表
    public void RefreshTasks()
    {
        if (Script && Actived)
        {
            Script.GridGrid.repositionNow = true;
        }
    }

    // 活跃度奖励重新填充
    public void RefillhStars()
    {
        RefreshStars();
    }

    // 活跃度奖励
    public void RefreshAward()
    {
        if (Script && Actived)
        {
            Script.GridAwardGrid.repositionNow = true;
        }
    }

    // 当前活跃度
    public void RefreshStars()
    {
        if (Script && Actived)
        {
            Script.CurrentLabel.text = App.Prop.Player.ActPoint.ToString();
        }
    }

    // 进度条回到当前进度
    public void ResetProgressBar()
    {
        RefreshStars();
    }
}
