// Stands in for the game's server: tasks, act tasks (vitality) and operating activities.
//   taskReward(id)               -> a task of TaskConfig done (progress reaches conditionParam1; a meal task
//                                   between its startTime and endTime): its bonus and items, TaskAddOrUpdate
//                                   (finished: the client shows the award), an achievement then leaves the list
//                                   (RemoveTask) and the tasks that waited for it come (TaskAddOrUpdate);
//                                   PlayerError for a task not done
//   actTaskReward(actLv)         -> the act level's award once the day's act points reach it, in order:
//                                   the awards, UpdateActPointAndProgress(points, level claimed)
//   ActivityList()               -> ActivityAddOrUpdate(the activities of OperationActivityConfig)
//   ActivityReceiveAward(uid, g) -> a grade reached and not taken: its awards, ActivityRecvAward(uid, g, grade)
//   actSystemList()              -> ActiveSystemList(no running event)
// Progress: the handlers that do what a task counts call TaskProgress (draws, spins, coin making); team level, owned
// heroes and VIP logins are counted from the player. Daily and meal tasks start again each day (NewDay).
// The act tasks are the daily tasks, ActPointPerTask points each when done; the act levels are
// ActivityBonusConfig's rows, ActPointPerLevel points apart. The tables hold no act or activity awards (a
// real server's GM set them); the stand-in gives coin and gold by level (see ActAward and Activities).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int TaskTypeCommon = 0;
    const int TaskTypeDaily = 1;
    const int TaskTypeMeal = 2;
    const int TaskConditionLevel = 3;
    const int TaskConditionHeroes = 4;
    const int TaskConditionDraw = 7;
    const int TaskConditionMakeCoin = 8;
    const int TaskConditionSpin = 13;
    const int TaskConditionVip = 12;
    const int ActPointPerTask = 20;
    const int ActPointPerLevel = 20;

    public void taskReward(Session s, int taskID)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        TaskWrap task = Array.Find(p.Full.tasks, t => t.taskID == taskID);
        if (task == null || task.finished || !TaskDone(task)) throw new InvalidOperationException(TextConfig.dic[2102].value);
        TaskConfig conf = TaskConfig.dic[taskID];
        GiveBonus(s, conf.bonusIDs, conf.bonusCounts, conf.itemIDs, conf.itemCounts);
        task.finished = true;
        s.Client.TaskAddOrUpdate(new[] { task });
        if (conf.type == TaskTypeCommon)
        {
            p.Ledger.FinishedTasks.Add(taskID);
            p.Full.tasks = Array.FindAll(p.Full.tasks, t => t != task);
            s.Client.RemoveTask(new[] { taskID });
        }
        List<TaskWrap> opened = OpenTasks(p);
        if (opened.Count > 0) s.Client.TaskAddOrUpdate(opened.ToArray());
    }

    bool TaskDone(TaskWrap task)
    {
        TaskConfig conf = TaskConfig.dic[task.taskID];
        if (conf.type != TaskTypeMeal) return task.progress >= conf.conditionParam1;
        TimeSpan now = LocalTime(Now).TimeOfDay;
        return now > TimeSpan.Parse(conf.startTime) && now < TimeSpan.Parse(conf.endTime);
    }

    // Counts `amount` of what tasks of that condition count; sends the tasks that changed, and the act
    // points of daily tasks done by it.
    void TaskProgress(Session s, int condition, int amount)
    {
        PlayerData p = PlayerOf(s);
        var changed = new List<TaskWrap>();
        foreach (TaskWrap t in p.Full.tasks)
        {
            TaskConfig conf = TaskConfig.dic[t.taskID];
            if (t.finished || conf.condition != condition || t.progress >= conf.conditionParam1) continue;
            t.progress = Math.Min(conf.conditionParam1, t.progress + amount);
            changed.Add(t);
            if (conf.type == TaskTypeDaily && t.progress >= conf.conditionParam1) p.Player.actPoint += ActPointPerTask;
        }
        changed.AddRange(TaskStates(p));
        if (changed.Count == 0) return;
        s.Client.TaskAddOrUpdate(changed.ToArray());
        List<TaskWrap> daily = changed.FindAll(t => TaskConfig.dic[t.taskID].type == TaskTypeDaily);
        if (daily.Count == 0) return;
        s.Client.UpdateActTaskState(daily.ConvertAll(t => ActState(p, t)).ToArray(), new long[0]);
        s.Client.UpdateActPointAndProgress(p.Player.actPoint, p.Player.actProgress);
    }

    // The progress of the tasks that count the player's state (level, heroes, VIP); the ones that changed.
    static List<TaskWrap> TaskStates(PlayerData p)
    {
        var changed = new List<TaskWrap>();
        foreach (TaskWrap t in p.Full.tasks)
        {
            TaskConfig conf = TaskConfig.dic[t.taskID];
            int state;
            if (conf.condition == TaskConditionLevel) state = p.Player.level;
            else if (conf.condition == TaskConditionHeroes) state = p.Full.heros.Length;
            else if (conf.condition == TaskConditionVip) state = p.Player.vip > 0 ? 1 : 0;
            else continue;
            state = Math.Min(state, conf.conditionParam1);
            if (t.finished || state == t.progress) continue;
            t.progress = state;
            changed.Add(t);
        }
        return changed;
    }

    // Adds the tasks whose preTaskIDs are all finished achievements; returns them.
    static List<TaskWrap> OpenTasks(PlayerData p)
    {
        var opened = new List<TaskWrap>();
        foreach (TaskConfig conf in TaskConfig.arr)
        {
            if (p.Ledger.FinishedTasks.Contains(conf.id) || Array.Exists(p.Full.tasks, t => t.taskID == conf.id)) continue;
            if (!Array.TrueForAll(conf.preTaskID, id => p.Ledger.FinishedTasks.Contains(id))) continue;
            var task = new TaskWrap { taskID = conf.id };
            p.Full.tasks = Append(p.Full.tasks, task);
            opened.Add(task);
        }
        TaskStates(p);
        return opened;
    }

    // A new day: daily and meal tasks start again, so do the act points and levels claimed.
    static void ResetDailyTasks(PlayerData p)
    {
        OpenTasks(p);
        foreach (TaskWrap t in p.Full.tasks)
        {
            if (TaskConfig.dic[t.taskID].type == TaskTypeCommon) continue;
            t.progress = 0;
            t.finished = false;
        }
        TaskStates(p);
        p.Player.actPoint = 0;
        p.Player.actProgress = 0;
    }

    // ---- act tasks (vitality) ----

    public void actTaskReward(Session s, int actLv)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        PlayerWrap w = p.Player;
        if (!ActivityBonusConfig.dic.ContainsKey(actLv) || actLv != w.actProgress + 1) throw new InvalidOperationException("claim the act levels in turn");
        if (w.actPoint < actLv * ActPointPerLevel) throw new InvalidOperationException("not enough act points");
        BonusWrap award = ActAward(actLv);
        GiveBonus(s, award.bonusTypes, award.bonusCounts, award.itemIDs, award.itemCounts);
        w.actProgress = actLv;
        s.Client.UpdateActPointAndProgress(w.actPoint, w.actProgress);
    }

    // The act tasks, their awards, the player's progress in them and the day's points.
    void SendActTasks(Session s)
    {
        PlayerData p = PlayerOf(s);
        List<TaskWrap> daily = new List<TaskWrap>(Array.FindAll(p.Full.tasks, t => TaskConfig.dic[t.taskID].type == TaskTypeDaily));
        s.Client.UpdateActTasks(daily.ConvertAll(t =>
        {
            TaskConfig conf = TaskConfig.dic[t.taskID];
            return new ActTaskGMWrap
            {
                uid = conf.id,
                groupID = 1,
                actDesc = conf.desc,
                actPoint = ActPointPerTask,
                taskCondition = conf.condition,
                taskParam1 = conf.conditionParam1,
                taskParam2 = conf.conditionParam2,
                refUI = conf.refUI,
            };
        }).ToArray());
        s.Client.UpdateActTaskAwards(ActivityBonusConfig.arr.ConvertAll(c => new ActBonusGMWrap
        {
            uid = c.id,
            actLv = c.id,
            actPoint = c.id * ActPointPerLevel,
            bonus = ActAward(c.id),
        }).ToArray());
        s.Client.UpdateActTaskState(daily.ConvertAll(t => ActState(p, t)).ToArray(), new long[0]);
        s.Client.UpdateActPointAndProgress(p.Player.actPoint, p.Player.actProgress);
    }

    static ActTaskWrap ActState(PlayerData p, TaskWrap t)
    {
        return new ActTaskWrap
        {
            uid = t.taskID,
            playerUID = p.Player.uid,
            actTaskUID = t.taskID,
            progress = t.progress,
            finished = t.progress >= TaskConfig.dic[t.taskID].conditionParam1,
        };
    }

    static BonusWrap ActAward(int actLv)
    {
        return new BonusWrap
        {
            bonusTypes = new[] { (int)PlayerProp.AwardType.COIN, (int)PlayerProp.AwardType.GOLD },
            bonusCounts = new[] { 1000 * actLv, 10 * actLv },
            itemIDs = new int[0],
            itemCounts = new int[0],
            heroIDs = new int[0],
        };
    }

    // ---- operating activities ----

    public void ActivityList(Session s)
    {
        PlayerData p = PlayerOf(s);
        s.Client.ActivityAddOrUpdate(Activities(p));
    }

    public void ActivityReceiveAward(Session s, long uid, int gradeId)
    {
        PlayerData p = PlayerOf(s);
        ActivityWrap act = Array.Find(Activities(p), a => a.uid == uid);
        if (act == null || gradeId < 0 || gradeId >= act.activityGrade.Length) throw new InvalidOperationException("no such activity award");
        ActivityGradeWrap grade = act.activityGrade[gradeId];
        if (grade.finished) throw new InvalidOperationException("this award is collected already");
        if (grade.progress < grade.condition) throw new InvalidOperationException("this award is not reached yet");
        GiveBonus(s, grade.bonusTypes, grade.bonusCounts, grade.itemIDs, grade.itemCounts);
        p.Ledger.ActivityAwards.Add(uid + ":" + gradeId);
        grade.finished = true;
        s.Client.ActivityRecvAward(uid, gradeId, grade);
    }

    public void actSystemList(Session s)
    {
        s.Client.ActiveSystemList(new ActSystemWrap[0]);
    }

    // OperationActivityConfig's rows: 1 the team level's awards (LevelConfig levels 5, 10, 15, 20), 2 the
    // top-up awards (VIPConfig's gold for VIP 1 to 3), 3 and on the same by the player's owned heroes. Open
    // for the month; a grade's award is coin (level), gold (top-up) or hero soul stones (heroes).
    ActivityWrap[] Activities(PlayerData p)
    {
        DateTime month = new DateTime(LocalTime(Now).Year, LocalTime(Now).Month, 1);
        var acts = new List<ActivityWrap>();
        foreach (OperationActivityConfig conf in OperationActivityConfig.arr)
        {
            int[] conditions;
            int progress;
            string title;
            int awardType;
            if (conf.id == 1)
            {
                conditions = new[] { 5, 10, 15, 20 };
                progress = p.Player.level;
                title = "Level Rewards";
                awardType = (int)PlayerProp.AwardType.COIN;
            }
            else if (conf.id == 2)
            {
                conditions = new[] { VIPConfig.dic[1].expRequired, VIPConfig.dic[2].expRequired, VIPConfig.dic[3].expRequired };
                progress = p.Player.vipExp;
                title = "Top-up Rewards";
                awardType = (int)PlayerProp.AwardType.GOLD;
            }
            else
            {
                conditions = new[] { 4, 6, 8, 10 };
                progress = p.Full.heros.Length;
                title = "Hero Collector";
                awardType = 0;
            }
            var grades = new ActivityGradeWrap[conditions.Length];
            for (int g = 0; g < grades.Length; g++)
            {
                int n = g + 1;
                grades[g] = new ActivityGradeWrap
                {
                    bonusTypes = awardType == 0 ? new int[0] : new[] { awardType },
                    bonusCounts = awardType == 0 ? new int[0] : new[] { awardType == (int)PlayerProp.AwardType.COIN ? 5000 * n : 50 * n },
                    itemIDs = awardType == 0 ? new[] { SoulStone(conf.id + g) } : new int[0],
                    itemCounts = awardType == 0 ? new[] { 5 * n } : new int[0],
                    heroIDs = new int[0],
                    title = title + " " + conditions[g],
                    condition = conditions[g],
                    progress = Math.Min(progress, conditions[g]),
                    finished = p.Ledger.ActivityAwards.Contains(conf.id + ":" + g),
                };
            }
            acts.Add(new ActivityWrap
            {
                uid = conf.id,
                title = title,
                content = "Reach each goal before the month ends and collect its reward.",
                icon = "act_" + conf.id,
                hot = conf.id == 1 ? 1 : 0,
                activityType = conf.id,
                type = conf.id,
                startTime = DateTimeUtils.GetUtcMsByDateTime(month),
                endTime = DateTimeUtils.GetUtcMsByDateTime(month.AddMonths(1)),
                enabled = true,
                activityGrade = grades,
            });
        }
        return acts.ToArray();
    }

    // The n-th soul stone of ItemConfig (type 1), round.
    static int SoulStone(int n)
    {
        List<ItemConfig> stones = ItemConfig.arr.FindAll(c => c.type == ItemTypeSoulStone);
        return stones[n % stones.Count].id;
    }
}
