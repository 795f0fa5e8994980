/**
 * @brief    :UI对象池的回调事件
 * @note:    : 简单的分离UI对象池和一般获取事件的回调方法。
 */
 
using System;

public class UIPoolEvent : TimerEvent
{
    private Action m_CallbackEvent;
    public UIPoolEvent(Action callback)
    {
        m_CallbackEvent = callback;
    }

    public override void TriggerEvent()
    {
        // Unlike EventPoolEvent, the callback is kept after it runs, so a repeating timer calls it
        // on every trigger.
        if (m_CallbackEvent != null)
        {
            m_CallbackEvent();
        }
        base.TriggerEvent();
    }
}
