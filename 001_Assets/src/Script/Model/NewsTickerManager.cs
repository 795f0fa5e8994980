/*
 * Queues ticker texts from arrays of NewsTickerMsgWrap in one shared instance, first in, first
 * out; PopMsg hands them out one at a time and returns null once empty.
 */
using System.Collections.Generic;

/// <summary>
/// 跑马灯消息: 服务器推送的系统公告(NewsTickerMsgWrap)按到达顺序排队, 由大厅界面逐条取出滚动显示
/// </summary>
class NewsTickerManager
{
    private static NewsTickerManager s_instance = new NewsTickerManager();

    private Queue<string> m_msgQueue = new Queue<string>();

    public static NewsTickerManager Instance { get { return s_instance; } }

    /// <summary>
    /// 待显示的消息数
    /// </summary>
    public int Count { get { return m_msgQueue.Count; } }

    public void AddMsg(NewsTickerMsgWrap[] wraps)
    {
        if (wraps == null)
        {
            return;
        }

        foreach (NewsTickerMsgWrap wrap in wraps)
        {
            // Null wraps and empty texts are skipped, so a null from PopMsg only ever means the
            // queue is empty.
            if (wrap != null && !string.IsNullOrEmpty(wrap.content))
            {
                m_msgQueue.Enqueue(wrap.content);
            }
        }
    }

    /// <summary>
    /// 取出下一条消息, 没有时返回null
    /// </summary>
    public string PopMsg()
    {
        return m_msgQueue.Count > 0 ? m_msgQueue.Dequeue() : null;
    }
}
