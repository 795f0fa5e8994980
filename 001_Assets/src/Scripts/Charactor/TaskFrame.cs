/*
 * Builds the task list window from App.Prop.Tasks, showing rows for the type carried in the
 * frame's TaskFrameData. Refresh filters the tasks and reuses pooled rows cloned from a template,
 * and FillTaskItem fills each row with rewards and click handlers. Those handlers either claim the
 * reward over RPC or open the screen the task refers to. Update runs every frame and keeps
 * activity hints in line with the time window of each time-limited task. Active empties the pool,
 * while DeActive defers the base deactivation until the scale-out animation finishes. Time-limited
 * windows are compared by time of day only.
 */
using UnityEngine;
using UnityFramework.Runtime;
using System;
using System.Collections.Generic;
using tutorial;
class TaskFrame : BaseFrame
{
    /// <summary>
    /// Conf.type is compared against these values cast to int: Common is 0, Daily is 1 and
    /// Timelimit is 2.
    /// </summary>
    public enum Type
    {
        Common,
        Daily,
        Timelimit
    }

	Type mType;
    /// <summary>
    /// Rows are reused by position across Refresh calls and destroyed in DeInit and ClearObjs.
    /// </summary>
    List<TaskComNGUI> taskScriptList = new List<TaskComNGUI>();
	public TaskFrame():base(FrameID.TASK_FRAME, "TaskFrame")
    {
    }

    TaskFrameNGUI Script
    {
		get {return FrameObj ? FrameObj.GetComponent<TaskFrameNGUI>() : null;}
    }
	
	// Use this for initialization
	public override void Init ()
    {
        if(Script)
        {
			Script.BackBtnListener.onClick = delegate(GameObject GO) { HallFrame.ClickBack(); };
			Script.GridGrid.sorted = true;

            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BackBtnListener, "task_return");
        }
		// base.Init runs after the buttons are wired.
		base.Init();
	}
	
	public override void DeInit ()
	{
        foreach (TaskComNGUI item in taskScriptList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        taskScriptList.Clear();
		base.DeInit ();
	}
	
	public override void Active ()
	{
        // Emptying the pool first means the next Refresh rebuilds every row from the template.
        ClearObjs();
		base.Active();
		ScaleObj(Script ? Script.MainObj : null, true, delegate (GameObject go) {
            _disableViewports = true;
        });
	}
	
	public override void DeActive ()
	{
		// The base deactivation runs only in the animation callback, so the frame stays active
		// until the scale-out ends.
		ScaleObj(Script ? Script.MainObj : null, false, delegate (GameObject go) {
			base.DeActive();
		});
	}
	
	public override void Refresh ()
    {
        if(Script == null)
            return;
		base.Refresh();
        // Without a TaskFrameData, the method returns before any row is built.
        TaskFrameData data = _uiData as TaskFrameData;

        if (data == null)
            return;

        List<TaskProp> tempExData = new List<TaskProp>();

        // Collects every Common and Daily task plus at most one time-limited task. Among
        // time-limited tasks whose end time of day is still ahead, the one with the earliest full
        // startTime wins, so between starts of 10:00 and 14:00 the 10:00 task is kept.
        TaskProp lastActivity = null;
        for(int i = 0; i < App.Prop.Tasks.Count; i++)
        {
            TaskProp prop = App.Prop.Tasks[i];
            if (prop.Conf.type < 2)
            {
                tempExData.Add(prop);
            }
            else if (prop.Conf.type == (int)Type.Timelimit)
            {
                if (App.Clock.LocalTime.TimeOfDay <prop.endTime.TimeOfDay )
                {
                    if (lastActivity == null || prop.startTime < lastActivity.startTime)
                    {
                        lastActivity = prop;
                    }
                }
            }
        }

        if(lastActivity != null)
        {
            tempExData.Add(lastActivity);
        }

        int index = 0;
        for (int i = 0; i < tempExData.Count; i++)
        {
            TaskProp item = tempExData[i];
            // Skips null tasks, tasks without a config, and time-limited tasks whose end time of
            // day has passed.
            if (item == null || item.Conf == null || (item.Conf.type == (int)Type.Timelimit && App.Clock.LocalTime.TimeOfDay > item.endTime.TimeOfDay))
                continue;

            // An empty vipLvRequired means no restriction; otherwise the player's VIP level must
            // equal one of its entries exactly.
            if (item.Conf.vipLvRequired.Length > 0)
            {
                bool flag = false;
                for (int j = 0; j < item.Conf.vipLvRequired.Length; j++)
                {
                    if (item.Conf.vipLvRequired[j] == App.Prop.Player.VIP)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    continue;
            }
            // Only unfinished tasks are listed. A task is shown when its type matches the frame's
            // Type, and a Daily frame also shows the time-limited task.
            if (!item.Finished && (item.Conf.type == (int)data.Type || ((data.Type == TaskFrame.Type.Daily) && (item.Conf.type == (int)Type.Timelimit))))
            {
                // The pool grows only when the row index reaches its current size.
                if(index >= taskScriptList.Count)
                {
				    GameObject taskItem = UFRuntime.Instantiate(Script.TaskComListener.gameObject) as GameObject;
				    TaskComNGUI taskScript = taskItem.GetComponent<TaskComNGUI>();
                    if (taskScript != null)
                    {
                        taskItem.transform.parent = Script.GridGrid.transform;
                        taskItem.transform.localScale = Vector3.one;
                        taskItem.transform.localPosition = Vector3.zero;
                        taskScriptList.Add(taskScript);
                    }
                }
				GameObject taskGo = taskScriptList[index].gameObject;
                NGUITools.SetActive(taskGo, true);
                // A non-time-limited task counts as completed when Progress equals
                // conditionParam1. A time-limited task counts as completed when the current time
                // of day lies strictly between its start and end.
                bool completed = (item.Progress == item.Conf.conditionParam1 && item.Conf.type != (int)Type.Timelimit) || ((item.Conf.type == (int)Type.Timelimit) && App.Clock.LocalTime.TimeOfDay> item.startTime.TimeOfDay && App.Clock.LocalTime.TimeOfDay< item.endTime.TimeOfDay);
                if (completed)
                {
                    // A char plus a string concatenates, so completed row 3 becomes "03" and
                    // incomplete row 3 becomes "13". The sorted grid then places completed rows
                    // first.
                    taskGo.name = '0'+index.ToString();
                }
                else
                {
                    taskGo.name = '1' + index.ToString();
                }
                FillTaskItem(taskScriptList[index], item);
                // A task with positive progress that equals its goal registers its row with the
                // tutorial manager under "task_item" plus the index, and sends a MissionFinish
                // event.
                if (item.Progress > 0 && item.Progress == item.Conf.conditionParam1)
                {
                    tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(taskScriptList[index].GetComponent<UIEventListener>(), "task_item" + index);
                    tutorial.Singleton<tutorial.TutorialManager>.Get().SendEvent(new tutorial.MissionFinish(taskScriptList[index].GetComponent<UIEventListener>()));
                }
                index++;                
            }
        }

        // Pooled rows beyond the last filled index are hidden rather than destroyed.
        for(int i = index; i < taskScriptList.Count; i++)
        {
            taskScriptList[i].gameObject.SetActive(false);
        }
        Script.LabTitleLabel.text = data.Type == Type.Common ? TextConfig.dic[2100].value : TextConfig.dic[2101].value;
        Script.GridGrid.repositionNow = true;

        // The scroll panel's position and clip rectangle are reset on every refresh.
        Script.DragabelPanel.transform.localPosition = Vector3.zero;
        UIPanel tpanel = Script.DragabelPanel.GetComponent<UIPanel>();
        tpanel.clipRange = new Vector4(0, -40.4f, 818.3f, 449.4f);
	}

	/// <summary>
	/// For each time-limited task, adds an ActivityFinishHint once while the task is unfinished and
	/// the time is inside its window, and removes the hint otherwise. After each add or remove, the
	/// hall frame's hints are refreshed if the hall is the active frame.
	/// </summary>
	public override void Update ()
	{
		base.Update();
        
        for(int i = 0; i < App.Prop.Tasks.Count; i++)
        {
            TaskProp prop = App.Prop.Tasks[i];
            if(prop.Conf == null || prop.Conf.type != (int)Type.Timelimit)
                continue;

            HallFrame mHallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if(!prop.Finished && App.Clock.LocalTime.TimeOfDay < prop.endTime.TimeOfDay && App.Clock.LocalTime.TimeOfDay > prop.startTime.TimeOfDay)
            {
                if (!App.HintManager.ContainsFinishActivityHint(prop.ID))
                {
                    App.HintManager.Notificate(new ActivityFinishHint(prop.ID));
                    if (mHallFrame != null)
                    {
                        mHallFrame.RefreshHint();
                    }
                }
            }
            else
            {
                App.HintManager.RemoveFinishActivityHint(prop.ID);
                if (mHallFrame != null)
                {
                    mHallFrame.RefreshHint();
                }
            }
        }
	}

    /// <summary>
    /// Rebuilds a row's rewards from scratch. Bonus ID 1 clones ExpObj and other bonus IDs clone
    /// CoinObj, while each item ID clones ItemObj. bonusCounts and itemCounts are read at the same
    /// index as their ID arrays.
    /// </summary>
    void FillTaskItem(TaskComNGUI item, TaskProp prop)
    {
        if (item == null)
            return;

        item.IconPicSprite.spriteName = @"tubiao_zuanshi_1";
        item.TitleContentLabel.text = prop.Conf.name;
        item.DescContentLabel.text = prop.Conf.desc;

        List<GameObject> itemList = new List<GameObject>();
        // Children are collected into a list first, so the transform is not enumerated while its
        // children are being destroyed.
        foreach (Transform objTransform in item.GridAwardGrid.transform)
        {
            GameObject gameObj = objTransform.gameObject;
            itemList.Add(gameObj);
        }
        foreach (GameObject objItem in itemList)
        {
            NGUITools.Destroy(objItem.gameObject);
        }
        itemList.Clear();

        for (int i = 0; i < prop.Conf.bonusIDs.Length; i++)
        {
            GameObject pItemObj = UFRuntime.Instantiate(prop.Conf.bonusIDs[i] == 1 ? Script.ExpObj : Script.CoinObj) as GameObject;
            if(pItemObj != null)
            {
                pItemObj.transform.parent = item.GridAwardGrid.transform;
                pItemObj.transform.localScale = Vector3.one;
                pItemObj.transform.localPosition = Vector3.zero;
                pItemObj.name = @"bonus" + i.ToString();
                NGUITools.SetActive(pItemObj, true);
                FillCoinAwardItem(pItemObj, prop.Conf.bonusIDs[i], prop.Conf.bonusCounts[i]);
            }
        }

        for (int i = 0; i < prop.Conf.itemIDs.Length; i++ )
        {
            GameObject pItemObj = UFRuntime.Instantiate(Script.ItemObj) as GameObject;
            if (pItemObj != null)
            {
                pItemObj.transform.parent = item.GridAwardGrid.transform;
                pItemObj.transform.localScale = Vector3.one;
                pItemObj.transform.localPosition = Vector3.zero;
                pItemObj.name = @"item" + i.ToString();
                NGUITools.SetActive(pItemObj, true);
                FillItemAwardItem(pItemObj, prop.Conf.itemIDs[i], prop.Conf.itemCounts[i]);
            }
        }

        // When the task gives items, the row icon shows the first item; otherwise the sprite set
        // above is replaced by the config's icon.
        if(prop.Conf.itemIDs.Length > 0)
        {
            ItemProp.RefreshUI(item.TaskIconItemObj.GetComponent<ItemIconScript>(), ItemConfig.dic[prop.Conf.itemIDs[0]]);
            NGUITools.SetActive(item.TaskIconItemObj, true);
            NGUITools.SetActive(item.IconPicSprite.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(item.TaskIconItemObj, false);
            NGUITools.SetActive(item.IconPicSprite.gameObject, true);
            item.IconPicSprite.spriteName = prop.Conf.icon;
        }
        item.GridAwardGrid.Reposition();

        // Here a non-time-limited task is complete when Progress is at least the goal, for example
        // 10 of 10 or more.
        bool complete = false;
        if(prop.Conf.type == (int)Type.Timelimit)
            complete = App.Clock.LocalTime.TimeOfDay > prop.startTime.TimeOfDay && App.Clock.LocalTime.TimeOfDay < prop.endTime.TimeOfDay;
        else
            complete = prop.Progress >= prop.Conf.conditionParam1;
        item.Bg.spriteName = complete ? @"xinxik_4" : @"xinxik_3";
        NGUITools.SetActive(item.UnCompletObj, !complete);
        NGUITools.SetActive(item.CompletObj, complete);
        // The closure captures this prop and complete value. Clicking a complete row clears the
        // hint kind that matches the task type and requests the reward over RPC; clicking any
        // other row shows an error message.
        item.GetComponent<UIEventListener>().onClick = delegate(GameObject go) {
            if (complete)
            {
                if (prop.Conf.type == (int)Type.Common)
                {
                    App.HintManager.RemoveFinishTaskHint(prop.ID);
                }
                else if (prop.Conf.type == (int)Type.Daily || prop.Conf.type == (int)Type.Timelimit)
                {
                    App.HintManager.RemoveFinishActivityHint(prop.ID);
                }

                App.RPC.Remote.taskReward(prop.ID);
                
            }
            else
            {
                App.UI.ErrorMsg(TextConfig.dic[2102].value);
            }
        };
        // A clickable child inside the completed marker reuses the same handler.
        UIEventListener childV = item.CompletObj.GetComponentInChildren<UIEventListener>();
        if(childV != null)
        {
            childV.onClick = item.GetComponent<UIEventListener>().onClick;
        }

        // The Go button is shown only for Daily tasks, and it gets a handler only while the task
        // is incomplete.
        NGUITools.SetActive(item.BtnGoListener.gameObject, prop.Conf.type == (int)Type.Daily);
        if (!complete)
        {
            if (prop.Conf.type == (int)Type.Timelimit)
            {
                item.CompletCountLabel.text = TextConfig.dic[2103].value;
            }
            else
            {
                // Shows progress against the goal, for example "3/10".
                item.CompletCountLabel.text = prop.Progress.ToString() + '/' + prop.Conf.conditionParam1.ToString();                
            }
            item.BtnGoListener.onClick = delegate(GameObject go) {
                // The Boss target sends a request, shows the connecting frame and returns. The
                // Lotto target opens the lotto frame and then continues into the generic branch
                // below.
                if (prop.Conf.refUI == (int)UIDataProducer.ID.Boss)
                {
                    App.RPC.Remote.BossInfo();
                    App.UI.Active(FrameID.CONNECTING_FRAME);
                    return;
                }
				else if(prop.Conf.refUI == (int)UIDataProducer.ID.Lotto)
                {
					LottoFrame.OpenLottoFrame();

                }
                if (prop.Conf.refUI != 0)
                {
                    if (prop.Conf.refUI == (int)UIDataProducer.ID.StageInfoFrame_Common || prop.Conf.refUI == (int)UIDataProducer.ID.StageInfoFrame_Elite)
                    {
                        // The stage frames get PointStageId reset to -1 before the hall opens that
                        // screen.
                        StageInfoFrame stFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
						if (stFrame != null)
							stFrame.PointStageId = -1;
						
                    }
					HallFrame.ActiveFrame(UIDataProducer.Create((UIDataProducer.ID)prop.Conf.refUI));	
                }
            };
        }

		item.DescContentLabel.color = complete ? new Color(0.3882f,0.1764f,0.0352f) : new Color(0.7411f,0.8509f,0.9372f);
		item.TitleLabel.color = complete ? new Color(0.5294f,0.2156f,0.0f) : new Color(0.1333f,0.2196f,0.3686f);

		// The "Bg" sibling beside the title label is optional; it is recoloured only when it
		// exists.
		Transform bg = item.TitleContentLabel.transform.parent.FindChild("Bg");
        if(bg != null)
        {
            UISprite uispr = bg.gameObject.GetComponent<UISprite>();
            if(uispr != null)
            {
                uispr.spriteName = complete ? "tiao_02" : "tiao_01";
            }
        }
    }
    /// <summary>
    /// 填充货币信息奖励
    /// </summary>
    void FillCoinAwardItem(GameObject go, int awardType, int count)
    {
	   // The icon is set to native size and then scaled to 0.8 of it; the count is shown as "x"
	   // plus the number, so 5 becomes "x5".
	   UISprite icon = go.GetComponentInChildren<UISprite>();
       if(icon != null)
       {
		 icon.spriteName = AwardTypes.dic[awardType].smallIcon;
		 icon.MakePixelPerfect();
		 icon.transform.localScale *= 0.8f; 
       }
	   UILabel labelCount = go.GetComponentInChildren<UILabel>();
       if(icon != null)
       {
           labelCount.text = @"x" + count.ToString();
       }
    }
    /// <summary>
    /// 填充物品信息奖励
    /// </summary>
    void FillItemAwardItem(GameObject go, int itemId, int count)
    {
		ItemIconScript itemIconScript = go.GetComponentInChildren<ItemIconScript>();
        if(itemIconScript != null)
        {
			// ItemConfig.dic must contain itemId, otherwise the lookup throws.
			ItemProp.RefreshUI(itemIconScript, ItemConfig.dic[itemId]);
        }
		UILabel labelCount = go.GetComponentInChildren<UILabel>();
        if(itemIconScript != null)
        {
            labelCount.text = @"x" + count.ToString();
        }
        
    }

    /// <summary>
    /// Performs the same destruction as DeInit, without calling the base method.
    /// </summary>
    void ClearObjs()
    {
        foreach (TaskComNGUI item in taskScriptList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        taskScriptList.Clear();
    }
}
