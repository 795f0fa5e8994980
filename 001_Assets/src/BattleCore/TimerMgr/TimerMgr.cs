/*
 * Owns all timers and applies list changes in a fixed order on each Update: tick a copy of the
 * active timers, drop the ones queued for removal, then append the ones queued for adding.
 * AddTimer puts a timer straight into the active list, while AddTimerLatter holds it until the end
 * of the next Update. Pause and Resume without an argument reach both active and pending timers.
 */
using System;
using System.Collections.Generic;

public class TimerMgr
{
    private List<Timer> m_TimerList = new List<Timer>();
    private List<Timer> m_TimerRemoveList = new List<Timer>();
    private List<Timer> m_TimerAddList = new List<Timer>();
    
    public TimerMgr()
    {
    }

    public void Update(float dt)
    {
		//计时更新
        foreach (Timer item in m_TimerList.ToArray())
        {
            if (m_TimerList.Contains(item))
                item.Update(dt);
        }
		//移除计时器
        foreach (Timer item in m_TimerRemoveList)
        {
			if (m_TimerList.Contains(item) )
			{
				m_TimerList.Remove(item);
            }    
        }
        
        if (m_TimerRemoveList.Count > 0)
            m_TimerRemoveList.Clear();
	
		//增加新的计时器
		foreach (Timer item in m_TimerAddList)
        {
            m_TimerList.Add(item);
        }
        
        if (m_TimerAddList.Count > 0)
            m_TimerAddList.Clear();
	}
    
    // 1. 返回给外面Timer的引用，这样外部可以操作
    public Timer AddTimer(float triggerTimeLength,
                                    TimerEvent timerEvent, TimerType type = TimerType.Once, bool canPause = true )
    {
        Timer newTimer = new Timer( this, type, canPause );
        newTimer.Begin( triggerTimeLength, timerEvent );
        m_TimerList.Add(newTimer);

        return newTimer;
    }

    public Timer AddTimerLatter(float triggerTimeLength,
                                                TimerEvent timerEvent, TimerType type, bool canPause)
    {
        Timer newTimer = new Timer(this, type, canPause);
        newTimer.Begin(triggerTimeLength, timerEvent);
        m_TimerAddList.Add(newTimer);

        return newTimer;
    }

    public void RemoveTimerImmediately(Timer item)
    {
        if (!m_TimerList.Contains(item))
            return;

        m_TimerList.Remove(item);
    }
    //吧Timer加入时间编辑器的移除队列
    public void RemoveTimerLater(Timer item)
    {
        // Only active timers can be queued, so a timer still in the add list can't be removed this
        // way; a repeated call queues it twice, and the Contains check in Update handles that.
        if (!m_TimerList.Contains(item))
            return;
		
        m_TimerRemoveList.Add(item);
    }
    //暂停
    public void Pause(Timer item)
    {
       item.Pause();
    }

    //恢复
    public void Resume(Timer item)
    {
        item.Resume();
    }

    public void Pause()
    {
        foreach (Timer item in m_TimerList)
        {
            item.Pause();
        }

        foreach (Timer item in m_TimerAddList)
        {
            item.Pause();
        }
    }

    public void Resume()
    {
        foreach (Timer item in m_TimerList)
        {
            item.Resume();
        }

        foreach (Timer item in m_TimerAddList)
        {
            item.Resume();
        }
    }
}
