/*
 * Holds one task's progress and finished flag from the server, along with its active window, which
 * ParseWrap parses from TaskConfig strings.
 */
using System;

/// <summary>
/// 任务数据
/// </summary>
internal class TaskProp
{
    private int _id;
    private int _progress;
    private bool _finished;
    private DateTime _startTime;
    private DateTime _endTime;

    public TaskProp()
    {
    }

    public int ID
    {
        get { return _id; }
    }

    public int Progress
    {
        get { return _progress; }
        set { _progress = value; }
    }

    /// <summary>
    /// 当前任务是否完成
    /// </summary>
    public bool Finished
    {
        get { return _finished; }
        set { _finished = value; }
    }

    /// <summary>
    /// 对应的静态表数据
    /// </summary>
    public TaskConfig Conf
    {
        get { return TaskConfig.dic.ContainsKey(this._id) ? TaskConfig.dic[_id] : null; }
    }

    public DateTime startTime
    {
        get { return _startTime; }
    }

    public DateTime endTime
    {
        get { return _endTime; }
    }


    /// <summary>
    /// 使用网络数据更新属性
    /// </summary>
    /// <param name="wrap"></param>
    public void ParseWrap(TaskWrap wrap)
    {
        _id = wrap.taskID;
        _progress = wrap.progress;
        _finished = wrap.finished;
        // ParseWrap sets _id first so that Conf finds this task's row, which must exist. An empty
        // config string is replaced by a fixed fallback date literal, and Convert.ToDateTime
        // parses the text with the current culture.
        _startTime = Convert.ToDateTime(Conf.startTime == string.Empty ? "1999-01-01" : Conf.startTime);
        _endTime = Convert.ToDateTime(Conf.endTime == string.Empty ? "1999-01-01" : Conf.endTime);
    }
}
