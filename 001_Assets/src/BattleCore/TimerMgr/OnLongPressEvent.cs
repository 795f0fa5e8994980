/*
 * A timer event that runs its constructor callback on every trigger, so a repeating timer calls it
 * again and again.
 */
using System;

public class OnLongPressEvent : TimerEvent
{
    private Action m_CallbackEvent;
    public OnLongPressEvent(Action callback)
    {
        m_CallbackEvent = callback;
    }

    public override void TriggerEvent()
    {
        if (m_CallbackEvent != null)
        {
            m_CallbackEvent();
        }
        base.TriggerEvent();
    }
}
