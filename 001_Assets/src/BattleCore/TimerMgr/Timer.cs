/*
 * Counts elapsed time for one TimerEvent and fires it once the elapsed time passes the trigger
 * length. A Once timer then resets its fields and queues itself for removal on its TimerMgr; a
 * Repeat timer restarts from zero. Begin must run before Update, and Pause only has an effect when
 * the timer was created with canPause.
 */
using System.Collections.Generic;

public class Timer
{
    private Dictionary<TimerEvent, float> m_TimerDic = new Dictionary<TimerEvent, float>();
    private float m_TimeSinceBegin = 0;
    private float m_TriggerTimeLength = 0;
    private TimerEvent m_TimerEvent;
    private TimerMgr m_TimerMgr;
    private TimerType m_TimerType;
    private bool m_CanPauseTime;
    private bool m_Pause;

    public Timer(TimerMgr mgr, TimerType type, bool canPause)
    {
        m_TimerMgr = mgr;
        m_TimerType = type;
        m_CanPauseTime = canPause;
    }
	//判断计时是否到，如果是，触发事件
    public void Update(float dt)
    {
        if (m_Pause && m_CanPauseTime)
            return;

        // The check runs before dt is added, so firing lags behind. With trigger 1.0 and dt 0.5,
        // elapsed goes 0, 0.5, 1.0 (not past by 0.001), and the event fires on the fourth Update
        // at 1.5.
        if (m_TimeSinceBegin - m_TriggerTimeLength > 0.001f
            && m_TimerEvent != null)
        {
            m_TimerEvent.TriggerEvent();

            switch (m_TimerType)
            {
                case TimerType.Once:
                    End();
                    break;
                case TimerType.Repeat:
                    m_TimeSinceBegin = 0;
                    break;

            }
        }

        m_TimeSinceBegin += dt;
    }

	//一开始就调用，计时从零开始。
    public void Begin(float triggerTimeLength, TimerEvent timerEvent)
    {
        m_TimeSinceBegin = 0;
        m_TriggerTimeLength = triggerTimeLength;
        m_TimerEvent = timerEvent;
    }
	//初始化自己的属性，并调记时器移除自己
    private void End()
    {
        m_TimeSinceBegin = 0;
        m_TriggerTimeLength = 0;
        m_TimerEvent = null;
        m_TimerMgr.RemoveTimerLater(this);
    }

    //暂停
    public void Pause()
    {
        m_Pause = true;
    }

    //恢复
    public void Resume()
    {
        m_Pause = false;
    }
}
